/*
 * Classifies images with an ONNX model, lending each request one session from a pool of inference
 * sessions that all use the same execution provider. The constructor picks the provider by trying
 * CUDA, then DirectML on Windows, then CPU. It fixes that choice in _lockedProvider so every later
 * session matches, and sizes the pool from that provider. AnalyzeAsync may grow the pool by one
 * session, waits on _sessionAvailable, and takes a session from _available. It letterboxes the
 * image into a planar float tensor, runs the model, and filters class scores by enabled labels and
 * per-label thresholds. The session is returned afterwards. Disposal cancels pending waits, polls
 * until _activeOperations reaches zero, and only then frees sessions and semaphores.
 */
using Microsoft.ML.OnnxRuntime;
using Microsoft.ML.OnnxRuntime.Tensors;
using Models;
using Models.Enum;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using System.Collections.Concurrent;

namespace ONNXClassifier;

public class ImageAnalyzer : IDisposable, IAsyncDisposable
{
    private readonly string _modelPath;
    private readonly int _deviceId;
    private readonly string[] _labels;
    private readonly int _inputWidth;
    private readonly int _inputHeight;
    private readonly string _inputName;
    private readonly string _outputName;
    /// <summary>
    /// Filled from the first ClassificationLabel for each name, compared case-insensitively; values
    /// are whole percentages compared against rounded scores.
    /// </summary>
    private readonly Dictionary<string, decimal> _thresholdByLabel;
    private readonly HashSet<string> _enabledLabels;
    private readonly List<ClassificationLabel> _classificationLabels = [];
    /// <summary>
    /// Owns every session ever created, for disposal; _available holds only the ones idle right
    /// now.
    /// </summary>
    private readonly List<InferenceSession> _sessions = [];
    private readonly SemaphoreSlim _poolLock = new(1, 1);
    private readonly ConcurrentQueue<InferenceSession> _available = new();
    private readonly CancellationTokenSource _disposeCts = new();
    /// <summary>
    /// Its count mirrors _available.Count: one release for each enqueued session, with its maximum
    /// set to _maxSessions.
    /// </summary>
    private SemaphoreSlim _sessionAvailable;
    private readonly bool _isGpuEnabled;
    private int _minSessions;
    private int _maxSessions;
    private int _sessionCount;
    private long _totalQueued;
    private long _totalProcessed;
    private int _activeOperations;
    /// <summary>
    /// Set to 1 by whichever Dispose or DisposeAsync call runs first, so teardown happens once and
    /// new requests are refused.
    /// </summary>
    private int _disposeStarted;
    private bool _disposed;
    /// <summary>
    /// Chosen once by CreateInitialSession; all later sessions are built for this provider so the
    /// pool never mixes providers.
    /// </summary>
    private ExecutionProvider? _lockedProvider;

    public ExecutionProvider ActiveProvider { get; private set; }

    public event LogMessage? LogOnnxMessage;
    public event LogGPUEnabled? LogOnnxGPU;

    public bool IsGpuActive => ActiveProvider is ExecutionProvider.Cuda or ExecutionProvider.DirectMl;

    public void NotifyCurrentGpuState()
    {
        LogOnnxGPU?.Invoke(IsGpuActive);
    }

