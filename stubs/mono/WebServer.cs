// Stand-in for the REST API server (WebServerCode/WebServer.cs) in the net48 build: ASP.NET Core
// can't run under Mono. It offers the members the form calls; starting it reports that the REST
// API needs the .NET build.
using Models.Enum;

namespace ImageClassifierForm.WebServerCode
{
    public sealed class WebServer(int port) : IAsyncDisposable
    {
        public delegate void LogMessage(string message, LogType logType = LogType.Success);
        public event LogMessage? LogImageClassifierMessage;
        public static event LogMessage? LogIncomingAPIMessage;

        public delegate void LogGPUEnabled(bool isGPUEnabled);
        public event LogGPUEnabled? LogOnnxGPU;

        public string BaseUrl => $"http://localhost:{port}";

        public Task<bool> StartAsync()
        {
            LogImageClassifierMessage?.Invoke("The REST API needs the .NET build of the application; it can't run under Mono.", LogType.Error);
            return Task.FromResult(false);
        }

        public Task StopAsync() => Task.CompletedTask;

        public ValueTask DisposeAsync() => default;
    }
}

// The Defender files name this namespace, whose types only the .NET build has.
namespace Microsoft.AspNetCore
{
}
