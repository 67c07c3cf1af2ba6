using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using FFMpegCore;
using FFMpegCore.Enums;
using Models;
using Models.Classes;
using Models.Enum;

namespace ONNXClassifier;

/// <summary>
/// Scans a local video file for adult/NSFW content by sampling frames with ffmpeg and
/// classifying each one through the shared <see cref="ImageAnalyzer"/> ONNX pipeline.
/// </summary>
public class VideoAnalyzer
{
    /// <summary>
    /// Receives log output from the analyzer and the models it drives.
    /// </summary>
    public delegate void LogMessage(string message, LogType logType = LogType.Debug, bool isVideoFrame = true);

    /// <summary>
    /// Receives notification when a frame is flagged. Raised on the worker thread.
    /// </summary>
    public delegate void LogFoundImageFrameProgress(string file, ImageAnalysisResult result, CancellationToken token, string videoFileName);

    private readonly ImageAnalyzer _imageAnalyzer;
    private readonly VideoScanOptions _defaultOptions;

    public event LogMessage? LogOnnxMessage;
    public event LogFoundImageFrameProgress? HandleFoundFileAsync;

    public VideoAnalyzer(ImageAnalyzer imageAnalyzer, VideoScanOptions? defaultOptions = null)
    {
        _imageAnalyzer  = imageAnalyzer ?? throw new ArgumentNullException(nameof(imageAnalyzer));
        // Omitted options fall back to a new VideoScanOptions with its own defaults. Per-call
        // options replace these entirely.
        _defaultOptions = defaultOptions ?? new VideoScanOptions();
    }

    /// <summary>
    /// Points FFMpegCore at the folder holding the ffmpeg/ffprobe executables. Call this
    /// once at application startup before the first scan.
    /// </summary>
    /// <param name="binaryFolder">Folder containing ffmpeg.exe and ffprobe.exe.</param>
    /// <param name="temporaryFilesFolder">
    /// Where FFMpegCore may stage temporary files. Defaults to the system temp folder.
    /// </param>
    public static void ConfigureFfmpegBinaries(string binaryFolder, string? temporaryFilesFolder = null)
    {
        // This sets process-wide FFMpegCore options, affecting every later ffmpeg and ffprobe
        // call, not just this analyzer.
        GlobalFFOptions.Configure(new FFOptions
        {
            BinaryFolder        = binaryFolder,
            TemporaryFilesFolder = temporaryFilesFolder ?? Path.GetTempPath(),
        });
    }

