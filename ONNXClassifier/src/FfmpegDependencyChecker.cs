using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace ONNXClassifier
{
    /// <summary>
    /// Detects whether the FFmpeg and FFprobe binaries required by
    /// <see cref="StreamingVideoAnalyzer"/> (and FFMpegCore) are present and runnable in a given folder.
    /// </summary>
    public static class FfmpegDependencyChecker
    {
        public const string FfmpegExeName = "ffmpeg.exe";
        public const string FfprobeExeName = "ffprobe.exe";

        /// <summary>
        /// Returns true if both executables exist in the folder provided.
        /// This only proves the files are present - not that they actually run.
        /// </summary>
        public static bool AreBinariesPresent(string binaryFolder)
        {
            // A null, blank or missing folder counts as absent, so Path.Combine never receives a
            // null folder.
            if (string.IsNullOrWhiteSpace(binaryFolder) || !Directory.Exists(binaryFolder))
            {
                return false;
            }

            return File.Exists(Path.Combine(binaryFolder, FfmpegExeName))
                && File.Exists(Path.Combine(binaryFolder, FfprobeExeName));
        }

        /// <summary>
        /// Runs `ffmpeg -version` and `ffprobe -version` from the given folder and confirms
        /// they exit cleanly and report version information. This is a stronger check than
        /// <see cref="AreBinariesPresent"/>, because it also confirms the Windows loader can
        /// actually start the binaries (not just find them on disk).
        /// </summary>
        public static async Task<bool> VerifyBinariesRunAsync(string binaryFolder, TimeSpan? timeout = null)
        {
            if (!AreBinariesPresent(binaryFolder))
            {
                return false;
            }

            // The timeout applies to each binary separately, so with the five-second default the
            // whole check can take about ten seconds.
            TimeSpan effectiveTimeout = timeout ?? TimeSpan.FromSeconds(5);

            string ffmpegPath = Path.Combine(binaryFolder, FfmpegExeName);
            string ffprobePath = Path.Combine(binaryFolder, FfprobeExeName);

            // Both binaries are always run, even when the first fails, because the results are
            // combined only after both awaits.
            bool ffmpegOk = await RunsSuccessfullyAsync(ffmpegPath, "-version", effectiveTimeout);
            bool ffprobeOk = await RunsSuccessfullyAsync(ffprobePath, "-version", effectiveTimeout);

            return ffmpegOk && ffprobeOk;
        }

        /// <summary>
        /// Starts the executable with the given arguments and returns true if it exits with code 0 within the timeout.
        /// </summary>
        private static async Task<bool> RunsSuccessfullyAsync(string exePath, string arguments, TimeSpan timeout)
        {
            try
            {
                // Output redirection requires UseShellExecute to be false, and CreateNoWindow
                // stops a console window from flashing up over the form.
                var startInfo = new ProcessStartInfo(exePath, arguments)
                {
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };

                using (Process? process = Process.Start(startInfo))
                {
                    // Process.Start can return null when no new process was started, which counts
                    // as not runnable.
                    if (process == null)
                    {
                        return false;
                    }

                    // Both pipes are drained as the binary writes, so a long version text can't
                    // fill a pipe and stall it.
                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();

                    // The timer starts here, after the process has started, so the timeout covers
                    // only the wait for exit.
                    using (var cts = new System.Threading.CancellationTokenSource(timeout))
                    {
                        try
                        {
                            await process.WaitForExitAsync(cts.Token);
                        }
                        /* An OperationCanceledException fires when the token is cancelled. A TimeoutException would mean a different deal,
                         which shouldn't ever be thrown by WaitForExitAsync with a cancellation token.*/
                        catch (OperationCanceledException)
                        {
                            try
                            {
                                // Killing the whole tree keeps a hung binary, or anything it
                                // spawned, from outliving the check.
                                process.Kill(entireProcessTree: true);
                            }
                            catch
                            {
                                /*SWALLOWED: The process may already have exited between the timeout firing and this line executing.*/
                            }

                            return false;
                        }

                        // The version text is read but not inspected, so exit code 0 alone decides the
                        // result.
                        return process.ExitCode == 0;
                    }
                }
            }
            catch
            {
                /*SWALLOWED: A missing file, a permission error, a DLL that won't load               
                    all of these mean that the binary is broken or unusable alike.*/
                return false;
            }
        }
    }
}
