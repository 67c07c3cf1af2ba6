using FFMpegCore;
using FFMpegCore.Pipes;
using Models;
using Models.Enum;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Channels;

namespace ONNXClassifier;

/// <summary>
/// Frames are piped straight out of ffmpeg and analyzed as they arrive, so decoding/extraction
/// and the (much slower) ONNX inference overlap and memory stays bounded even for very long or
/// very high-fps videos.
/// <list type="bullet">
///   <item>reuses the given <see cref="ImageAnalyzer"/>;</item>
///   <item>reports progress through LogOnnxMessage and flagged frames through HandleFoundFileAsync;</item>
///   <item>stops on the first flagged frame by default.</item>
/// </list>
/// </summary>
public class StreamingVideoAnalyzer
{
    private readonly ImageAnalyzer _imageAnalyzer;
    private readonly VideoScanOptions _defaultOptions;
    private readonly bool _stopOnFirstDetection;

    public delegate void LogMessage(string message, LogType logType = LogType.Info, bool isVideoFrame = true);
    public event LogMessage? LogOnnxMessage;

    /// <param name="file">Path to the video frame, written as a temporary image file and deleted after the call.</param>
    /// <param name="result">The full per-frame analysis result, including the timestamp the frame came from.</param>
    /// <param name="token">The token of the frame analysis.</param>
    /// <param name="videoFileName">The video this frame came from.</param>
    public delegate void LogFoundImageFrameProgress(string file, ImageAnalysisResult result, CancellationToken token, string videoFileName);
    public event LogFoundImageFrameProgress? HandleFoundFileAsync;

    public StreamingVideoAnalyzer(ImageAnalyzer imageAnalyzer, VideoScanOptions? defaultOptions = null, bool stopOnFirstDetection = true)
    {
        _imageAnalyzer = imageAnalyzer ?? throw new ArgumentNullException(nameof(imageAnalyzer));
        _defaultOptions = defaultOptions ?? new VideoScanOptions();
        _stopOnFirstDetection = stopOnFirstDetection;
    }

    /// <summary>
    /// Must be called once at startup before any scans run. Points FFMpegCore at the folder
    /// containing its bundled ffmpeg/ffprobe binaries and gives it a writable scratch directory.
    /// </summary>
    public static void ConfigureFfmpegBinaries(string binaryFolder, string? temporaryFilesFolder = null)
    {
        GlobalFFOptions.Configure(new FFOptions
        {
            BinaryFolder = binaryFolder,
            TemporaryFilesFolder = temporaryFilesFolder ?? Path.GetTempPath(),
        });
    }