    /// <summary>
    /// Asynchronously analyzes a video file, returning the per-frame results and the
    /// collated flag/top-hit summary.
    /// </summary>
    public async Task<VideoAnalysisResult> AnalyzeVideoAsync(
        string videoFilePath,
        VideoScanOptions? options = null,
        CancellationToken token = default)
    {
        options ??= _defaultOptions;

        Stopwatch sw        = Stopwatch.StartNew();
        VideoAnalysisResult result = new() { FilePath = videoFilePath };

        // This returns before any temp folder exists. ProcessingTime is left unset on this path.
        if (!File.Exists(videoFilePath))
        {
            result.Success      = false;
            result.ErrorMessage = "File not found.";
            return result;
        }

        if (!VideoFileTypes.IsSupported(videoFilePath))
        {
            LogOnnxMessage?.Invoke($"[VideoAnalyzer] Extension not in the known list, attempting anyway: {videoFilePath}",
                LogType.Debug);
        }

        // A fresh GUID folder per call lets concurrent scans extract frames without colliding on
        // file names.
        string tempDir = Path.Combine(Path.GetTempPath(), $"detectnix_video_{Guid.NewGuid():N}");
        Directory.CreateDirectory(tempDir);

        try
        {
            // Probe duration/frame-rate up front so the time-based sampling modes can
            // derive sensible timestamps after extraction.
            var (duration, frameRate) = await ProbeMediaInfoAsync(videoFilePath, token);
            result.Duration = duration;

            // The probed duration lets modes without exact timestamps spread their frames over
            // the whole video.
            List<ExtractedFrame> extracted = await ExtractFramesAsync(
                    videoFilePath, tempDir, options, frameRate,
                    startOffset: null, clipDuration: duration > TimeSpan.Zero ? duration : null, token);

            // Analyse a first pass of frames in parallel (bounded by the option).
            List<VideoFrameResult> results = await AnalyzeFramesAsync(extracted, options, Path.GetFileName(videoFilePath), token, videoFilePath);
            // The bag of results is unordered, so frames are sorted by video time before use.
            result.FrameResults = [.. results.OrderBy(f => f.Timestamp)];
            result.FramesAnalyzed = result.FrameResults.Count;

            List<VideoFrameResult> initialHits = [.. result.FrameResults.Where(f => IsFlagged(f.AnalysisResult))];
            // An early exit skips refinement, so the result reflects only the first-pass frames.
            bool earlyExitTriggered = options.StopOnFirstDetection && initialHits.Count > 0 ;

            if (initialHits.Count > 0 && options.RefineAroundDetections && !earlyExitTriggered)
            {
                // Fine pass: re-sample a window around each hit at a finer interval.
                List<VideoFrameResult> refined = await RefineAroundHitsAsync(
                        videoFilePath, tempDir, initialHits, duration, options, token);

                result.FrameResults.AddRange(refined);
                result.FrameResults   = [.. result.FrameResults.OrderBy(f => f.Timestamp)];
                result.FramesAnalyzed = result.FrameResults.Count;
                // Hits are recomputed so Flagged and TopHit also consider frames from the fine
                // pass.
                initialHits           = [.. result.FrameResults.Where(f => IsFlagged(f.AnalysisResult))];
            }

            result.Flagged    = initialHits.Count > 0;
            // TopHit is null when nothing was flagged.
            result.TopHit     = initialHits.OrderByDescending(f => f.AnalysisResult.Confidence).FirstOrDefault();
            result.Success    = true;
        }
        catch (OperationCanceledException)
        {
            // Cancellation is rethrown rather than turned into a failed result. The finally block
            // still removes the temp folder.
            throw;
        }
        catch (Exception ex)
        {
            result.Success      = false;
            result.ErrorMessage = ex.Message;
            LogOnnxMessage?.Invoke($"[VideoAnalyzer] Failed to analyze {videoFilePath}: {ex.Message}", LogType.Error);
        }
        finally
        {
            try
            {
                // Up to two retries five seconds apart, so cleanup can block this thread for about
                // ten seconds.
                Directory.Delete(tempDir, recursive: true);
            }
            catch
            {
                // Windows can keep a handle open briefly, so retry.
                Thread.Sleep(5000);
                try
                {
                    Directory.Delete(tempDir, recursive: true);
                }
                catch
                {
                    Thread.Sleep(5000);

                    try
                    {
                        Directory.Delete(tempDir, recursive: true);
                    }
                    catch
                    {
                        // Leave it for the OS to clean up.
                    }
                }
            }

            sw.Stop();
            result.ProcessingTime = sw.Elapsed;
        }

        return result;
    }

    /// <summary>
    /// Reads a file's duration and primary-video-stream frame rate via ffprobe. A failure
    /// here is non-fatal; zero values are returned instead.
    /// </summary>
    private async Task<(TimeSpan Duration, double FrameRate)> ProbeMediaInfoAsync(
        string videoFilePath, CancellationToken token)
    {
        try
        {
            IMediaAnalysis info = await FFProbe.AnalyseAsync(videoFilePath, cancellationToken: token).ConfigureAwait(false);
            // The rate is 0 when there is no video stream. Every-Nth-frame timestamps then fall
            // back to an even spread.
            double frameRate    = info.PrimaryVideoStream?.FrameRate ?? 0;
            return (info.Duration, frameRate);
        }
        catch (Exception ex)
        {
            LogOnnxMessage?.Invoke(
                $"[VideoAnalyzer] ffprobe could not analyze the file: {ex.Message}",
                LogType.Debug);
            // Zero duration means refinement windows are not clamped at the end. A zero frame rate
            // means the fallback timestamp spread is used.
            return (TimeSpan.Zero, 0);
        }
    }

