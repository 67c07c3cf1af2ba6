/*
 * Builds the image and video analyzers for a scan, gathers the matching files and streams them
 * through a bounded channel to several worker tasks. StartAnalyzingFilesAsync configures
 * everything from the first AdvancedSettings entry, decides whether video extensions join the
 * search, opens the results writer and then hands the file list to
 * ProcessFilesWithWorkerPipelineAsync. Each worker passes its files to ProcessFileAsync. When the
 * video analyzer reports a match, _videoAnalyzer_HandleFoundFileAsync copies the file and appends
 * a comma-separated line to the shared writer under a lock. The writer is opened before the
 * pipeline starts, so found-file handlers can write to it as soon as workers run.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Models;
using Newtonsoft.Json;
using ONNXClassifier;
using ReaLTaiizor.Forms;
using File = System.IO.File;
using Path = System.IO.Path;

// ReSharper disable ConvertIfStatementToSwitchStatement

#pragma warning disable CS8620
#pragma warning disable IDE1006
#pragma warning disable IDE0017
#pragma warning disable IDE0059


namespace ReaLTaiizor.Defender
{
    public partial class Defender : LostForm
    {
        /// <summary>
        /// Default image extensions; StartAnalyzingFilesAsync replaces them from settings, and
        /// because the field is static the new list applies to every instance.
        /// </summary>
        private static string[] SupportedExtensions = [".jpg", ".jpeg", ".png", ".webp", ".bmp"];
        
        private async Task StartAnalyzingFilesAsync(
            Models.Configuration.FilePathSettings filePath,
            SearchOption searchOption,
            string saveFileName,
            CancellationToken token)
        {
            // Model input is fixed at 640x640, and the session pool bounds come from settings.
            _imageAnalyzer = new ImageAnalyzer(
                filePath.ModelPath,
                filePath.LabelPath,
                Helpers.LabelHelper.ClassificationLabels(_settings),
                inputWidth: 640,
                inputHeight: 640,
                deviceId: 0,
                enableGPU: _settings.AdvancedSettings[0].EnableGPU,
                minSessions: _settings.AdvancedSettings[0].MinimumSessions,
                maxSessions: _settings.AdvancedSettings[0].MaximumSessions);
            _imageAnalyzer.LogOnnxGPU += ImageAnalyzer_LogOnnxGPU;
            _imageAnalyzer.LogOnnxMessage += ImageAnalyzer_LogOnnxMessage;

            // Initialise video analysis components (only used for video files)
            var videoScanOptions = new VideoScanOptions
            {
                SamplingMode = VideoSamplingMode.IntervalSeconds,
                IntervalSeconds = 3.0,
                MaxConcurrentFrameAnalysis = _settings.AdvancedSettings[0].MaximumSessions,
                MaxFrameDimension = 640,
                // Hard limit per-video so a corrupt container can't hold a worker indefinitely
                ProcessTimeout = TimeSpan.FromMinutes(30),
            };
            // The video analyzer reuses the same image analyzer, so video frames go through the
            // same pool of sessions as images.
            _videoAnalyzer = new StreamingVideoAnalyzer(
                _imageAnalyzer,
                videoScanOptions,
                _settings.AdvancedSettings[0].StopOnFirstDetection);
            _videoAnalyzer.LogOnnxMessage += VideoAnalyzer_LogOnnxMessage;
            _videoAnalyzer.HandleFoundFileAsync += _videoAnalyzer_HandleFoundFileAsync;

            _imageAnalyzer.NotifyCurrentGpuState();

            // A setting of ".jpg|.png" becomes [".jpg", ".png"].
            SupportedExtensions = _settings.AdvancedSettings[0].ValidFileExtensions.Split('|');
            
            var supportsVideoFiles = true;
            // FFmpeg is only checked when the model type is not MobileNet; for MobileNet, video
            // files stay enabled unless the user setting below turns them off.
            if (_modelType != Models.Enum.ModelType.MobileNet
                && !FfmpegDependencyChecker.AreBinariesPresent(ffmpegFolder))
            {
                QueueLogMessage("[VIDEO] FFmpeg binaries were not found - video files will be skipped for this scan.");
                supportsVideoFiles = false;
            }

            // The user's choice not to scan videos overrides everything above.
            if (!_shouldScanVideoFiles) supportsVideoFiles = false;

            var extensions = supportsVideoFiles ? SupportedExtensions.Concat(_settings.AdvancedSettings[0].ValidVideoFileExtensions.Split('|')).ToArray() : SupportedExtensions;

            var files = GetFilesByExtensions(_selectedFolderPath, 
                extensions,
                searchOption,
                token);
            
            // The total is stored before the empty check, so an empty scan records zero.
            _fileToProcessTotalCount = files.Count;

            // If nothing to do, just return early
            if (files.Count == 0)
                return;
            
            // These flags are set only when there is at least one file to process.
            _isCurrentlyProcessingFiles = true;
            _hasScanButtonTextChangedFromScanningToProcessing = true;
            
            // The append argument is false, so an existing results file with the same name is
            // overwritten.
            _resultsWriter = new StreamWriter(Path.Combine(_saveFileCopyPath, saveFileName), false, System.Text.Encoding.UTF8);
            
            await ProcessFilesWithWorkerPipelineAsync(files, _imageAnalyzer, _videoAnalyzer, token);
        }
        
        private async Task ProcessFilesWithWorkerPipelineAsync(
            List<string> files,
            dynamic imageAnalyzer,
            StreamingVideoAnalyzer videoAnalyzer,
            CancellationToken token)
        {
            // Capacity is twice MaximumSessions with a floor of 1: 4 sessions gives 8 slots, and 0
            // gives 1. Wait mode blocks the producer while the channel is full.
            var channel = System.Threading.Channels.Channel.CreateBounded<string>(new System.Threading.Channels.BoundedChannelOptions(Math.Max(_settings.AdvancedSettings[0].MaximumSessions * 2, 1))
            {
                FullMode = System.Threading.Channels.BoundedChannelFullMode.Wait,
                SingleReader = false,
                SingleWriter = true
            });
            
            // This is the only writer, matching SingleWriter = true.
            var producer = Task.Run(async () =>
            {
                // TryComplete in finally ends the readers even after cancellation or an error;
                // without it, ReadAllAsync would wait forever.
                try
                {
                    foreach (var file in files)
                    {
                        token.ThrowIfCancellationRequested();
                        await channel.Writer.WriteAsync(file, token);
                    }
                }
                finally { channel.Writer.TryComplete(); }
            }, token);

            async Task ConsumerLoopAsync()
            {
                // The loop ends once the writer completes and the channel is drained; cancellation
                // throws instead.
                await foreach (var file in channel.Reader.ReadAllAsync(token))
                {
                    QueueLogMessage($"Processing file: {file}");
                    await ProcessFileAsync(file, files.Count, videoAnalyzer, imageAnalyzer, token);
                }
            }

            var workerCount = GetRecommendedWorkerCount();
            var consumers = Enumerable.Range(0, workerCount)
                .Select(_ => Task.Run(ConsumerLoopAsync, token))
                .ToArray();

            // Waits for the producer and every consumer; if any of them fails, the exception
            // surfaces only after all have finished.
            await Task.WhenAll(consumers.Prepend(producer));
        }

        private async Task _videoAnalyzer_HandleFoundFileAsync(
            string file,
            string? videoPath,
            ImageAnalysisResult result)
        {
            try
            {
                // The destination path is computed even when copying is off, because video result
                // lines record it.
                var destPath = GetUniqueDestinationPath(_saveFileCopyPath, Path.GetFileName(file));

                if (_shouldCopyToFolder)
                {
                    // A copy failure is caught below and logged as a copy error, and no result
                    // line is written.
                    File.Copy(file, destPath, overwrite: false);
                }

                if (_resultsWriter != null)
                {
                    // Several consumers can report matches at once, so writes are serialised on
                    // the writer itself.
                    lock (_resultsWriter)
                    {
                        // Video rows start with the copy destination and end with the video path,
                        // while image rows start with the source path.
                        if (videoPath != null)
                        {
                            _resultsWriter.WriteLine(
                                $"{destPath},{new FileInfo(file).Name} - TimeStamp: {result.VideoFrameTimeSpan ?? "Unknown"},{result.TopPrediction} ({result.Confidence}%),{videoPath}");
                        }
                        else
                        {
                            _resultsWriter.WriteLine(
                                $"{file},{new FileInfo(file).Name},{result.TopPrediction} ({result.Confidence}%)");
                        }
                    }
                }

                // Marks that at least one match was found during this scan.
                if (!_imageMatchingThresholdFound) _imageMatchingThresholdFound = true;

                QueueLogMessage($"[FOUND] {file} - {result.TopPrediction} ({result.Confidence}%)", Models.Enum.LogType.Success);
            }
            catch (Exception ex)
            {
                // Any failure here is logged with the file name, including a write error, not only
                // a copy error.
                QueueLogMessage($"[COPY ERROR] {file} — {ex.Message}", Models.Enum.LogType.Error);
            }
        }
    }
}