    public async Task<VideoAnalysisResult> AnalyzeVideoAsync(string videoFilePath, VideoScanOptions? options = null, CancellationToken token = default)
    {
        // Per-call options decide on their own; without them, the instance flag or the default
        // options' flag stops the scan at the first flagged frame.
        bool stopOnFirst = options?.StopOnFirstDetection ?? (_stopOnFirstDetection || _defaultOptions.StopOnFirstDetection);
        options ??= _defaultOptions;

        Stopwatch sw = Stopwatch.StartNew();
        VideoAnalysisResult result = new() { FilePath = videoFilePath };

        // A missing file is reported as a failed result, not thrown, and no ffmpeg process is
        // started.
        if (!File.Exists(videoFilePath))
        {
            result.Success = false;
            result.ErrorMessage = "File not found.";
            return result;
        }

        // An unknown extension is only logged; ffmpeg decides what it can actually decode.
        if (!VideoFileTypes.IsSupported(videoFilePath))
        {
            LogOnnxMessage?.Invoke($"[VideoAnalyzer] Extension not in the known list, attempting anyway: {videoFilePath}");
        }

        string videoFileName = Path.GetFileName(videoFilePath);

        // Lazily materialized only when a frame is actually flagged - most files will never
        // need it, and creating it eagerly would just be a wasted disk write + cleanup.
        Lazy<string> tempDir = new(() =>
        {
            string dir = Path.Combine(Path.GetTempPath(), "velretec_video_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        });

        ConcurrentBag<VideoFrameResult> frameResults = new();
        // An int rather than a bool so that Interlocked.Exchange and Volatile.Read can be used on
        // it from parallel frame callbacks.
        int stoppedEarlyFlag = 0;
        Exception? producerError = null;
        // Written by the producer task and read only after producerTask has been awaited, which
        // orders the write before the read.
        bool ffmpegSucceeded = true;

        //confine how long a whole-file analysis is allowed to run
        using CancellationTokenSource timeoutCts = new(options.ProcessTimeout);
        using CancellationTokenSource stopCts = CancellationTokenSource.CreateLinkedTokenSource(token, timeoutCts.Token);
        try
        {
            (TimeSpan duration, double frameRate) = await ProbeMediaInfoAsync(videoFilePath, token);
            // ffprobe gets the caller token only, not stopCts, so the process timeout does not yet
            // apply while probing.
            result.Duration = duration;

            // Bounded channel: this is the backpressure knob. Capping how many frames can be in
            // flight at once keeps memory flat regardless of video length or resolution.
            Channel<StreamedFrame> channel = Channel.CreateBounded<StreamedFrame>(new BoundedChannelOptions(Math.Max(1, options.MaxConcurrentFrameAnalysis))
            {
                SingleWriter = true,
                SingleReader = false,
                FullMode = BoundedChannelFullMode.Wait,
            });

            // The producer completes the channel itself so the consumer sees end-of-stream and
            // terminates on its own, also when ffmpeg fails or is cancelled.
            Task producerTask = Task.Run(async () =>
            {
                // Disposing the sink completes the channel, so end-of-stream reaches the consumer
                // even if ffmpeg never writes a byte.
                using var sink = new JpegFrameSplitterStream(channel.Writer, stopCts.Token);
                try
                {
                    ffmpegSucceeded = await BuildFfmpegArguments(videoFilePath, sink, options, stopCts.Token)
                        .ProcessAsynchronously(throwOnError: true).ConfigureAwait(false);
                }
                catch (Exception) when (stopCts.IsCancellationRequested)
                {
                    // Expected when scanning is cancelled, e.g. after the first flagged frame.
                }
                catch (Exception ex)
                {
                    producerError = ex;
                }
                finally
                {
                    // Passing producerError makes ReadAllAsync throw it into the consumer; when it
                    // is null this is a normal completion.
                    channel.Writer.TryComplete(producerError);
                }
            }, CancellationToken.None);

            int completedFrames = 0;
            int totalExtracted = 0;
            var parallelOptions = new ParallelOptions
            {
                MaxDegreeOfParallelism = Math.Max(1, options.MaxConcurrentFrameAnalysis),
                CancellationToken = stopCts.Token,
            };
            try
            {
                // Frames can finish out of order when more than one is analysed at once, which is
                // why results are sorted afterwards.
                await Parallel.ForEachAsync(channel.Reader.ReadAllAsync(stopCts.Token), parallelOptions, async (frame, ct) =>
                {
                    (TimeSpan timestamp, bool exact) = ComputeTimestamp(frame.Index, options, frameRate);
                    // Modes without a computable time get a 1-based sequence label instead, e.g.
                    // index 0 shows as "#1".
                    string tsText = exact ? FormatTimestamp(timestamp) : $"#{frame.Index + 1}";

                    int alreadyExtracted = Interlocked.Increment(ref totalExtracted);
                    LogOnnxMessage?.Invoke($"[VideoAnalyzer] Frame {alreadyExtracted} extracted from: {videoFileName}");

                    LogOnnxMessage?.Invoke($"[{videoFileName}] Processing frame at {tsText}...");

                    // The classifier gets no token, so cancellation takes effect only between
                    // frames, not during an inference already running.
                    ImageAnalysisResult analysis = await _imageAnalyzer.AnalyzeAsync(frame.Jpeg).ConfigureAwait(false);

                    int current = Interlocked.Increment(ref completedFrames);
                    LogType type = IsFlagged(analysis) ? LogType.Warning : LogType.Info;
                    LogOnnxMessage?.Invoke($"[{videoFileName}] Frame {current} at {tsText} - {analysis.TopPrediction} ({analysis.Confidence}%)", type);

                    if (IsFlagged(analysis))
                    {
                        // D6 pads the 1-based index, e.g. index 41 becomes frame_000042.jpg, so
                        // names sort in frame order.
                        string framePath = Path.Combine(tempDir.Value, $"frame_{frame.Index + 1:D6}.jpg");
                        ImageAnalysisResult imageResult = new()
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
                            ImageFileName = $"frame_{frame.Index + 1:D6}.jpg",
                            UniqueIdentifier = Guid.NewGuid().ToString(),
                            VideoFrameTimeSpan = tsText,
                        };

                        try
                        {
                            await File.WriteAllBytesAsync(framePath, frame.Jpeg, ct).ConfigureAwait(false);
                            // The handler runs synchronously and the file is deleted straight
                            // after it returns, so a handler that needs the image later must copy
                            // it before returning.
                            HandleFoundFileAsync?.Invoke(framePath, imageResult, ct, videoFilePath);
                        }
                        finally
                        {
                            try { if (File.Exists(framePath)) File.Delete(framePath); }
                            catch { /* Ignore */ }
                        }

                        // Other frames already in flight may still finish and be flagged after
                        // this cancel, so more than one hit can be reported.
                        if (stopOnFirst)
                        {
                            Interlocked.Exchange(ref stoppedEarlyFlag, 1);
                            LogOnnxMessage?.Invoke($"[{videoFileName}] Flagged frame found - not parsing the rest of this video.");
                            // Cancelling stops both the consumer loop and the ffmpeg process
                            // through the linked token.
                            stopCts.Cancel();
                        }
                    }

                    frameResults.Add(new StreamedVideoFrameResult
                    {
                        Timestamp = timestamp,
                        AnalysisResult = analysis,
                        FrameImageBytes = IsFlagged(analysis) ? frame.Jpeg : null,
                        FrameIndex = frame.Index,
                        TimestampIsExact = exact,
                    });
                }).ConfigureAwait(false);
            }
            catch (OperationCanceledException) when (stopCts.IsCancellationRequested)
            {
                // The reason for the cancellation is examined below.
            }
            finally
            {
                // Cancelling here as well makes sure ffmpeg stops when the consumer ends by
                // exception, so awaiting the producer cannot hang.
                stopCts.Cancel();
                await producerTask.ConfigureAwait(false);
            }

            // Caller cancellation wins over every other outcome and is rethrown, not turned into a
            // failed result.
            token.ThrowIfCancellationRequested();
            bool stoppedEarly = Volatile.Read(ref stoppedEarlyFlag) == 1;

            // An early stop also cancels stopCts, so the timeout is reported only when no flagged
            // frame caused the stop.
            if (!stoppedEarly && timeoutCts.IsCancellationRequested)
            {
                throw new TimeoutException($"ffmpeg did not finish extracting frames within {options.ProcessTimeout}.");
            }

            if (!stoppedEarly && producerError is not null)
            {
                throw producerError;
            }

            if (!stoppedEarly && !ffmpegSucceeded)
            {
                LogOnnxMessage?.Invoke("[VideoAnalyzer] ffmpeg reported a non-zero exit while extracting frames.", LogType.Error);
            }

            result.FrameResults = frameResults
                .OrderBy(f => f.Timestamp)
                .ThenBy(f => (f as StreamedVideoFrameResult)?.FrameIndex ?? 0)
                .ToList();
            result.FramesAnalyzed = result.FrameResults.Count;

            List<VideoFrameResult> hits = result.FrameResults.Where(f => IsFlagged(f.AnalysisResult)).ToList();
            result.Flagged = hits.Count > 0;
            result.TopHit = hits.OrderByDescending(f => f.AnalysisResult.Confidence).FirstOrDefault();
            result.Success = true;
        }
        catch (OperationCanceledException)
        {
            // Rethrown so that cancellation is not caught by the general handler below and turned
            // into a failed result.
            throw;
        }
        catch (Exception ex)
        {
            result.Success = false;
            result.ErrorMessage = ex.Message;
            LogOnnxMessage?.Invoke($"[VideoAnalyzer] Failed to analyze {videoFilePath}: {ex.Message}", LogType.Error);
        }
        finally
        {
            if (tempDir.IsValueCreated)
            {
                // Runs only if a flagged frame created the folder; this can delay the return by up
                // to ten seconds.
                await DeleteTempDirWithRetriesAsync(tempDir.Value).ConfigureAwait(false);
            }

            sw.Stop();
            result.ProcessingTime = sw.Elapsed;
        }

        return result;
    }

    // 3 attempts, 5s apart - to give external file locks (AV scanners, indexers, preview
    // thumbnailers) time to release.
    private static async Task DeleteTempDirWithRetriesAsync(string dir)
    {
        // After the third failure the folder is left in place and no error is raised.
        for (int attempt = 1; attempt <= 3; attempt++)
        {
            try
            {
                Directory.Delete(dir, recursive: true);
                break;
            }
            catch
            {
                if (attempt == 3)
                    return;

                await Task.Delay(5000).ConfigureAwait(false);
            }
        }
    }

    private static bool IsFlagged(ImageAnalysisResult analysis) =>
        analysis.Success && analysis.TopPrediction != "Safe/Clear";

    private static string FormatTimestamp(TimeSpan timestamp) =>
        timestamp.ToString(timestamp.TotalHours >= 1 ? @"hh\:mm\:ss" : @"mm\:ss");

    private async Task<(TimeSpan Duration, double FrameRate)> ProbeMediaInfoAsync(string videoFilePath, CancellationToken token)
    {
        try
        {
            IMediaAnalysis mediaInfo = await FFProbe.AnalyseAsync(videoFilePath, cancellationToken: token).ConfigureAwait(false);
            // A rate of 0 means unknown and makes EveryNthFrame timestamps non-exact.
            double frameRate = mediaInfo.PrimaryVideoStream?.FrameRate ?? 0;
            return (mediaInfo.Duration, frameRate);
        }
        catch (OperationCanceledException)
        {
            throw;
        }
        catch (Exception ex)
        {
            //non-fatal: extraction itself can still succeed without ffprobe's metadata (timestamps
            //are reported as unknown rather than failing the whole file).
            LogOnnxMessage?.Invoke($"[VideoAnalyzer] ffprobe could not analyze the file: {ex.Message}", LogType.Info);
            return (TimeSpan.Zero, 0d);
        }
    }

    private static FFMpegArgumentProcessor BuildFfmpegArguments(string videoFilePath, Stream outputSink, VideoScanOptions options, CancellationToken token)
    {
        string filterGraph = BuildFilterGraph(options);

        return FFMpegArguments
            .FromFileInput(videoFilePath, verifyExists: true, addArguments: inputOptions =>
            {
                //Must come BEFORE -i, so it is applied as an input option.
                if (options.SamplingMode == VideoSamplingMode.KeyFramesOnly)
                {
                    // Skipping non-key frames at the decoder saves decoding work; the select
                    // filter still passes only I-frames.
                    inputOptions.WithCustomArgument("-skip_frame nokey");
                }
            })
            .OutputToPipe(new StreamPipeSink(outputSink), outputOptions => outputOptions
                .ForceFormat("image2pipe")
                .WithVideoCodec("mjpeg")
                .WithCustomArgument("-an")
                .WithCustomArgument($"-vf \"{filterGraph}\"")
                .WithCustomArgument("-fps_mode vfr")
                .WithCustomArgument($"-q:v {options.JpegQuality.ToString(CultureInfo.InvariantCulture)}"))
            .CancellableThrough(token);
    }

    /// <summary>Best-guess real timestamp for the classic traversal modes; falls back to an indexed label otherwise.</summary>
    private static (TimeSpan Timestamp, bool Exact) ComputeTimestamp(int index, VideoScanOptions options, double frameRate) => options.SamplingMode switch
    {
        VideoSamplingMode.IntervalSeconds => (TimeSpan.FromSeconds(index * options.IntervalSeconds), true),
        VideoSamplingMode.EveryNthFrame when frameRate > 0 => (TimeSpan.FromSeconds(index * Math.Max(1, options.NthFrame) / frameRate), true),
        _ => (TimeSpan.Zero, false),
    };

    private static string BuildFilterGraph(VideoScanOptions options)
    {
        var filters = new List<string>();

        switch (options.SamplingMode)
        {
            case VideoSamplingMode.IntervalSeconds:
                // Example: IntervalSeconds 4 gives fps=1/4. Invariant culture keeps the decimal
                // point a dot.
                filters.Add("fps=1/" + options.IntervalSeconds.ToString(CultureInfo.InvariantCulture));
                break;
            case VideoSamplingMode.EveryNthFrame:
                // The comma is escaped so ffmpeg does not read it as a filter separator.
                filters.Add($"select=not(mod(n\\,{Math.Max(1, options.NthFrame)}))");
                break;
            case VideoSamplingMode.KeyFramesOnly:
                filters.Add("select=eq(pict_type\\,I)");
                break;
            case VideoSamplingMode.SceneChange:
                filters.Add("select=gt(scene\\," + options.SceneChangeThreshold.ToString(CultureInfo.InvariantCulture) + ")");
                break;
        }

        if (options.MaxFrameDimension is int maxDim and > 0)
        {
            // Only the longer edge is capped and never upscaled; -2 keeps the aspect ratio with an
            // even size, e.g. 1920x1080 becomes 640x360.
            filters.Add($"scale='if(gt(iw,ih),min({maxDim},iw),-2)':'if(gt(iw,ih),-2,min({maxDim},ih))'");
        }

        // An empty list yields an empty -vf argument.
        return string.Join(",", filters);
    }

    private sealed record StreamedFrame(int Index, byte[] Jpeg);

    /// <summary>
    /// A write-only stream that scans incoming bytes for complete JPEG frames and pushes each
    /// one onto the channel as soon as its end marker is seen, rather than accumulating the
    /// full output first and splitting it afterwards. Only ever retains the current, partially
    /// received frame in memory, never the full output stream.
    /// </summary>
    private sealed class JpegFrameSplitterStream : Stream
    {
        /// <summary>
        /// Returning a new array as a span is allowed for byte constants and does not allocate on
        /// each access.
        /// </summary>
        private static ReadOnlySpan<byte> EndOfImage => new byte[] { 0xFF, 0xD9 };

        private readonly ChannelWriter<StreamedFrame> _writer;
        private readonly CancellationToken _token;

        private byte[] _buffer = new byte[256 * 1024];
        private int _length;
        private int _scanFrom;
        private int _nextIndex;

        public JpegFrameSplitterStream(ChannelWriter<StreamedFrame> writer, CancellationToken token)
        {
            _writer = writer;
            _token = token;
        }

        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => throw new NotSupportedException();
        public override long Position
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public override void Flush() { }
        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();

        public override void Write(byte[] buffer, int offset, int count) =>
            WriteAsync(buffer, offset, count, CancellationToken.None).GetAwaiter().GetResult();

        public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken) =>
            WriteAsync(buffer.AsMemory(offset, count), cancellationToken).AsTask();

        public override async ValueTask WriteAsync(ReadOnlyMemory<byte> data, CancellationToken cancellationToken = default)
        {
            if (_length + data.Length > _buffer.Length)
            {
                // Grows by at least doubling, so a frame that arrives in many small writes still
                // costs amortised linear copying.
                Array.Resize(ref _buffer, Math.Max(_buffer.Length * 2, _length + data.Length));
            }
            data.CopyTo(_buffer.AsMemory(_length));
            _length += data.Length;

            while (TryExtractFrame(out byte[]? jpeg))
            {
                int index = _nextIndex++;
                // Uses the scan token rather than the write token, and blocks while the channel is
                // full, which throttles ffmpeg.
                await _writer.WriteAsync(new StreamedFrame(index, jpeg!), _token).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Scans the buffered bytes for a complete JPEG (up to its EOI marker) and, if found,
        /// removes and returns it, leaving any later partial-frame bytes buffered for the next call.
        /// </summary>
        private bool TryExtractFrame(out byte[]? jpeg)
        {
            // Scanning resumes where the last search stopped instead of rescanning the whole
            // buffer.
            int endAt = _buffer.AsSpan(_scanFrom, _length - _scanFrom).IndexOf(EndOfImage);
            if (endAt < 0)
            {
                // The last byte of one write could itself be the 0xFF of a 0xFF 0xD9 pair that
                // would be completed by the first byte of the next - rewind by one to not miss it.
                _scanFrom = Math.Max(0, _length - 1);
                jpeg = null;
                return false;
            }

            // +2 includes the two marker bytes in the frame.
            int frameLength = _scanFrom + endAt + 2;
            jpeg = _buffer.AsSpan(0, frameLength).ToArray();

            // Any leftover bytes are moved to the front so the next frame always starts at offset
            // 0.
            Buffer.BlockCopy(_buffer, frameLength, _buffer, 0, _length - frameLength);
            _length -= frameLength;
            _scanFrom = 0;
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Signals the end of the frame stream, which lets ReadAllAsync terminate.
                _writer.TryComplete();
            }
            base.Dispose(disposing);
        }
    }
}

/// <summary>Helper functions for validating video files</summary>
public class VideoAnalyzerHelper
{
    /// <summary>Checks if a file is a valid movie file by analyzing it with ffprobe</summary>
    /// <param name="filePath">Path to the file</param>
    /// <returns>True if the file is a valid movie file, false otherwise</returns>
    public static async Task<bool> IsValidMovieFile(string filePath)
    {
        try
        {
            // Use FFProbe to check if the file is a valid movie
            IMediaAnalysis mediaInfo = await FFProbe.AnalyseAsync(filePath);

            // Check if there are any video streams
            return mediaInfo.VideoStreams.Any();
        }
        catch
        {
            // Any probe error, including a missing file, is treated as not a movie.
            return false;
        }
    }
}