    /// <summary>
    /// Runs ffmpeg once to decode and (optionally) seek/clip/downscale, writing JPEG
    /// frames into <paramref name="outputDir"/>, then pairs each output file with its
    /// reconstructed video timestamp.
    /// </summary>
    private async Task<List<ExtractedFrame>> ExtractFramesAsync(
        string videoFilePath,
        string outputDir,
        VideoScanOptions options,
        double frameRate,
        TimeSpan? startOffset,
        TimeSpan? clipDuration,
        CancellationToken token)
    {
        string filterGraph = BuildFilterGraph(options);
        string outputPattern = Path.Combine(outputDir, $"frame_%06d.jpg");

        int savedFrameCount = 0;
        var ffmpegProcess = FFMpegArguments
                                .FromFileInput(videoFilePath, verifyExists: true, inputOptions =>
                                {
                                    // -skip_frame nokey must precede the input it applies to.
                                    if (options.SamplingMode == VideoSamplingMode.KeyFramesOnly)
                                    {
                                        // Decoding only keyframes keeps the decoder from spending
                                        // time on frames the select filter would discard anyway.
                                        inputOptions.WithCustomArgument("-skip_frame nokey");
                                    }

                                    if (startOffset is not null)
                                    {
                                        // Seeking on the input side lets ffmpeg jump near the
                                        // window start instead of decoding from the beginning of
                                        // the file.
                                        inputOptions.Seek(startOffset);
                                    }
                                }
                            )
                            .OutputToFile(outputPattern, overwrite: true, outputOptions =>
                            {
                                if (clipDuration is not null)
                                {
                                    outputOptions.WithDuration(clipDuration);
                                }

                                outputOptions
                                    .WithCustomArgument($"-vf \"{filterGraph}\"")
                                    .WithCustomArgument("-fps_mode vfr")
                                    .WithCustomArgument($"-q:v {options.JpegQuality.ToString(CultureInfo.InvariantCulture)}");
                            }
                        )
                            .CancellableThrough(token);

        ffmpegProcess.NotifyOnOutput(data =>
        {
            // If the data contains 'frame=', that means the frame was processed.
            // This is more exact way to check if each frame has been extracted instead of progress.
            if (!string.IsNullOrEmpty(data) && data.Contains("frame="))
            {
                // Output callbacks can arrive off the calling thread, so the counter is
                // incremented atomically.
                int currentFrameSaved = Interlocked.Increment(ref savedFrameCount);
                LogOnnxMessage?.Invoke($"[VideoAnalyzer] Frame {currentFrameSaved} extracted and saved to disk from: {Path.GetFileName(videoFilePath)}", LogType.Debug);
            }
        });

        ffmpegProcess.NotifyOnProgress(data =>
        {
            LogOnnxMessage?.Invoke($"[VideoAnalyzer] Saving Frame at duration: {data} to disk from: {Path.GetFileName(videoFilePath)}", LogType.Debug);
        });

        // A timeout independent of the caller's token, so a corrupt or stalled file can't
        // hang the scan indefinitely when the caller never cancels.
        using var timeoutCts = new CancellationTokenSource(options.ProcessTimeout);
        using var linkedCts  = CancellationTokenSource.CreateLinkedTokenSource(token, timeoutCts.Token);

        ffmpegProcess.CancellableThrough(linkedCts.Token);

        bool succeeded;
        try
        {
            succeeded = await ffmpegProcess.ProcessAsynchronously(true).ConfigureAwait(false);
        }
        catch (OperationCanceledException) when (timeoutCts.IsCancellationRequested)
        {
            throw new TimeoutException($"ffmpeg did not finish extracting frames within {options.ProcessTimeout}.");
        }

        if (!succeeded)
        {
            LogOnnxMessage?.Invoke($"[VideoAnalyzer] ffmpeg reported a non-zero exit while extracting frames.", LogType.Error);
        }

        // Ordinal ordering matches the zero-padded six-digit names, so list order equals
        // extraction order. AssignTimestamps depends on that order for index-based timestamps.
        List<string> files = [.. Directory.GetFiles(outputDir, "frame_*.jpg")
                                          .OrderBy(f => f, StringComparer.Ordinal)];

        return AssignTimestamps(files, options, frameRate, startOffset ?? TimeSpan.Zero, clipDuration);
    }