    public ImageAnalyzer(
        string modelPath,
        string labelsPath,
        List<ClassificationLabel> classificationLabels,
        int inputWidth = 640,
        int inputHeight = 640,
        int deviceId = 0,
        bool enableGPU = true,
        int minSessions = 1,
        int maxSessions = 2)
    {
        _modelPath = modelPath;
        _deviceId = deviceId;
        _labels = File.ReadAllLines(labelsPath);
        _classificationLabels = classificationLabels;
        _inputWidth = inputWidth;
        _inputHeight = inputHeight;
        _isGpuEnabled = enableGPU;
        _minSessions = Math.Max(minSessions, 1);
        _maxSessions = Math.Max(maxSessions, 1);
        // Duplicate label names keep only the first entry's threshold, since GroupBy keeps input
        // order.
        _thresholdByLabel = classificationLabels
                .GroupBy(x => x.ModelLabelName, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(x => x.Key, x => x.First().AcceptableThreshold, StringComparer.OrdinalIgnoreCase);
        _enabledLabels = classificationLabels
                .Where(x => x.IsEnabled)
                .Select(x => x.ModelLabelName)
                .ToHashSet(StringComparer.OrdinalIgnoreCase);

        try
        {
            // Must run before the pool is sized, because it is the only place ActiveProvider and
            // _lockedProvider are assigned.
            var firstSession = CreateInitialSession(modelPath, deviceId);

            // The maximum is reduced by provider: 1 for CPU and at most 4 for GPU. The minimum is
            // then clamped to the range 1 through that maximum. Both steps need ActiveProvider,
            // which is set only by CreateInitialSession.
            _maxSessions = DetermineMaxSessions();
            _minSessions = DetermineMinSessions();

            AddSession(firstSession);

            // Input and output names come from the first entry of the model metadata and are
            // reused for every session, which all load the same model.
            _inputName = firstSession.InputMetadata.Keys.First();
            _outputName = firstSession.OutputMetadata.Keys.First();

            // Starts at 1 because the first session is already in the pool; with _minSessions 3,
            // two more are created.
            for (var i = 1; i < _minSessions; i++)
            {
                var session = CreateSessionForLockedProvider(modelPath, deviceId);
                AddSession(session);
            }

            // Created only after the initial sessions exist, so its count starts equal to the
            // number of idle sessions.
            _sessionAvailable = new SemaphoreSlim(_sessionCount, _maxSessions);
            LogOnnxGPU?.Invoke(IsGpuActive);
        }
        catch
        {
            // On any failure, the sessions created so far and the sync objects are released before
            // the exception is rethrown unchanged.
            foreach (var session in _sessions)
            {
                try { session.Dispose(); }
                catch
                {
                    // ignored
                }
            }
            try { _poolLock.Dispose(); }
            catch
            {
                // ignored
            }
            try { _sessionAvailable?.Dispose(); }
            catch
            {
                // ignored
            }
            try { _disposeCts.Dispose(); }
            catch
            {
                // ignored
            }
            throw;
        }
    }

    /// <summary>
    /// Wraps the bytes in a read-only, seekable stream and uses the stream overload with no
    /// cancellation token.
    /// </summary>
    public async Task<ImageAnalysisResult> AnalyzeAsync(byte[] imageBytes)
    {
        if (imageBytes == null || imageBytes.Length == 0)
            throw new ArgumentException("Image data is empty.", nameof(imageBytes));

        await using var ms = new MemoryStream(imageBytes, writable: false);
        return await AnalyzeAsync(ms);
    }

    public async Task<ImageAnalysisResult> AnalyzeAsync(
        Stream imageStream,
        CancellationToken token = default)
    {
        ObjectDisposedException.ThrowIf(_disposed, this);

        // Refuses new work as soon as disposal starts, even before _disposed is set at the end of
        // teardown.
        if (Volatile.Read(ref _disposeStarted) == 1)
            throw new ObjectDisposedException(nameof(ImageAnalyzer));

        if (imageStream == null || !imageStream.CanRead)
            throw new ArgumentException("Image stream is invalid.", nameof(imageStream));

        // Counted before the try so the finally always balances it; disposal polls this counter
        // before freeing sessions.
        Interlocked.Increment(ref _activeOperations);

        InferenceSession? session = null;
        var sessionAcquired = false;

        try
        {
            // Cancels the copy, the session wait and image loading when either the caller cancels
            // or disposal starts.
            using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(
                token,
                _disposeCts.Token);
            var linkedToken = linkedCts.Token;

            Interlocked.Increment(ref _totalQueued);

            // Format detection reads from the stream, so a stream that cannot seek is first copied
            // into memory, before a session is taken.
            if (!imageStream.CanSeek)
            {
                var buffered = new MemoryStream();
                await imageStream.CopyToAsync(buffered, 81920, linkedToken);
                buffered.Position = 0;
                imageStream = buffered;
            }

            // Growth is tried only when no session is idle and the pool is below its maximum; it
            // never blocks, so a failed or skipped growth just falls through to the wait.
            if (_available.IsEmpty && Volatile.Read(ref _sessionCount) < _maxSessions)
                await TryGrowPoolAsync(linkedToken);

            // With a full pool, a request waits up to 30 seconds for another request to return its
            // session, or throws TimeoutException.
            if (!await _sessionAvailable.WaitAsync(TimeSpan.FromSeconds(30), linkedToken))
                throw new TimeoutException("No inference session became available within 30 seconds.");

            sessionAcquired = true;

            // Marks the semaphore slot as taken; the finally gives it back only if a session was
            // also dequeued.
            if (!_available.TryDequeue(out session))
                throw new InvalidOperationException("Session semaphore released but no session was available.");

            // Errors from format detection and decoding are not caught below, so they reach the
            // caller as exceptions rather than a failed result.
            var format = await Image.DetectFormatAsync(imageStream, linkedToken)
                         ?? throw new InvalidOperationException("Unknown image format.");

            if (imageStream.CanSeek)
                imageStream.Position = 0;

            // Decoding restarts from the start because format detection has already read header
            // bytes.
            using var image = await Image.LoadAsync<Rgb24>(imageStream, linkedToken);

            // Captured before the resize, which changes the image's size; the result reports the
            // original dimensions.
            var originalWidth = image.Width;
            var originalHeight = image.Height;

            // Pad mode keeps the aspect ratio and fills the rest with a fixed gray; a 1280x720
            // image becomes 640x360 content centered in 640x640.
            image.Mutate(x => x.Resize(new ResizeOptions
            {
                Size = new Size(_inputWidth, _inputHeight),
                Mode = ResizeMode.Pad,
                PadColor = Color.FromRgb(114, 114, 114)
            }));

            // Planar layout: batch 1, then channels R, G, B, then rows and columns.
            var tensor = new DenseTensor<float>(new[] { 1, 3, _inputHeight, _inputWidth });

            image.ProcessPixelRows(accessor =>
            {
                for (var y = 0; y < accessor.Height; y++)
                {
                    var row = accessor.GetRowSpan(y);

                    for (var x = 0; x < accessor.Width; x++)
                    {
                        var pixel = row[x];
                        // Each byte is scaled to 0..1, so a channel value of 255 becomes 1.0 and
                        // 128 becomes about 0.502.
                        tensor[0, 0, y, x] = pixel.R / 255f;
                        tensor[0, 1, y, x] = pixel.G / 255f;
                        tensor[0, 2, y, x] = pixel.B / 255f;
                    }
                }
            });

            var inputs = new List<NamedOnnxValue>
            {
                NamedOnnxValue.CreateFromTensor(_inputName, tensor)
            };

            // Only model execution and post-processing failures become a Success=false result;
            // cancellation is still rethrown.
            try
            {
                using var results = session.Run(inputs);

                var output = results.First(r => r.Name == _outputName).AsTensor<float>();

                // The output is read as [1, rows, predictions], with the first four rows skipped;
                // class j's score sits in row j + 4.
                var rows = output.Dimensions[1];
                var predictions = output.Dimensions[2];
                // Limits classes to both the label file and the tensor; 84 rows with 80 labels
                // gives 80 classes, and 84 rows with 100 labels also gives 80.
                var classCount = Math.Min(_labels.Length, rows - 4);

                if (classCount <= 0)
                    throw new InvalidOperationException("The ONNX output tensor does not contain valid class scores.");

                var rawPredictions = new List<Prediction>();

                for (var i = 0; i < predictions; i++)
                {
                    for (var j = 0; j < classCount; j++)
                    {
                        var confidence = output[0, j + 4, i];

                        // Scores below 0.4 are dropped before any label lookup or logging,
                        // whatever a label's own threshold is.
                        if (confidence < 0.4f)
                            continue;

                        var label = GetLabel(j);

                        if (!_enabledLabels.Contains(label))
                            continue;

                        // A missing threshold or one of zero or less makes a label never
                        // reportable, even when it is enabled.
                        if (!_thresholdByLabel.TryGetValue(label, out var threshold) || threshold <= 0)
                            continue;

                        // The score is rounded to a whole percent before the threshold check:
                        // 0.734 becomes 73, which a threshold of 75 rejects and 70 accepts.
                        var percent = (int)Math.Round(confidence * 100);
                        LogOnnxMessage?.Invoke($"{label} was found with a confidence score of: {percent}", LogType.Info);

                        if (percent < threshold)
                            continue;

                        rawPredictions.Add(new Prediction
                        {
                            Label = label,
                            Confidence = percent
                        });
                    }
                }

                // Keeps each label's single best percent across all predictions, then orders
                // labels from most to least confident.
                var predictionsResult = rawPredictions
                    .GroupBy(p => p.Label)
                    .Select(g => g.MaxBy(x => x.Confidence)!)
                    .OrderByDescending(x => x.Confidence)
                    .ToList();

                // A fixed placeholder result with confidence 100 stands in when nothing passed the
                // filters, so index 0 below always exists.
                if (predictionsResult.Count == 0)
                    predictionsResult.Add(new Prediction { Label = "Safe/Clear", Confidence = 100 });

                return new ImageAnalysisResult
                {
                    Format = format.Name,
                    Width = originalWidth,
                    Height = originalHeight,
                    TopPrediction = predictionsResult[0].Label,
                    Confidence = predictionsResult[0].Confidence,
                    Results = predictionsResult,
                    Provider = ActiveProvider,
                    Success = true
                };
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                LogOnnxMessage?.Invoke("[AnalyzeAsync] Inference failed: " + ex.Message, LogType.Error);

                return new ImageAnalysisResult
                {
                    Success = false,
                    ErrorMessage = ex.Message,
                    Provider = ActiveProvider
                };
            }
        }
        finally
        {
            // A session is returned to the pool only while disposal has not begun; after that,
            // teardown frees it together with all others.
            if (sessionAcquired && session != null && Volatile.Read(ref _disposeStarted) == 0)
            {
                _available.Enqueue(session);

                try
                {
                    // Paired with the enqueue above so the semaphore count keeps matching the idle
                    // sessions.
                    _sessionAvailable.Release();
                }
                catch (ObjectDisposedException)
                {
                    // object is already being disposed if disposal happened while this request was running
                }
                catch (SemaphoreFullException)
                {
                    LogOnnxMessage?.Invoke("[ImageAnalyzer] Session semaphore was already full.", LogType.Error);
                }
            }

            // Runs for every request that got past the argument checks, including failed and
            // cancelled ones, keeping InFlight accurate.
            Interlocked.Increment(ref _totalProcessed);
            Interlocked.Decrement(ref _activeOperations);
        }
    }

    /// <summary>
    /// Adds at most one session per call, and only for GPU providers; a zero-timeout wait on
    /// _poolLock means concurrent callers skip growth rather than queue behind it.
    /// </summary>
    private async Task TryGrowPoolAsync(CancellationToken token)
    {
        if (ActiveProvider == ExecutionProvider.Cpu)
            return;

        if (_disposed || Volatile.Read(ref _disposeStarted) == 1)
            return;

        var lockTaken = false;

        try
        {
            lockTaken = await _poolLock.WaitAsync(0, token);

            if (!lockTaken)
                return;

            // Checked again after taking the lock because disposal or another grower may have
            // acted in between.
            if (_disposed || Volatile.Read(ref _disposeStarted) == 1)
                return;

            if (Volatile.Read(ref _sessionCount) >= _maxSessions)
                return;

            var before = Volatile.Read(ref _sessionCount);
            // Capped at one, so five waiting requests on a pool of 1 with a maximum of 4 add
            // sessions one call at a time.
            var allowedAdditional = Math.Min(1, _maxSessions - before);

            for (var i = 0; i < allowedAdditional; i++)
            {
                var session = CreateSessionForLockedProvider(_modelPath, _deviceId);
                AddSession(session);
                // Releasing after AddSession lets exactly one waiting request pick up the new
                // session.
                _sessionAvailable.Release();
            }

            LogOnnxMessage?.Invoke(
                $"[ImageAnalyzer] Pool grew from {before} to {Volatile.Read(ref _sessionCount)} sessions.",
                LogType.Info);
        }
        catch (ObjectDisposedException)
        {
            // Semaphore was disposed during normal shutdown.
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            // A session that cannot be added (for example, out of GPU memory) leaves the pool as
            // it is, and the request waits for one of the existing sessions.
            LogOnnxMessage?.Invoke("[ImageAnalyzer] Pool could not grow: " + ex.Message, LogType.Info);
        }
        finally
        {
            if (lockTaken)
            {
                try
                {
                    _poolLock.Release();
                }
                catch
                {
                    // Ignore if the lock was already disposed during shutdown.
                }
            }
        }
    }

    /// <summary>
    /// Returns a snapshot; the fields are read separately, so under load they may not agree with
    /// each other exactly.
    /// </summary>
    public PoolStats GetStats()
    {
        // Unlike AnalyzeAsync, this keeps working after disposal starts, until _disposed is set at
        // the end of teardown.
        ObjectDisposedException.ThrowIf(_disposed, this);

        // InFlight counts requests that are queued, waiting or running. Every request that ends,
        // whether it succeeded, failed or was cancelled, increases the processed total.
        var queued = Interlocked.Read(ref _totalQueued);
        var processed = Interlocked.Read(ref _totalProcessed);

        return new PoolStats
        {
            TotalSessions = Volatile.Read(ref _sessionCount),
            AvailableSessions = _available.Count,
            TotalQueued = queued,
            TotalProcessed = processed,
            InFlight = queued - processed
        };
    }

    /// <summary>
    /// Tries providers in order CUDA, then DirectML on Windows only, then CPU; each GPU failure is
    /// logged and the next provider is tried.
    /// </summary>
    private InferenceSession CreateInitialSession(
        string modelPath,
        int deviceId)
    {
        if (_isGpuEnabled)
        {
            try
            {
                var sessionOptions = CreateGpuSessionOptions();
                // CPU is appended after the GPU provider so the runtime can place nodes the GPU
                // provider does not support on the CPU.
                sessionOptions.AppendExecutionProvider_CUDA(deviceId);

                sessionOptions.AppendExecutionProvider_CPU();

                var session = new InferenceSession(modelPath, sessionOptions);

                ActiveProvider = ExecutionProvider.Cuda;
                _lockedProvider = ExecutionProvider.Cuda;

                LogOnnxMessage?.Invoke($"[ImageAnalyzer] Using CUDA device {deviceId}.", LogType.Info);
                return session;
            }
            catch (Exception ex)
            {
                LogOnnxMessage?.Invoke("[ImageAnalyzer] CUDA unavailable: " + ex.Message, LogType.Info);
            }

            if (OperatingSystem.IsWindows())
            {
                try
                {
                    var sessionOptions = CreateGpuSessionOptions();

                    sessionOptions.AppendExecutionProvider_DML(deviceId);
                    sessionOptions.AppendExecutionProvider_CPU();

                    var session = new InferenceSession(modelPath, sessionOptions);

                    ActiveProvider = ExecutionProvider.DirectMl;
                    _lockedProvider = ExecutionProvider.DirectMl;

                    LogOnnxMessage?.Invoke($"[ImageAnalyzer] Using DirectML device {deviceId}.", LogType.Info);
                    return session;
                }
                catch (Exception ex)
                {
                    LogOnnxMessage?.Invoke("[ImageAnalyzer] DirectML unavailable: " + ex.Message, LogType.Info);
                }
            }
        }

        // Reached when GPU is disabled or both GPU attempts threw; a failure here propagates to
        // the constructor's cleanup.
        ActiveProvider = ExecutionProvider.Cpu;
        _lockedProvider = ExecutionProvider.Cpu;

        LogOnnxMessage?.Invoke("[ImageAnalyzer] Using CPU.", LogType.Info);

        return new InferenceSession(
            modelPath,
            CreateCpuSessionOptions());
    }

    /// <summary>
    /// Unlike CreateInitialSession there is no fallback, so a failure creating a GPU session throws
    /// to the caller.
    /// </summary>
    private InferenceSession CreateSessionForLockedProvider(
        string modelPath,
        int deviceId)
    {
        return _lockedProvider switch
        {
            ExecutionProvider.Cuda =>
                CreateCudaSession(modelPath, deviceId),

            ExecutionProvider.DirectMl =>
                CreateDirectMlSession(modelPath, deviceId),

            ExecutionProvider.Cpu =>
                new InferenceSession(modelPath, CreateCpuSessionOptions()),

            _ =>
                throw new InvalidOperationException(
                    "No ONNX execution provider has been selected.")
        };
    }

    private InferenceSession CreateCudaSession(
        string modelPath,
        int deviceId)
    {
        var options = CreateGpuSessionOptions();

        options.AppendExecutionProvider_CUDA(deviceId);
        options.AppendExecutionProvider_CPU();

        return new InferenceSession(modelPath, options);
    }

    private InferenceSession CreateDirectMlSession(
        string modelPath,
        int deviceId)
    {
        var options = CreateGpuSessionOptions();

        options.AppendExecutionProvider_DML(deviceId);
        options.AppendExecutionProvider_CPU();

        return new InferenceSession(modelPath, options);
    }

    /// <summary>
    /// Leaves cores free for the rest of the process: 8 cores gives 6 threads, 3 gives 2, and 1
    /// gives 1.
    /// </summary>
    private static SessionOptions CreateCpuSessionOptions()
    {
        var cpuThreads = Environment.ProcessorCount >= 4
            ? Math.Max(1, Environment.ProcessorCount - 2)
            : Math.Max(1, Environment.ProcessorCount - 1);

        return new SessionOptions
        {
            ExecutionMode = ExecutionMode.ORT_SEQUENTIAL,
            InterOpNumThreads = 1,
            IntraOpNumThreads = cpuThreads,
            EnableMemoryPattern = true
        };
    }

    /// <summary>
    /// The intra-op thread count follows the pool maximum clamped to 1..4; for the first session
    /// this is still the value passed to the constructor, so maxSessions 10 gives 4.
    /// </summary>
    private SessionOptions CreateGpuSessionOptions()
    {
        return new SessionOptions
        {
            ExecutionMode = ExecutionMode.ORT_PARALLEL,
            InterOpNumThreads = 1,
            IntraOpNumThreads = Math.Clamp(_maxSessions, 1, 4),

            EnableMemoryPattern = true
        };
    }

    /// <summary>
    /// Order matters: the session is added to _sessions for disposal and made idle before the count
    /// rises, and callers release _sessionAvailable afterwards.
    /// </summary>
    private void AddSession(InferenceSession session)
    {
        _sessions.Add(session);
        _available.Enqueue(session);

        Interlocked.Increment(ref _sessionCount);
    }

    private int DetermineMinSessions()
    {
        // Uses the provider-reduced maximum, so a CPU pool always ends up with exactly one session
        // and a GPU pool with minSessions 6 gets 4.
        return Math.Clamp(_minSessions, 1, _maxSessions);
    }

    private int DetermineMaxSessions()
    {
        // CPU pools hold one session; GPU pools keep the requested maximum within 1..4, so a
        // request of 8 becomes 4.
        return ActiveProvider switch
        {
            ExecutionProvider.Cpu => 1,

            ExecutionProvider.Cuda => Math.Clamp(_maxSessions, 1, 4),
            ExecutionProvider.DirectMl => Math.Clamp(_maxSessions, 1, 4),

            _ => 1
        };
    }

    /// <summary>
    /// Falls back to a generated name such as class_7 when the index has no line in the labels
    /// file.
    /// </summary>
    private string GetLabel(int index)
    {
        if (index >= _labels.Length)
            return $"class_{index}";

        return _labels[index];
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    public async ValueTask DisposeAsync()
    {
        await DisposeAsyncCore();
        GC.SuppressFinalize(this);
    }

    private async ValueTask DisposeAsyncCore()
    {
        // Shares the flag with Dispose(bool), so whichever disposal path runs first does the
        // teardown and any later call returns at once.
        if (Interlocked.Exchange(ref _disposeStarted, 1) == 1)
            return;

        try
        {
            // Cancelling wakes requests waiting on the copy or on the session semaphore so the
            // active count can drop.
            _disposeCts.Cancel();
        }
        catch
        {
            // Already disposed.
        }

        // Sessions and semaphores are freed only after every in-flight request has left its
        // finally block.
        while (Volatile.Read(ref _activeOperations) > 0)
            await Task.Delay(10);

        DisposeManagedResources();
        _disposed = true;
    }

    protected virtual void Dispose(bool disposing)
    {
        if (Interlocked.Exchange(ref _disposeStarted, 1) == 1)
            return;

        // The finalizer passes false, which skips cancellation, waiting and freeing of managed
        // objects and only marks the instance disposed.
        if (disposing)
        {
            try
            {
                _disposeCts.Cancel();
            }
            catch
            {
                // Already disposed.
            }

            // Blocks the calling thread in 10 ms steps until active requests finish.
            while (Volatile.Read(ref _activeOperations) > 0)
                Thread.Sleep(10);

            DisposeManagedResources();
        }

        _disposed = true;
    }

    private void DisposeManagedResources()
    {
        foreach (var session in _sessions)
        {
            try
            {
                session.Dispose();
            }
            catch
            {
                // ignored
            }
        }

        _sessions.Clear();

        // Zeroing the count along with draining the queue means GetStats reports an empty pool if
        // read during teardown.
        Volatile.Write(ref _sessionCount, 0);

        while (_available.TryDequeue(out _))
        {
            // Drain the queue.
        }

        try
        {
            _poolLock.Dispose();
        }
        catch
        {
            // ignored
        }

        try
        {
            _sessionAvailable?.Dispose();
        }
        catch
        {
            // ignored
        }

        try
        {
            _disposeCts.Dispose();
        }
        catch
        {
            // ignored
        }
    }

    ~ImageAnalyzer()
    {
        Dispose(disposing: false);
    }

    public delegate void LogGPUEnabled(bool isGPUEnabled);
    public delegate void LogMessage(string message, LogType logType = LogType.Warning);
}
