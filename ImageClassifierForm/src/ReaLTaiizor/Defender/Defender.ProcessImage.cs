/*
 * Analyzes one image file within a batch by opening it for sequential asynchronous reading,
 * running the analyzer, and counting it against the shared _processedCount. That count drives
 * periodic status updates. If the top result's confidence is below 100, the file is passed to the
 * found-file handler. Errors other than cancellation are logged for that file and not rethrown.
 */
using ImageClassifierForm;
using ImageClassifierForm.Properties;
using Models.Enum;
using Models.Extension;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ONNXClassifier;
using ReaLTaiizor.Child.Gauge;
using ReaLTaiizor.Forms;
using ReaLTaiizor.Util;
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using System.Threading.Tasks.Sources;
using System.Windows.Forms;
#pragma warning disable CS0162

namespace ReaLTaiizor.Defender
{
    public partial class Defender : LostForm
    {
        private async Task ProcessSingleImageAsync(
             string file,
             dynamic imageAnalyzer,
             CancellationToken token,
             int total)
        {
            int processedNumber = 0;
            try
            {
                await using var fileStream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read,
                    bufferSize: 65536, FileOptions.SequentialScan | FileOptions.Asynchronous);

                dynamic result = await imageAnalyzer.AnalyzeAsync(fileStream, token);

                // Interlocked keeps the count exact when several files finish together. For
                // example, with a total of 12, the status updates at 5, 10 and 12.
                processedNumber = Interlocked.Increment(ref _processedCount);
                if (processedNumber % 5 == 0 || processedNumber == total)
                    UpdateProcessingCountStatus(processedNumber, total, false);

                // A result under 100 is handed on to the found-file handler.
                if (result.Results.Count > 0 && result.Results[0].Confidence < 100)
                {
                    await _videoAnalyzer_HandleFoundFileAsync(file, null, result);
                }
            }
            catch (OperationCanceledException) { throw; }
            catch (Exception ex)
            {
                // Cancellation was rethrown above, so this block logs only other failures, to both
                // the UI queue and the error log.
                QueueLogMessage($"[ERROR] {file} — {ex.Message}", LogType.Error, false);
                Program.LogError($"Error ProcessSingleImageAsync: {file}", ex);
            }

            // Forces a full collection every 15th file. It also runs after a failure, because
            // processedNumber is still 0 then.
            if (processedNumber % 15 == 0)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }
    }
}
