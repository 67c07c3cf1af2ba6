/*
 * Makes sure FFmpeg and FFprobe are in a folder and actually start, and installs them with the
 * user's consent when they don't. EnsureAvailableAsync runs the checker's run test first and only
 * prompts when that fails. After a Yes, DownloadAndInstallAsync streams the archive to a temporary
 * zip, checks its SHA-256 against ExpectedSha256, extracts it, and copies the binaries' folder
 * into binaryFolder. The run test is then repeated. Any failure becomes a message box and a false
 * result, and the temporary files are removed in every case.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ONNXClassifier
{
    /// <summary>
    /// Handles downloading, verifying, and installing FFmpeg binaries when they are not already present in the given folder.
    /// The class also includes functionality to compute the SHA256 hash of a file.
    /// </summary>
    public static class FfmpegProvisioner
    {
        private const string DownloadUrl =
            "https://your-cdn.example.com/ffmpeg/ffmpeg-lgpl-win64.zip";

        /// <summary>
        /// Compared without regard to case against the uppercase hex string from
        /// ComputeSha256Async.
        /// </summary>
        private const string ExpectedSha256 =
            "PUT_THE_REAL_HASH_HERE";

        /// <summary>
        /// Checks for FFmpeg, prompts for download if missing, and installs it if approved.
        /// Returns true if FFmpeg is available and working after this call completes.
        /// </summary>
        public static async Task<bool> EnsureAvailableAsync(
            string binaryFolder,
            IProgress<string>? progress = null,
            CancellationToken token = default)
        {
            // Check if valid binaries exist and if they run - validate, if not we will download and install.
            if (await FfmpegDependencyChecker.VerifyBinariesRunAsync(binaryFolder))
            {
                // Working binaries skip both the prompt and the network.
                return true;
            }

            var choice = MessageBox.Show(
                "Video scanning requires FFmpeg, which wasn't found on this PC.\n\n" +
                "Would you like to download it now (approx. 100 MB)?",
                "FFmpeg Required",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question);

            // Only Yes continues; progress gets a note so the caller can show why video scanning
            // is off.
            if (choice != DialogResult.Yes)
            {
                progress?.Report("FFmpeg download declined by user.");
                return false;
            }

            // Network, checksum, extraction and copy errors, including cancellation through token,
            // all end in the catch below as an error box and false.
            try
            {
                await DownloadAndInstallAsync(binaryFolder, progress, token);

                // Files that are present after copying can still fail to start, so the same run
                // check as at the start decides the result.
                bool success = await FfmpegDependencyChecker.VerifyBinariesRunAsync(binaryFolder);
                if (!success)
                {
                    MessageBox.Show("FFmpeg was downloaded but did not pass verification. Video scanning will be unavailable.",
                        "FFmpeg Setup Failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                return success;
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Could not download FFmpeg: {ex.Message}\n\nVideo scanning will be unavailable until this is resolved.",
                    "FFmpeg Download Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        private static async Task DownloadAndInstallAsync(string binaryFolder,
                                                          IProgress<string>? progress,
                                                          CancellationToken token)
        {
            // Creates the target folder if needed and does nothing if it exists.
            Directory.CreateDirectory(binaryFolder);

            // GUID-based names keep repeated or concurrent runs from colliding in the shared temp
            // directory.
            string tempZipPath = Path.Combine(Path.GetTempPath(),
                                                     $"ffmpeg_{Guid.NewGuid():N}.zip");
            string tempExtractPath = Path.Combine(Path.GetTempPath(),
                                                     $"ffmpeg_extract_{Guid.NewGuid():N}");
            try
            {
                progress?.Report($"Downloading FFmpeg...");

                using (HttpClient httpClient = new())
                {
                    // Raised well above HttpClient's default of 100 seconds because the archive is
                    // large.
                    httpClient.Timeout = TimeSpan.FromMinutes(10);
                    using HttpResponseMessage response = await httpClient.GetAsync(
                        DownloadUrl,
                        HttpCompletionOption.ResponseHeadersRead,
                        token);

                    // A non-success status throws before the temporary zip is created.
                    response.EnsureSuccessStatusCode();

                    // This stream is closed when the using block ends, before ComputeSha256Async
                    // reopens the file. Because of ResponseHeadersRead, the body goes straight to
                    // disk and is never held in memory.
                    await using FileStream fileStream = File.Create(tempZipPath);
                    await response.Content.CopyToAsync(fileStream, token);
                }

                progress?.Report("Verifying download...");
                string actualHash = await ComputeSha256Async(tempZipPath, token);

                // Hashing happens before extraction, so an archive that fails the check is never
                // unpacked.
                if (string.IsNullOrEmpty(ExpectedSha256) ||
                    !string.Equals(actualHash, ExpectedSha256, StringComparison.OrdinalIgnoreCase))
                {
                    throw new InvalidOperationException(
                        "Downloaded file did not match the expected checksum. Aborting install for safety.");
                }

                progress?.Report("Extracting FFmpeg...");
                ZipFile.ExtractToDirectory(tempZipPath, tempExtractPath);

                // Searches subfolders because the archive may nest the binaries; if there are
                // several matches, the first one is used.
                string? sourceFfmpeg = Directory.GetFiles(
                    tempExtractPath, FfmpegDependencyChecker.FfmpegExeName, SearchOption.AllDirectories).FirstOrDefault();

                string? sourceFfprobe = Directory.GetFiles(
                    tempExtractPath, FfmpegDependencyChecker.FfprobeExeName, SearchOption.AllDirectories).FirstOrDefault();

                if (sourceFfmpeg == null || sourceFfprobe == null)
                {
                    throw new InvalidOperationException(
                        "The downloaded archive did not contain ffmpeg.exe/ffprobe.exe.");
                }

                // Every file next to ffmpeg.exe is copied, not only the two executables, so
                // libraries shipped beside them come along; existing copies are overwritten.
                string? sourceFolder = Path.GetDirectoryName(sourceFfmpeg);
                foreach (var file in Directory.GetFiles(sourceFolder))
                {
                    string destination = Path.Combine(binaryFolder, Path.GetFileName(file));
                    File.Copy(file, destination, overwrite: true);
                }

                progress?.Report("FFmpeg installed.");
            }
            finally
            {
                // Cleanup errors are swallowed so they can't replace the real result or exception;
                // the extract folder may not exist if an earlier step failed.
                try
                {
                    File.Delete(tempZipPath);
                }
                catch
                { }
                try
                {
                    Directory.Delete(tempExtractPath, recursive: true);
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Computes the SHA256 hash of a file.
        /// </summary>
        /// <param name="filePath">The filepath of the file.</param>
        /// <param name="token">The cancellation token.</param>
        private static async Task<string> ComputeSha256Async(string filePath, CancellationToken token)
        {
            using SHA256 sha256 = SHA256.Create();
            await using FileStream stream = File.OpenRead(filePath);
            // Reads the file as a stream instead of loading it whole, and the token can stop
            // hashing partway.
            byte[] hash = await sha256.ComputeHashAsync(stream, token);

            // It is utterly imperative that the hashed file be compared in an HEX value and not base 64.
            return Convert.ToHexString(hash);
        }
    }
}