    /// <summary>Pairs each extracted frame file with its reconstructed video timestamp.</summary>
    private static List<ExtractedFrame> AssignTimestamps(
        List<string> files,
        VideoScanOptions options,
        double frameRate,
        TimeSpan startOffset,
        TimeSpan? clipDuration)
    {
        List<ExtractedFrame> frames = new(files.Count);

        for (int i = 0; i < files.Count; i++)
        {
            double seconds;
            switch (options.SamplingMode)
            {
                case VideoSamplingMode.IntervalSeconds:
                    // The fps filter emits one frame per interval, so index times interval is the
                    // offset from the clip start. For example, a 2 s interval at index 3 gives 6
                    // s, and the start offset is added below.
                    seconds = i * options.IntervalSeconds;
                    break;
                case VideoSamplingMode.EveryNthFrame when frameRate > 0:
                    // Frame i of every Nth frame sits at i*N frames, so dividing by the frame rate
                    // gives seconds. For example, with N=30 at 30 fps, file index 4 maps to 4.0 s.
                    // The "when frameRate > 0" guard sends a failed probe (rate 0) to the
                    // even-spread branch instead of dividing by zero.
                    seconds = (i * Math.Max(1, options.NthFrame)) / frameRate;
                    break;
                default:
                    // For sampling modes without a clean inverse (keyframe subset, scene
                    // detection), spread the extracted frames evenly across the clip's duration.
                    double totalSeconds = clipDuration?.TotalSeconds
                                          ?? (files.Count > 1 ? files.Count - 1 : 1);
                    seconds = files.Count > 1 ? (i * totalSeconds) / (files.Count - 1) : 0;
                    break;
            }

            frames.Add(new ExtractedFrame(files[i], startOffset + TimeSpan.FromSeconds(seconds)));
        }

        return frames;
    }

    /// <summary>
    /// Builds the ffmpeg filter graph for the requested sampling mode: frame selection
    /// first (so only chosen frames pay for downstream filtering), then an optional
    /// downscale to cut per-frame preprocessing time.
    /// </summary>
    private static string BuildFilterGraph(VideoScanOptions options)
    {
        List<string> filters = [];

        switch (options.SamplingMode)
        {
            case VideoSamplingMode.IntervalSeconds:
                // For example, IntervalSeconds=2 yields fps=1/2, which is one frame every two
                // seconds. Invariant culture keeps the decimal point from becoming a comma.
                filters.Add($"fps=1/{options.IntervalSeconds.ToString(CultureInfo.InvariantCulture)}");
                break;
            case VideoSamplingMode.EveryNthFrame:
                // The comma is escaped because an unescaped comma separates filters in the graph
                // joined below. "not(mod(n,N))" keeps frames 0, N, 2N and so on; N is clamped to
                // at least 1.
                filters.Add($"select=not(mod(n\\,{Math.Max(1, options.NthFrame)}))");
                break;
            case VideoSamplingMode.KeyFramesOnly:
                filters.Add("select=eq(pict_type\\,I)");
                break;
            case VideoSamplingMode.SceneChange:
                filters.Add($"select=gt(scene\\,{options.SceneChangeThreshold.ToString(CultureInfo.InvariantCulture)})");
                break;
        }

        if (options.MaxFrameDimension is > 0)
        {
            // Cap the longest edge at MaxFrameDimension without ever upscaling, and let the
            // other edge follow the source aspect ratio (-2 rounds to an even number so
            // codecs downstream don't complain about odd dimensions).
            int d = options.MaxFrameDimension.Value;
            // Example with d=640: a 1920x1080 source becomes 640x360, and a 1080x1920 source
            // becomes 360x640. A 320x240 source stays 320x240 because min() never picks a value
            // above the input size.
            filters.Add($"scale='if(gt(iw,ih),min({d},iw),-2)':'if(gt(iw,ih),-2,min({d},ih))'");
        }

        return string.Join(",", filters);
    }

