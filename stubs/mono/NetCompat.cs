// Stand-in for the .NET 5+ members the code calls that Mono's mscorlib (the net48 build) lacks.
// Compiled only into the net48 build, as an internal copy in each project. Only called members.
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace System.Runtime.CompilerServices
{
    internal static class IsExternalInit { }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field | AttributeTargets.Property, Inherited = false)]
    internal sealed class RequiredMemberAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
    internal sealed class CompilerFeatureRequiredAttribute(string featureName) : Attribute
    {
        public string FeatureName { get; } = featureName;
    }
}

namespace System
{
    internal static class NetCompat
    {
        extension(ObjectDisposedException)
        {
            public static void ThrowIf(bool condition, object instance)
            {
                if (condition)
                    throw new ObjectDisposedException(instance?.GetType().FullName);
            }
        }

        extension(OperatingSystem)
        {
            public static bool IsWindows() => Environment.OSVersion.Platform == PlatformID.Win32NT;
        }

        extension(Convert)
        {
            public static string ToHexString(byte[] bytes) => BitConverter.ToString(bytes).Replace("-", string.Empty);
        }

        extension<T>(IEnumerable<T> source)
        {
            public T? MaxBy<TKey>(Func<T, TKey> keySelector)
            {
                var comparer = Comparer<TKey>.Default;
                T? best = default;
                TKey? bestKey = default;
                var first = true;
                foreach (var item in source)
                {
                    var key = keySelector(item);
                    if (first || comparer.Compare(key, bestKey!) > 0)
                    {
                        best = item;
                        bestKey = key;
                        first = false;
                    }
                }
                return best;
            }
        }

        extension(Parallel)
        {
            public static Task ForEachAsync<T>(IEnumerable<T> source, ParallelOptions options, Func<T, CancellationToken, ValueTask> body)
            {
                var items = source.GetEnumerator();
                return ForEachCoreAsync(_ => Task.FromResult(items.MoveNext() ? (true, items.Current) : (false, default(T)!)), options, body);
            }

            public static async Task ForEachAsync<T>(IAsyncEnumerable<T> source, ParallelOptions options, Func<T, CancellationToken, ValueTask> body)
            {
                var items = source.GetAsyncEnumerator(options.CancellationToken);
                try
                {
                    await ForEachCoreAsync(async _ => await items.MoveNextAsync() ? (true, items.Current) : (false, default(T)!), options, body);
                }
                finally
                {
                    await items.DisposeAsync();
                }
            }
        }

        /// <summary>
        /// Runs the body for each item with at most MaxDegreeOfParallelism at once; the first failure
        /// stops new items and is rethrown once the running ones end, and a cancelled token throws.
        /// </summary>
        private static async Task ForEachCoreAsync<T>(Func<CancellationToken, Task<(bool Has, T Item)>> next, ParallelOptions options, Func<T, CancellationToken, ValueTask> body)
        {
            using var stop = CancellationTokenSource.CreateLinkedTokenSource(options.CancellationToken);
            using var slots = new SemaphoreSlim(options.MaxDegreeOfParallelism > 0 ? options.MaxDegreeOfParallelism : Environment.ProcessorCount);
            var running = new List<Task>();
            try
            {
                while (true)
                {
                    await slots.WaitAsync(stop.Token);
                    var (has, item) = await next(stop.Token);
                    if (!has)
                        break;
                    running.Add(Task.Run(async () =>
                    {
                        try { await body(item, stop.Token); }
                        catch { stop.Cancel(); throw; }
                        finally { slots.Release(); }
                    }));
                }
            }
            catch (OperationCanceledException) when (stop.IsCancellationRequested)
            {
            }

            await Task.WhenAll(running);
            options.CancellationToken.ThrowIfCancellationRequested();
        }

        extension(CancellationTokenSource source)
        {
            public Task CancelAsync()
            {
                source.Cancel();
                return Task.CompletedTask;
            }
        }

        extension(Process process)
        {
            public async Task WaitForExitAsync(CancellationToken token = default)
            {
                var exited = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                process.EnableRaisingEvents = true;
                process.Exited += (_, _) => exited.TrySetResult(true);
                if (process.HasExited)
                    exited.TrySetResult(true);
                using (token.Register(() => exited.TrySetCanceled(token)))
                    await exited.Task;
            }

            public void Kill(bool entireProcessTree)
            {
                if (entireProcessTree && !OperatingSystem.IsWindows())
                    Process.Start("pkill", $"-KILL -P {process.Id}")?.WaitForExit();
                process.Kill();
            }
        }

        extension(HashAlgorithm algorithm)
        {
            public Task<byte[]> ComputeHashAsync(Stream stream, CancellationToken token = default) =>
                Task.Run(() => algorithm.ComputeHash(stream), token);
        }

        extension(HttpContent content)
        {
            public Task CopyToAsync(Stream stream, CancellationToken token) => content.CopyToAsync(stream);
        }

        extension<T>(ChannelReader<T> reader)
        {
            public async IAsyncEnumerable<T> ReadAllAsync([EnumeratorCancellation] CancellationToken token = default)
            {
                while (await reader.WaitToReadAsync(token))
                {
                    while (reader.TryRead(out var item))
                        yield return item;
                }
            }
        }
    }
}

#if WINFORMS
namespace System.Windows.Forms
{
    internal enum HighDpiMode
    {
        DpiUnaware,
        SystemAware,
        PerMonitor,
        PerMonitorV2,
        DpiUnawareGdiScaled
    }

    internal static class FormsCompat
    {
        extension(Application)
        {
            /// <summary>Mono's Windows Forms has no DPI modes; the request is refused.</summary>
            public static bool SetHighDpiMode(HighDpiMode highDpiMode) => false;
        }
    }
}
#endif
