/*
 * Runs a folder scan from the main form, with the start button toggling between launching a scan
 * and stopping the running one. A scan reloads settings, checks the source folder and output
 * location, creates a timestamped results folder, then runs the analysis on a background task
 * under the CancellationTokenSource held in _cts. When a match is found, a handler copies the
 * image, or writes the video frame as a JPEG, into the results folder and appends a row to the
 * shared _resultsWriter under a lock. A normal finish and a stop request both end in
 * CleanupScanResourcesAsync, which a semaphore serializes. After that the UI is reset and the
 * results are shown or opened.
 */
using Enums;
using Helpers;
using ImageClassifierForm;
using Models;
using Models.Configuration;
using Models.Enum;
using ONNXClassifier;
using ReaLTaiizor.Forms;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Channels;
using Label = System.Windows.Forms.Label;
using LinkLabel = System.Windows.Forms.LinkLabel;
using Panel = System.Windows.Forms.Panel;


namespace ReaLTaiizor.Defender
{
    public partial class Defender : LostForm
    {
        /// <summary>
        /// Acts as a toggle: while _cts is non-null a scan counts as running, so a click stops it
        /// instead of starting another. Otherwise this sets up one scan, awaits it, and in its
        /// finally block releases resources and decides how to present the results.
        /// </summary>
        private async void btnStartFullScan_Click(object sender, EventArgs e)
        {

            // StopCurrentScanAsync cancels the running scan, waits for it and cleans up. The
            // earlier invocation of this handler, still awaiting _scanTask, then resumes into its
            // own catch and finally blocks.
            if (_cts != null)
            {
                await StopCurrentScanAsync();
                return;
            }

            // Reloaded before each scan so that paths and advanced options edited since the last
            // run apply to this one.
            LoadSettings(false);


            // Checked before any state is reset, so an invalid folder leaves the form as it was.
            if (string.IsNullOrWhiteSpace(_selectedFolderPath) || !Directory.Exists(_selectedFolderPath))
            {
                MessageBox.Show("Please select a valid folder first.", "Folder Required",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // ── Reset per-session state ──────────────────────────────────
            _imageMatchingThresholdFound = false;
            // The found flag and currentStep are read later in the finally block and by the
            // subfolder switch handler, so they are reset before anything else runs.
            currentStep = CurrentStep.StartScan;
            txtTextBoxLogger.Clear();
            lblInfoMessage.Text = string.Empty;

            // ── Fresh cancellation token ──────────────────────────────────
            _cts = new CancellationTokenSource();
            // The token is kept in a local so the later checks still work after
            // CleanupScanResourcesAsync disposes the source and nulls _cts.
            var token = _cts.Token;

            // ── Reset counters ────────────────────────────────────────────
            _processedCount = 0;
            // The total starts at zero so a scan that processes nothing reports 0 of 0 at the end.
            _fileToProcessTotalCount = 0;
            _isCurrentlyProcessingFiles = false;
            _hasScanButtonTextChangedFromScanningToProcessing = false;

            // ── UI: switch button to Cancel ───────────────────────────────
            progressBar.Style = ProgressBarStyle.Marquee;
            progressBar.ForeColor = Color.Red;
            progressBar.Visible = true;
            lblStartFullScan.Text = "Searching files";
            lblBeginScanningSelectedFolder.Text = "Click to stop searching for files";

            // ── Setup paths & options ─────────────────────────────────────
            var filePath = _settings.FilePaths[0];
            filePath.LabelPath = AppDomain.CurrentDomain.BaseDirectory + @"\Assets\Labels.txt";
            filePath.ModelPath = AppDomain.CurrentDomain.BaseDirectory + @"\Assets\640m.onnx";

            // The switch maps to recursive or top-level search.
            SearchOption searchOption = swtchIncludeSubFolders.CheckState == CheckState.Checked ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;

            // This model type is limited to the top folder, whatever the switch says.
            // swtchIncludeSubFolders_CheckedChanged also forces the switch off for it.
            if (_modelType == ModelType.NudenetInternalModel)
                searchOption = SearchOption.TopDirectoryOnly;

            // ── Validate output directory ─────────────────────────────────
            if (!Helpers.FileFolderAccessHelper.CanWriteToFolder(_settings.FolderPaths[0].SaveFileFolderPath, out string errorMessage))
            {
                MessageBox.Show("There was a problem writing to the folder " +
                                _settings.FolderPaths[0].SaveFileFolderPath +
                                ".\n\nPlease check that:\n• The folder exists\n• You have permission to write to the folder\n• The folder is not read-only or in use by another application\n\nThe folder location can be updated by changing the\n 'Save File Folder Path' by clicking on 'Settings' button",
                                "Folder Write Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The results folder and the CSV share one name: results_ followed by the local date
            // and time to the second. The name is appended to _saveFileCopyPath, adding a
            // backslash only when the path does not already end with one.
            string resultsFolderName = $"results_{DateTime.Now:yyyy-MM-dd_HH-mm-ss}";
            string saveFileName = resultsFolderName + ".csv";
            if (_saveFileCopyPath.EndsWith("\\"))
                _saveFileCopyPath += resultsFolderName;
            else
                _saveFileCopyPath = _saveFileCopyPath + "\\" + resultsFolderName;

            // If folder creation fails, the error is reported and logged, and the method returns
            // before any task starts.
            try
            {
                if (!Directory.Exists(_saveFileCopyPath))
                    Directory.CreateDirectory(_saveFileCopyPath);
            }
            catch (Exception err)
            {
                MessageBox.Show("There was a creating the folder " + _saveFileCopyPath +
                                ".\n\nPlease check that:\n• The folder exists\n• You have permission to write to the folder\n• The folder is not read-only or in use by another application\n\nThe folder location can be updated by changing the\n 'Save File Folder Path' by clicking on 'Settings' button",
                                "Folder Write Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Program.LogError("Error occurred creating the folder", err);
                return;
            }

            // ── Run scan ──────────────────────────────────────────────────
            try
            {
                // Passing the token to Task.Run means a cancellation before the task starts
                // completes it as cancelled without running the delegate. Inside, the scan
                // observes the token itself.
                _scanTask = Task.Run(async () =>
                {
                    token.ThrowIfCancellationRequested();

                    await StartAnalyzingFilesAsync(filePath, searchOption, saveFileName, token);

                    _isCurrentlyProcessingFiles = false;
                }, token);

                // Awaited on the UI context so the form stays responsive. A cancelled scan
                // surfaces here as OperationCanceledException.
                await _scanTask;

                // Covers a stop that arrives after the analysis returned normally, routing it to
                // the cancelled branch instead of reporting completion.
                token.ThrowIfCancellationRequested();
                // Forces the final status to total of total, since the workers only update it on
                // some counts.
                UpdateProcessingCountStatus(_fileToProcessTotalCount, _fileToProcessTotalCount, true);
                QueueLogMessage("Processing complete.");
            }
            catch (OperationCanceledException)
            {
                QueueLogMessage("[CANCELLED] Processing was stopped.", LogType.Error);
            }
            catch (Exception ex)
            {
                QueueLogMessage($"[ERROR] {ex.Message}", LogType.Error);
                Program.LogError("Error occurred during processing", ex);
            }
            finally
            {
               
                // Runs whether the scan finished, was cancelled or failed. If a stop click is
                // already cleaning up, the semaphore makes this call wait, and it then finds the
                // fields already cleared.
                await CleanupScanResourcesAsync();

                if (_resultsWriter != null)
                {
                    await _resultsWriter.FlushAsync();
                    _resultsWriter.Close();
                }

                ResetButton();
                progressBar.Hide();
                // Pending log lines are flushed only after the UI is reset, so the last messages
                // appear before any dialog below.
                FlushPendingLogs();

                // A cancelled scan with a CSV on disk and at least one match offers the partial
                // gallery, with No as the default, but only when copying is on. A cancelled scan
                // with no match falls through to the later branches, where the auto-open switch
                // and copying decide between the gallery, the results folder and a no-results
                // notice.
                if (token.IsCancellationRequested && System.IO.File.Exists(System.IO.Path.Combine(_saveFileCopyPath, saveFileName)) && _imageMatchingThresholdFound)
                {
                    if (_shouldCopyToFolder)
                    {
                        DialogResult r = MessageBox.Show(
                            "The scan was cancelled before it finished.\n\nPartial results are available. The image gallery may contain NSFW, explicit, or offensive images.\n\nDo you want to open the gallery and view the partial results?",
                            "Open Partial Results?",
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Warning,
                            MessageBoxDefaultButton.Button2);

                        if (r == DialogResult.Yes)
                            DisplayImageGallery(Path.Combine(_saveFileCopyPath, saveFileName));
                    }
                }
                else if (swtchAutoOpenGallery.Checked && _shouldCopyToFolder)
                {
                    if (_imageMatchingThresholdFound)
                    {
                        DisplayImageGallery(saveFileName);
                    }
                    else
                    {
                        MessageBox.Show("No results were found", "No results", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else
                {
                    if (!_imageMatchingThresholdFound)
                    {
                        MessageBox.Show("No results were found", "No results", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        OpenResultsFolder();
                    }
                }

                // The folder and gallery buttons are revealed only when at least one match was
                // recorded.
                if (_imageMatchingThresholdFound)
                {
                    btnChooseFolder.Visible = true;
                    btnImageGallery.Visible = true;
                }
                currentStep = CurrentStep.ScanCompleted;
                lblStartFullScan.Visible = true;
            }
        }

        /// <summary>
        /// An async void adapter with a callback-style signature. It forwards to the overload that
        /// takes the video file name before the result and does not pass the token on.
        /// </summary>
        private async void _videoAnalyzer_HandleFoundFileAsync(string file, ImageAnalysisResult result, CancellationToken token, string videoFileName)
        {
            await _videoAnalyzer_HandleFoundFileAsync(file, videoFileName, result);
        }

        /// <summary>
        /// Waits for the CSV to be released before opening the viewer. It checks up to 10 times,
        /// forcing a garbage collection and sleeping 2 seconds between checks, so about 20 seconds
        /// at most. The sleeps block the calling thread, so on the UI thread the form stops
        /// responding while it waits. The viewer opens after the loop whether or not the file is
        /// still locked.
        /// </summary>
        private void DisplayImageGallery(string saveFileName)
        {
            var maxAttemptCount = 10;
            while (FileFolderAccessHelper.IsFileLocked(System.IO.Path.Combine(_saveFileCopyPath, saveFileName)))
            {
                GC.Collect();
                System.Threading.Thread.Sleep(2000);
                maxAttemptCount -= 1;

                if (maxAttemptCount <= 0)
                {
                    break;
                }
            }

            using ImageViewer viewer = new ImageViewer(System.IO.Path.Combine(_saveFileCopyPath, saveFileName));
            viewer.ShowDialog();
        }

        /// <summary>
        /// Takes snapshots of _cts and _scanTask first, because CleanupScanResourcesAsync nulls
        /// both fields and the click handler may also run it. Cancellation is requested, then the
        /// task is awaited so workers observe the token before their resources are disposed.
        /// Cancellation is expected and swallowed; any other failure is logged.
        /// </summary>
        private async Task StopCurrentScanAsync()
        {
            var cts = _cts;
            var scanTask = _scanTask;
            if (cts is null) return;
            try
            {
                await cts.CancelAsync();

                if (scanTask is not null)
                {
                    try { await scanTask; }
                    catch (OperationCanceledException) { }
                    catch (Exception ex) { QueueLogMessage($"[ERROR] {ex.Message}", LogType.Error); }
                }
            }
            finally
            {
                await CleanupScanResourcesAsync();
                ResetButton();
                progressBar.Hide();
                FlushPendingLogs();
            }
        }

        /// <summary>
        /// Releases what a scan owns in a fixed order: the results writer, the image analyzer, the
        /// video analyzer, then the token source. Both StopCurrentScanAsync and the start handler's
        /// finally block call this, so _scanCleanupLock serializes them. Each field is nulled after
        /// use, so a second caller skips what is already released. Disposal errors are swallowed so
        /// that one failing resource does not stop the rest from being released.
        /// </summary>
        private async Task CleanupScanResourcesAsync()
        {
            await _scanCleanupLock.WaitAsync();
            try
            {
                if (_resultsWriter != null)
                {
                    try
                    {
                        await _resultsWriter.FlushAsync();
                        await _resultsWriter.DisposeAsync();
                    }
                    catch
                    {
                        // Ignore
                    }
                    finally
                    {
                        // Nulled even when flushing or disposal throws, and the found handlers
                        // only write while the field is non-null.
                        _resultsWriter = null;
                    }
                }

                // ImageAnalyzer cleanup
                var analyzer = _imageAnalyzer;
                if (analyzer is not null)
                {
                    try
                    {
                        // The handlers are detached before disposal, so log callbacks raised
                        // during or after disposal no longer reach the form.
                        analyzer.LogOnnxGPU -= ImageAnalyzer_LogOnnxGPU;
                        analyzer.LogOnnxMessage -= ImageAnalyzer_LogOnnxMessage;



                        // Asynchronous disposal is preferred when the analyzer implements it.
                        if (analyzer is IAsyncDisposable asyncDisposable)
                            await asyncDisposable.DisposeAsync();
                        else
                            analyzer.Dispose();
                    }
                    catch
                    {
                        // Ignore
                    }
                    finally
                    {
                        // Ensure null reference if same object
                        if (ReferenceEquals(_imageAnalyzer, analyzer))
                            _imageAnalyzer = null;
                    }
                }

                // VideoAnalyzer cleanup
                var videoAnalyzer = _videoAnalyzer;
                if (videoAnalyzer is not null)
                {
                    try
                    {
                        videoAnalyzer.LogOnnxMessage -= VideoAnalyzer_LogOnnxMessage;
                        
                    }
                    catch
                    {
                        // Ignore
                    }
                    finally
                    {
                        // The field is cleared only if it still holds the instance handled here,
                        // so an analyzer assigned in the meantime is not lost.
                        if (ReferenceEquals(_videoAnalyzer, videoAnalyzer))
                            _videoAnalyzer = null;
                    }
                }

                // Dispose CancellationTokenSource last
                _cts?.Dispose();
                // Nulling _cts makes the next click on the start button begin a new scan rather
                // than stop one.
                _cts = null;
                _scanTask = null;
            }
            finally
            {
                _scanCleanupLock.Release();
            }
        }
        /// <summary>
        /// Invoke blocks the calling thread until the UI thread has re-entered this method and
        /// updated the checkbox.
        /// </summary>
        private void ImageAnalyzer_LogOnnxGPU(bool isGPUEnabled)
        {
            if (InvokeRequired)
            {
                Invoke(new System.Action(() => ImageAnalyzer_LogOnnxGPU(isGPUEnabled)));
                return;
            }
            chkIsGPUEnabled.Checked = isGPUEnabled;
            Refresh();
        }

        /// <summary>
        /// Behaves the same as ImageAnalyzer_LogOnnxGPU: it marshals to the UI thread with a
        /// blocking Invoke, then sets the checkbox.
        /// </summary>
        private void LogOnnxGPU(bool isGPUEnabled)
        {
            if (InvokeRequired)
            {
                Invoke(new System.Action(() => LogOnnxGPU(isGPUEnabled)));
                return;
            }
            chkIsGPUEnabled.Checked = isGPUEnabled;
            Refresh();
        }

        /// <summary>
        /// Tags analyzer messages with [ANALYZER] and hands them to the log queue, so this handler
        /// touches no controls itself.
        /// </summary>
        private void ImageAnalyzer_LogOnnxMessage(string message, LogType logType = LogType.Info)
        {
                QueueLogMessage("[ANALYZER] " + message, logType);
            
        }

        /// <summary>
        /// Tags messages with [VIDEO] and passes the frame flag through, which defaults to true.
        /// </summary>
        private void VideoAnalyzer_LogOnnxMessage(string message, LogType logType = LogType.Info, bool isVideoFrame = true)
        {
               QueueLogMessage("[VIDEO] " + message, logType, isVideoFrame);
            
        }

        /// <summary>
        /// Returns one worker when the image analyzer runs on the CPU provider. In every other
        /// case, including when no analyzer exists yet, it returns MaximumSessions limited to 1..4,
        /// so 8 gives 4 and 0 gives 1.
        /// </summary>
        private int GetRecommendedWorkerCount()
        {
            if (_imageAnalyzer?.ActiveProvider == ExecutionProvider.Cpu)
                return 1;

            // Cap scaling at MaximumSessions so the user's concurrency preference still governs worker growth. For GPU-enabled setups, throughput is GPU-bound rather than core-bound, so allowing heavy oversubscription just thrashes threads and inflates per-file latency.
            return Math.Clamp(_settings.AdvancedSettings[0].MaximumSessions, 1, 4);
        }


        /// <summary>
        /// Analyzes one video and, when it is flagged with a top hit, saves that hit through
        /// HandleFoundVideoAsync. Cancellation is rethrown so the whole scan stops. Any other
        /// failure is logged against this file, and the caller moves on.
        /// </summary>
        private async Task ProcessSingleVideoAsync(string file, int total, StreamingVideoAnalyzer videoAnalyzer, CancellationToken token)
        {
            var count = 0;
            try
            {
                // Frames are sampled every 2 seconds. Frame-level concurrency uses the same 1..4
                // clamp as the GPU case of GetRecommendedWorkerCount, and refinement around
                // detections is enabled.
                var options = new VideoScanOptions
                {
                    SamplingMode = VideoSamplingMode.IntervalSeconds,
                    IntervalSeconds = 2.0,
                    MaxConcurrentFrameAnalysis = Math.Clamp(_settings.AdvancedSettings[0].MaximumSessions, 1, 4),
                    StopOnFirstDetection = _settings.AdvancedSettings[0].StopOnFirstDetection,
                    RefineAroundDetections = true
                };

                var result = await videoAnalyzer.AnalyzeVideoAsync(file, options, token);
                // Interlocked because several workers finish files concurrently. The returned
                // value, not the field, is used below, so each file sees its own count.
                count = Interlocked.Increment(ref _processedCount);

                // Status updates are throttled to every fifth file plus the last one: with total
                // 12, the display changes at 5, 10 and 12.
                if (count % 5 == 0 || count == total)
                {
                    UpdateProcessingCountStatus(count, total, false);
                }

                // A failed analysis is only logged, so nothing is saved for that video.
                if (!result.Success)
                {
                    QueueLogMessage($"[ERROR] {file} — {result.ErrorMessage}", LogType.Error);
                }
                else if (result.Flagged && result.TopHit != null)
                {
                    await HandleFoundVideoAsync(file, result, token);
                }
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                QueueLogMessage($"[ERROR] {file} — {ex.Message}", LogType.Error);
                Program.LogError($"Error ProcessSingleVideoAsync: {file}", ex);
            }

            // Every 15th counted video forces a full collection and waits for pending finalizers
            // before returning.
            if (count % 15 == 0)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// Saves the top hit frame of a flagged video as a JPEG named after the video and the hit
        /// time. A hit at 7 min 42 s in movie.mp4 becomes movie_07-42.jpg, or movie_07-42_1.jpg if
        /// that name is taken.
        /// </summary>
        private async Task HandleFoundVideoAsync(string file, VideoAnalysisResult result, CancellationToken token)
        {
            try
            {
                var topHit = result.TopHit!;

                // Naming convention:
                // original video filename + timestamp + extension
                // Example:
                // movie_00-07-42.jpg
                var originalFileNameWithoutExtension = Path.GetFileNameWithoutExtension(file);
                var timestampText = SanitizeTimestampForFilename(topHit.Timestamp);

                var destination = GetUniqueDestinationPath(
                    _saveFileCopyPath,
                    originalFileNameWithoutExtension + "_" + timestampText + ".jpg");

                // Nothing is written, recorded or flagged when copying is off or the hit carries
                // no frame bytes.
                if (_shouldCopyToFolder && topHit.FrameImageBytes is not null)
                {
                    await System.IO.File.WriteAllBytesAsync(destination, topHit.FrameImageBytes, token);

                    if (_resultsWriter is not null)
                    {
                        // The writer is shared by concurrent workers, so each row is written under
                        // a lock on it. A row holds the video path, the saved file name, the
                        // prediction with its confidence and the hit time as hh:mm:ss.
                        lock (_resultsWriter)
                        {
                            _resultsWriter.WriteLine(
                                $"{file},{System.IO.Path.GetFileName(destination)},{topHit.AnalysisResult.TopPrediction} ({topHit.AnalysisResult.Confidence}%),{topHit.Timestamp:hh\\:mm\\:ss}");
                        }
                    }

                    // Any worker may set this; once it is true, later writes change nothing.
                    if (!_imageMatchingThresholdFound)
                    {
                        _imageMatchingThresholdFound = true;
                    }
                    QueueLogMessage($"[FOUND] {file} - {topHit.AnalysisResult.TopPrediction} ({topHit.AnalysisResult.Confidence}%) at {topHit.Timestamp:hh\\:mm\\:ss}", LogType.Success);
                }
            }
            catch (Exception ex)
            {
                // Write and copy failures are logged per file, so one failure does not end the
                // scan.
                QueueLogMessage($"[COPY ERROR] {file} — {ex.Message}", LogType.Error);
            }
        }
        /// <summary>
        /// Hours are included only from one hour up: 1 h 2 min 3 s gives 01-02-03, and 7 min 42 s
        /// gives 07-42.
        /// </summary>
        private static string SanitizeTimestampForFilename(TimeSpan timestamp)
        {
            // Use hh-mm-ss to avoid Windows filename issues with ':'
            return timestamp.TotalHours >= 1
                ? timestamp.ToString(@"hh\-mm\-ss")
                : timestamp.ToString(@"mm\-ss");
        }

        /// <summary>
        /// Copies a matched image into the results folder under a unique name and records it.
        /// File.Copy runs synchronously on the worker without overwrite, so a name taken between
        /// the check and the copy throws, and the catch logs it. The CSV source column is videoPath
        /// and file joined with a backslash.
        /// </summary>
        private async Task HandleFoundFileAsync(string file, ImageAnalysisResult result, CancellationToken token, string videoPath)
        {
            try
            {
                var destination = GetUniqueDestinationPath(_saveFileCopyPath, Path.GetFileName(file));

                if (_shouldCopyToFolder)
                {
                    System.IO.File.Copy(file, destination);

                    if (_resultsWriter is not null)
                    {
                        lock (_resultsWriter)
                        {
                            _resultsWriter.WriteLine(
                                $"{videoPath + @"\" + file},{System.IO.Path.GetFileName(destination)},{result.TopPrediction} ({result.Confidence}%)");
                        }
                    }
                    if (!_imageMatchingThresholdFound)
                    {
                        _imageMatchingThresholdFound = true;
                    }

                    QueueLogMessage($"[FOUND] {file} - {result.TopPrediction} ({result.Confidence}%)", LogType.Success);
                }
            }
            catch (Exception ex)
            {
                QueueLogMessage($"[COPY ERROR] {file} — {ex.Message}", LogType.Error);
            }
        }

        /// <summary>
        /// Returns the plain path if it is free. Otherwise it appends _1, _2 and so on before the
        /// extension until a free name is found: with a.jpg and a_1.jpg present, the result is
        /// a_2.jpg.
        /// </summary>
        private static string GetUniqueDestinationPath(string folder, string fileName)
        {
            var path = Path.Combine(folder, fileName);

            if (!System.IO.File.Exists(path))
                return path;

            var name = Path.GetFileNameWithoutExtension(fileName);
            var ext = Path.GetExtension(fileName);

            for (var index = 1; index < int.MaxValue; index++)
            {
                var candidate = Path.Combine(folder, $"{name}_{index}{ext}");

                if (!System.IO.File.Exists(candidate))
                    return candidate;
            }

            // Reached only after every index up to int.MaxValue is taken.
            throw new IOException("Could not create a unique destination filename.");
        }

        private async void PictureBox5_Click(object sender, EventArgs e)
        {
            // Moves the panel to a fixed position just below the top area.
            panel1.Location = new System.Drawing.Point(0, 99);
        }

        private void _server_LogImageClassifierMessage(string message, LogType logType = LogType.Info)
        {
            QueueLogMessage(message, logType);
        }

        /// <summary>
        /// Restores the idle button texts and processing flags. From a worker thread, BeginInvoke
        /// queues the call on the UI thread without waiting for it.
        /// </summary>
        private void ResetButton()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new System.Action(ResetButton));
                return;
            }
            lblStartFullScan.Text = "Step 3 - Start Full Scan";
            lblBeginScanningSelectedFolder.Text = "Begin scanning the selected folder";
            _isCurrentlyProcessingFiles = false;
            _hasScanButtonTextChangedFromScanningToProcessing = false;
            progressBar.Hide();
        }

        private void switchVerboseLogs_CheckedChanged(object sender, EventArgs e)
        {
            // Mirrors the switch into the field consulted by the logging code.
            _verboseLoggingEnabled = switchVerboseLogs.Checked;
        }

        /// <summary>
        /// While a folder is being chosen, this handler advances the step to SelectSubfolder and
        /// shows the scan options and start controls. In later steps it only forces the switch off
        /// for the NudenetInternalModel type. Every change also stops _searchButtonEnabledTimer.
        /// </summary>
        private void swtchIncludeSubFolders_CheckedChanged(object sender, EventArgs e)
        {
            if (currentStep == CurrentStep.SelectFolder || currentStep == CurrentStep.SelectSubfolder)
            {
                if (_modelType == ModelType.NudenetInternalModel &&
                    swtchIncludeSubFolders.CheckState == CheckState.Checked)
                {
                    // Setting the state from inside the handler may raise it again. The re-entrant
                    // call then finds the switch unchecked and takes the branch below, so no
                    // second notice appears.
                    swtchIncludeSubFolders.CheckState = CheckState.Unchecked;
                    swtchIncludeSubFolders.Checked = false;
                    pnlScanOptions.Visible = true;

                    // The flag stays true afterwards, so the notice shows at most once per form
                    // instance.
                    if (!isLimitationMessageDisplayed)
                    {
                        MessageBox.Show("🔒 Recursive Subfolder Scanning is a Retail Feature.\n\nUpgrade to scan entire directory trees automatically.", "Paid feature", MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
                        isLimitationMessageDisplayed = true;
                    }
                }
                else if (_modelType == ModelType.NudenetInternalModel)
                {
                    swtchIncludeSubFolders.Checked = false;
                }

                currentStep = CurrentStep.SelectSubfolder;
                pnlScanOptions.Visible = true;
                btnStartFullScan.Visible = true;
                lblStartFullScan.Visible = true;
            }
            else
            {
                if (_modelType == ModelType.NudenetInternalModel)
                    swtchIncludeSubFolders.Checked = false;
            }

            _searchButtonEnabledTimer.Stop();
        }

        /// <summary>
        /// The three folder controls all open the same picker through PickFolder.
        /// </summary>
        private void btnChooseFolder_Click(object sender, EventArgs e)
        {
            PickFolder();
        }

        private void hopePictureBox1_Click(object sender, EventArgs e)
        {
            PickFolder();
        }

        private void btnSelectFolder_Click(object sender, EventArgs e)
        {
            PickFolder();
        }
    }
}
