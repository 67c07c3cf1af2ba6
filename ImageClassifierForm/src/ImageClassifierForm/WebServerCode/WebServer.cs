/*
 * Hosts a local HTTP API on Kestrel that runs image analysis. StartAsync loads the settings, binds
 * to localhost on the configured API port, and registers one shared ImageAnalyzer whose log and
 * GPU events are passed on through this class's events. It then maps a status route, a stats route
 * and /analyze. /analyze takes the image either from a multipart field named "image" or from the
 * raw body, capped at 20 MB, runs the analyzer, and adds the file name and a request id to the
 * result. StopAsync and DisposeAsync do nothing until StartAsync has built the app.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Models;
using Models.Enum;
using ONNXClassifier;
using System.Buffers;

namespace ImageClassifierForm.WebServerCode;

public sealed class WebServer(int port) : IAsyncDisposable
{
    /// <summary>
    /// This constructor port only feeds BaseUrl; the listening port is read from the settings in
    /// StartAsync.
    /// </summary>
    private readonly int _initialPort = port;



    /// <summary>
    /// LogType defaults to Success, so callers such as the API log lines can leave it out.
    /// </summary>
    public delegate void LogMessage(string message, LogType logType = LogType.Success);
    public event LogMessage? LogImageClassifierMessage;
    /// <summary>
    /// Static because the static request handlers raise it, so each subscriber gets messages from
    /// every instance.
    /// </summary>
    public static event LogMessage? LogIncomingAPIMessage;

    public delegate void LogGPUEnabled(bool isGPUEnabled);
    public event LogGPUEnabled? LogOnnxGPU;

    /// <summary>
    /// Stays null until StartAsync reaches builder.Build().
    /// </summary>
    private WebApplication? _app;
    private bool _disposed;

    /// <summary>
    /// 20 × 1024 × 1024 = 20,971,520 bytes, used both as Kestrel's body limit and inside the two
    /// body readers.
    /// </summary>
    private const int MaxImageSizeBytes = 20 * 1024 * 1024; // 20MB limit
    public string BaseUrl { get => $"http://localhost:{_initialPort}"; }
    
    /// <summary>
    /// Never throws: a settings failure or any startup exception is reported through
    /// LogImageClassifierMessage, and the method returns false.
    /// </summary>
    public async Task<bool> StartAsync()
    {
        try
        {
            // Load settings properly
            var (settings, isSuccess, message) = Helpers.SettingsHelper.PopulateApplicationSettings(string.Empty);

            if (!isSuccess)
            {
                LogImageClassifierMessage?.Invoke(message, LogType.Error);
                return false;
            }



            // Only the first AdvancedSettings and FilePaths entries are used; if either list is
            // empty, indexing throws and the outer catch reports it.
            int APIPort = settings.AdvancedSettings[0].APIPortNumber;
            var filePath = settings.FilePaths[0];
            // The analyzer always gets the Labels.txt and 640m.onnx files under Assets in the
            // application folder, not paths from the settings.
            filePath.LabelPath = $"{AppDomain.CurrentDomain.BaseDirectory}\\Assets\\Labels.txt";
            filePath.ModelPath = $"{AppDomain.CurrentDomain.BaseDirectory}\\Assets\\640m.onnx";

            var builder = WebApplication.CreateBuilder();

            // Binding to localhost keeps the API on the loopback interface.
            builder.WebHost.UseUrls($"http://localhost:{APIPort}");
            builder.WebHost.ConfigureKestrel(options =>
            {
                options.Limits.MaxRequestBodySize = MaxImageSizeBytes;
                options.AddServerHeader = false; // Avoid server fingerprinting
            });

            // Removes the default logging providers, so output comes only through this class's
            // events.
            builder.Logging.ClearProviders();

            // The factory runs when the analyzer is first resolved, and every request shares that
            // one instance.
            builder.Services.AddSingleton(_ =>
            {
                var analyzer = new ImageAnalyzer(
                    filePath.ModelPath, 
                    filePath.LabelPath, 
                    Helpers.LabelHelper.ClassificationLabels(settings), 
                    640, 640, 
                    0, 
                    settings.AdvancedSettings[0].EnableGPU, 
                    settings.AdvancedSettings[0].MinimumSessions, 
                    settings.AdvancedSettings[0].MaximumSessions);

                // Passes the analyzer's events on, so the form only needs to subscribe to this
                // server.
                analyzer.LogOnnxMessage += (message, log) =>
                {
                    LogImageClassifierMessage?.Invoke(message, log);
                };

                analyzer.LogOnnxGPU += isGPUEnabled => 
                { 
                    LogOnnxGPU?.Invoke(isGPUEnabled);
                };

                // Runs after the handlers are attached, so the current GPU state reaches
                // LogOnnxGPU subscribers.
                analyzer.NotifyCurrentGpuState();

                return analyzer;
            });


            _app = builder.Build();

            _app.MapGet("/", () => Results.Ok(new { status = "running" }));

            _app.MapGet("/stats", (ImageAnalyzer analyzer) =>
                Results.Ok(analyzer.GetStats()));

            _app.MapPost("/analyze", AnalyzeHandler);

            // Returns once the server is listening rather than blocking until shutdown.
            await _app.StartAsync();

            LogImageClassifierMessage?.Invoke($"Web server started on {BaseUrl}", LogType.Success);
            return true;
        }
        catch (Exception ex)
        {
            LogImageClassifierMessage?.Invoke($"Server startup failed: {ex}", LogType.Error);
            return false;
        }
    }

    /// <summary>
    /// Supports both multipart/form-data and raw binary body
    /// </summary>
    private static async Task<IResult> AnalyzeHandler(HttpContext ctx, ImageAnalyzer analyzer)
    {
        // The outer try turns failures into HTTP results; the inner try/finally wipes the image
        // bytes however analysis ends.
        try
        {
            byte[]? imageBytes = null;

            try
            {
                // Form content covers multipart/form-data; any other content type is read as raw
                // image bytes.
                if (ctx.Request.HasFormContentType)
                {
                    imageBytes = await ReadFromFormAsync(ctx);
                }
                else
                {
                    imageBytes = await ReadRawBodyAsync(ctx);
                }

                // Both readers return an empty array for a missing, empty or oversized form file
                // and for a zero Content-Length, so each of these gets a 400.
                if (imageBytes is null || imageBytes.Length == 0)
                {
                    return Results.BadRequest(new { error = "Empty image body." });
                }

                // Get filename from Header
                string fileName = ctx.Request.Headers["X-Filename"].ToString();
                // A fresh GUID is used unless the client sends a non-empty X-Request-Id, which is
                // echoed back so responses can be matched to requests.
                string uniqueIdentifier = Guid.NewGuid().ToString();
                if(!string.IsNullOrEmpty(ctx.Request.Headers["X-Request-Id"]))
                {
                    uniqueIdentifier = ctx.Request.Headers["X-Request-Id"].ToString();
                }

                LogIncomingAPIMessage?.Invoke($"[API] Received file - length: {imageBytes.Length}");
                LogIncomingAPIMessage?.Invoke($"[API] Received file unique identifier: {uniqueIdentifier}");

                LogIncomingAPIMessage?.Invoke($"[API] Start analysing image: {uniqueIdentifier}");

                // Object Detection
                var result = await analyzer.AnalyzeAsync(imageBytes);

                LogIncomingAPIMessage?.Invoke($"[API] End analysing image: {uniqueIdentifier}");

                result.ImageFileName = string.IsNullOrEmpty(fileName) ? "No filename was specified by the original request" : fileName;
                result.UniqueIdentifier = uniqueIdentifier;

                return Results.Ok(result);
            }
            finally
            {
                if (imageBytes is not null)
                {
                    // Zeroes the received image bytes after success or failure.
                    Array.Clear(imageBytes, 0, imageBytes.Length);
                }
            }
        }
        catch (OperationCanceledException)
        {
            // 499 reports a client-closed request, such as when ctx.RequestAborted cancels a read.
            return Results.StatusCode(499);
        }
        catch (Exception ex)
        {
            // Writes to the crash log and marks an error as logged, so Program keeps the log after
            // a normal close.
            Program.LogError("WebServer", ex);

            return Results.Problem($"Analysis failed: {ex.Message}\nType: {ex.GetType().Name}\nStackTrace: {ex.StackTrace}");
        }
    }

    /// <summary>
    /// Reads only the form file named "image" and ignores any other fields.
    /// </summary>
    private static async Task<byte[]> ReadFromFormAsync(HttpContext ctx)
    {
        var form = await ctx.Request.ReadFormAsync(ctx.RequestAborted);

        var file = form.Files.GetFile("image");
        if (file is null || file.Length is 0)
        {
            return [];
        }

        LogIncomingAPIMessage?.Invoke("API has received file : " + file.FileName);

        // An oversized form file returns an empty array, and so a 400, while an oversized raw body
        // throws instead.
        if(file.Length > MaxImageSizeBytes)
        {
            return [];
        }

        if (file.Length > int.MaxValue)
        {
            throw new InvalidOperationException("File exceeds supported size.");
        }

        int length = (int)file.Length;

        // The pool may hand back a larger array (asking for 1,000,000 bytes can give 1,048,576),
        // so only the first length bytes are filled and then copied into an exact-size array.
        byte[] rentedBuffer = ArrayPool<byte>.Shared.Rent(length);

        try
        {
            using var stream = file.OpenReadStream();
            // ReadExactlyAsync throws if the stream ends before length bytes arrive.
            await stream.ReadExactlyAsync(rentedBuffer.AsMemory(0, length), ctx.RequestAborted);

            byte[] exactBytes = new byte[length];
            Buffer.BlockCopy(
                rentedBuffer,
                0,
                exactBytes,
                0,
                length
            );

            return exactBytes;
        }
        finally
        {
            // Passing true clears the array before returning it, so image data is not left for the
            // next renter.
            ArrayPool<byte>.Shared.Return(rentedBuffer, true);
        }
    }

    private static async Task<byte[]> ReadRawBodyAsync(HttpContext ctx)
    {
        var contentLength = ctx.Request.ContentLength;

        // Without Content-Length, such as with a chunked body, the whole body is buffered, and
        // only Kestrel's body limit caps its size.
        if (contentLength is null)
        {
            using var ms = new MemoryStream();
            await ctx.Request.Body.CopyToAsync(ms, ctx.RequestAborted);
            return ms.ToArray();
        }

        if (contentLength <= 0)
        {
            return [];
        }

        // Throwing here reaches the handler's general catch, which returns a problem response and
        // writes the crash log.
        if (contentLength > MaxImageSizeBytes)
        {
            throw new InvalidOperationException("Request too large.");
        }

        if (contentLength > int.MaxValue)
        {
            throw new InvalidOperationException("Request exceeds supported size.");
        }

        int length = (int)contentLength.Value;
        byte[] rentedBuffer = ArrayPool<byte>.Shared.Rent(length);

        try
        {
            await ctx.Request.Body.ReadExactlyAsync(rentedBuffer.AsMemory(0, length), ctx.RequestAborted);

            byte[] exactBytes = new byte[length];
            Buffer.BlockCopy(
                rentedBuffer,
                0,
                exactBytes,
                0,
                length
            );

            return exactBytes;
        }
        finally
        {
            ArrayPool<byte>.Shared.Return(rentedBuffer, true);
        }
    }

    /// <summary>
    /// Errors during shutdown are logged instead of thrown.
    /// </summary>
    public async Task StopAsync()
    {
        if (_app is null)
        {
            return;
        }
        try
        {
            await _app.StopAsync();
            LogImageClassifierMessage?.Invoke("Web server stopped.", LogType.Success);
        }
        catch (Exception ex)
        {
            LogImageClassifierMessage?.Invoke($"Server shutdown error: {ex}", LogType.Error);
        }
    }

    public async ValueTask DisposeAsync()
    {
        if (_disposed || _app is null)
        {
            return;
        }

        // Set before the await, so a second call returns at once even while the first is still
        // disposing.
        _disposed = true;
        await _app.DisposeAsync();
    }
}