    /// <summary>
    /// Re-samples a window around each initial hit at a finer interval, reusing the same
    /// extraction and timestamp reconstruction as the first pass.
    /// </summary>
    private async Task<List<VideoFrameResult>> RefineAroundHitsAsync(
        string videoFilePath,
        string tempDir,
        List<VideoFrameResult> hits,
        TimeSpan duration,
        VideoScanOptions options,
        CancellationToken token)
    {
        List<VideoFrameResult> refined = [];
        // Each hit gets RefineWindowSeconds centred on it. For example, 4 s gives 2 s before and 2
        // s after, clamped to zero at the start.
        double halfWindow = options.RefineWindowSeconds / 2.0;

        // Merge windows that overlap after clamping to the clip bounds, so two nearby hits
        // don't trigger redundant re-analysis of the same seconds.
        List<(TimeSpan Start, TimeSpan End)> windows = [.. hits
            .Select(h => (
                Start: Max(TimeSpan.Zero, h.Timestamp - TimeSpan.FromSeconds(halfWindow)),
                End  : duration > TimeSpan.Zero
                    ? Min(duration, h.Timestamp + TimeSpan.FromSeconds(halfWindow))
                    : h.Timestamp + TimeSpan.FromSeconds(halfWindow)))
            .OrderBy(w => w.Start)];

        List<(TimeSpan Start, TimeSpan End)> merged = [];
        foreach ((TimeSpan Start, TimeSpan End) w in windows)
        {
            // Windows are sorted by start, so comparing against the last merged window is enough.
            // For example, hits at 10 s and 12 s with a 4 s window give [8,12] and [10,14], which
            // merge into [8,14].
            if (merged.Count > 0 && w.Start <= merged[^1].End)
            {
                // Overlapping or adjacent to the previous merged window: extend it.
                (TimeSpan pStart, TimeSpan pEnd) = merged[^1];
                merged[^1] = (pStart, Max(pEnd, w.End));
            }
            else
            {
                merged.Add(w);
            }
        }

        // The fine pass always uses interval sampling, whatever mode the first pass used, so its
        // timestamps are rebuilt as window start + i * RefineIntervalSeconds. That is also why
        // frameRate is passed as 0 below.
        VideoScanOptions fineOptions = new VideoScanOptions
        {
            SamplingMode          = VideoSamplingMode.IntervalSeconds,
            IntervalSeconds       = options.RefineIntervalSeconds,
            MaxFrameDimension     = options.MaxFrameDimension,
            JpegQuality           = options.JpegQuality,
            MaxConcurrentFrameAnalysis = options.MaxConcurrentFrameAnalysis,
            ProcessTimeout        = options.ProcessTimeout,
        };

        int windowIndex = 0;
        foreach ((TimeSpan start, TimeSpan end) in merged)
        {
            windowIndex++;
            // Each window gets its own folder because ffmpeg numbering restarts at frame_000001. A
            // shared folder would overwrite earlier files and mix them into this window's file
            // list.
            string windowDir = Path.Combine(tempDir, $"refine_{windowIndex}");
            Directory.CreateDirectory(windowDir);

            TimeSpan windowLength = end - start;
            // A zero or negative length can occur when a hit sits at or past the clamped end. Such
            // a window is skipped rather than handed to ffmpeg with an empty duration.
            if (windowLength <= TimeSpan.Zero) continue;

            List<ExtractedFrame> frames = await ExtractFramesAsync(
                    videoFilePath, windowDir, fineOptions, frameRate: 0,
                    startOffset: start, clipDuration: windowLength, token);

            List<VideoFrameResult> results = await AnalyzeFramesAsync(frames, fineOptions, Path.GetFileName(videoFilePath), token, videoFilePath);
            refined.AddRange(results);
        }

        return refined;
    }

    private static TimeSpan Max(TimeSpan a, TimeSpan b) => a > b ? a : b;

    private static TimeSpan Min(TimeSpan a, TimeSpan b) => a < b ? a : b;

    /// <summary>
    /// Failed frame analyses are never counted as hits. Any successful prediction other than
    /// "Safe/Clear" is.
    /// </summary>
    private static bool IsFlagged(ImageAnalysisResult analysis) =>
        analysis.Success && analysis.TopPrediction != "Safe/Clear";

    private async Task<List<VideoFrameResult>> AnalyzeFramesAsync(
        List<ExtractedFrame> frames,
        VideoScanOptions options,
        string videoFileName,
        CancellationToken token,
        string fullVideoFilePath)
    {
        // A concurrent collection is used because many loop bodies add results at once.
        ConcurrentBag<VideoFrameResult> results = [];

        int totalFrames = frames.Count;
        int completedFrames = 0;

        // Early-stop uses its own source linked from the caller's token: honoring
        // StopOnFirstDetection requires cancelling the rest of this pass from *inside* the
        // loop body, mid-Parallel.ForEachAsync, which the caller's token must not be allowed
        // to proxy - a caller-cancelled scan should still surface OperationCanceledException
        // rather than silently succeeding with a partial frame list.
        using CancellationTokenSource earlyStopCts = CancellationTokenSource.CreateLinkedTokenSource(token);

        // Clamping to at least 1 keeps a zero or negative option from being rejected by
        // ParallelOptions.
        var parallelOptions = new ParallelOptions
        {
            MaxDegreeOfParallelism = Math.Max(1, options.MaxConcurrentFrameAnalysis),
            CancellationToken      = earlyStopCts.Token,
        };

        try
        {
            await Parallel.ForEachAsync(frames, parallelOptions, async (frame, ct) =>
            {
                LogOnnxMessage?.Invoke($"[{videoFileName}] Processing frame at {FormatTimestamp(frame.Timestamp)}...");
                try
                {
                    byte[] imageBytes = await File.ReadAllBytesAsync(frame.FilePath, ct).ConfigureAwait(false);
                    ImageAnalysisResult analysis = await _imageAnalyzer.AnalyzeAsync(imageBytes).ConfigureAwait(false);

                    // This counts frames completed so far, not the frame's position in the video,
                    // so log numbering can appear out of order.
                    int currentFrame = Interlocked.Increment(ref completedFrames);
                    bool isFlagged = IsFlagged(analysis);
                    LogOnnxMessage?.Invoke(
                        $"[{videoFileName}] Frame {currentFrame}/{totalFrames} at {FormatTimestamp(frame.Timestamp)} - {analysis.TopPrediction} ({analysis.Confidence}%)",
                        isFlagged ? LogType.Detection : LogType.Debug);

                    if (isFlagged)
                    {
                        // The copy carries the frame's file name and a new identifier for the
                        // handler. The analysis stored in the results list stays unchanged.
                        ImageAnalysisResult imageResult = new ImageAnalysisResult()
                        {
                            Format = analysis.Format,
                            Width = analysis.Width,
                            Height = analysis.Height,
                            TopPrediction = analysis.TopPrediction,
                            Confidence = analysis.Confidence,
                            Results = analysis.Results,
                            Provider = analysis.Provider,
                            Success = analysis.Success,
                            ErrorMessage = analysis.ErrorMessage,
                            ImageFileName = Path.GetFileName(frame.FilePath),
                            UniqueIdentifier = Guid.NewGuid().ToString()
                        };

                        // The handler runs synchronously on a worker thread and may be called
                        // concurrently for different frames. The frame file still exists at this
                        // point because deletion happens in the finally below.
                        HandleFoundFileAsync?.Invoke(frame.FilePath, imageResult, ct, fullVideoFilePath);

                        if (options.StopOnFirstDetection)
                        {
                            // Signal the remaining iterations of the loop to wrap up early.
                            earlyStopCts.Cancel();
                        }
                    }

                    results.Add(new VideoFrameResult
                    {
                        Timestamp      = frame.Timestamp,
                        AnalysisResult = analysis,
                    });
                }
                finally
                {
                    // Delete the frame's temp file once it has been analysed.
                    try
                    {
                        if (File.Exists(frame.FilePath))
                        {
                            File.Delete(frame.FilePath);
                        }
                    }
                    catch
                    {
                        // Best-effort only - enumeration-time temp files get a final
                        // whole-directory sweep in AnalyzeVideoAsync's own finally anyway.
                    }
                }
            }).ConfigureAwait(false);
        }
        catch (OperationCanceledException) when (earlyStopCts.IsCancellationRequested && !token.IsCancellationRequested)
        {
            // This given to us from the condition in the lambda thats cancelling out.
        }
        finally
        {
            // Anything the worker lambda didn't reach before cancellation (or on error) is
            // swept here, so temp .jpgs never outlive a scan.
            foreach (ExtractedFrame frame in frames)
            {
                try
                {
                    if (File.Exists(frame.FilePath))
                    {
                        File.Delete(frame.FilePath);
                    }
                }
                catch
                {
                    // Best-effort only - enumeration-time temp files get a final
                    // whole-directory sweep in AnalyzeVideoAsync's own finally anyway.
                }
            }
        }

        return [.. results];
    }

    private static string FormatTimestamp(TimeSpan timestamp)
    {
        // "hh" is the hours component only, so whole days are not shown for timestamps of 24 h or
        // more.
        return timestamp.ToString(timestamp.TotalHours >= 1
            ? @"hh\:mm\:ss"
            : @"mm\:ss");
    }

    private record ExtractedFrame(string FilePath, TimeSpan Timestamp);
}
