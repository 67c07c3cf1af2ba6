#if NET48
using System.Reflection;
using System.Runtime.ExceptionServices;
using Helpers;
using Models;
using Models.Configuration;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ImageClassifier.Tests.Desktop;

/// <summary>
/// Runs form tests on one shared STA thread, answers the message boxes they raise with Yes, and
/// reaches the forms' private members.
/// </summary>
internal static class Ui
{
    static Ui()
    {
        // Under the test host the base directory has no trailing slash, so the model the app names as
        // BaseDirectory + @"\Assets\640m.onnx" is one file name beside the output folder.
        var model = AppDomain.CurrentDomain.BaseDirectory + @"\Assets\640m.onnx";
        using var link = System.Diagnostics.Process.Start("ln", $"-sf \"{Path.Combine(AppContext.BaseDirectory, "Assets", "640m.onnx")}\" \"{model}\"");
        link.WaitForExit();

        var thread = new Thread(UiThread) { IsBackground = true };
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
    }

    /// <summary>The texts of the message boxes answered so far.</summary>
    public static readonly List<string> Messages = [];

    private static readonly System.Collections.Concurrent.BlockingCollection<Action> Work = [];

    /// <summary>
    /// Runs the body on the one UI thread all form tests share, as an app has one: Mono's Windows
    /// Forms marshals awaits back to the first thread that made a control.
    /// </summary>
    public static void Run(Action body)
    {
        Exception error = null;
        using var done = new ManualResetEventSlim();
        Work.Add(() =>
        {
            try { body(); }
            catch (Exception e) { error = e; }
            finally { done.Set(); }
        });
        done.Wait();
        Messages.Clear();
        if (error != null)
            ExceptionDispatchInfo.Capture(error).Throw();
    }

    private static void UiThread()
    {
        using var closer = new System.Windows.Forms.Timer { Interval = 50 };
        closer.Tick += (_, _) => AnswerMessageBoxes();
        closer.Start();
        foreach (var body in Work.GetConsumingEnumerable())
            body();
    }

    /// <summary>Pumps the message loop until the condition holds, failing after the timeout.</summary>
    public static void PumpUntil(Func<bool> condition, int seconds = 60)
    {
        var deadline = DateTime.UtcNow.AddSeconds(seconds);
        while (!condition())
        {
            Assert.True(DateTime.UtcNow < deadline, "timed out waiting for the form");
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    public static T Get<T>(object owner, string name) =>
        (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)!.GetValue(owner);

    public static object Call(object owner, string name, params object[] args) =>
        owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic, null, args.Select(a => a.GetType()).ToArray(), null)!.Invoke(owner, args);

    public static void Click(Control control) =>
        typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(control, [EventArgs.Empty]);

    /// <summary>Writes the settings file beside the test assembly, where the app reads it.</summary>
    public static SettingsRoot WriteSettings(bool isInitialInstall, string selectedFolder = "", string resultsFolder = "", int minimumFileSizeKb = 0)
    {
        var settings = new SettingsRoot
        {
            AdvancedSettings = [new AdvancedSettings
            {
                IsInitialInstall = isInitialInstall, MinimumFileSize = minimumFileSizeKb, CopyFoundFilesToSaveFilePathFolder = true,
                APIPortNumber = 5080, MinimumSessions = 1, MaximumSessions = 2, StopOnFirstDetection = true,
                ValidFileExtensions = ".jpg|.jpeg|.png|.webp|.bmp", ValidVideoFileExtensions = ".mp4|.mkv"
            }],
            FolderPaths = [new FolderPathSettings { SelectedFolderPath = selectedFolder, SaveFileFolderPath = resultsFolder, LogFilePath = resultsFolder }],
            FilePaths = [new FilePathSettings()],
            ClassificationLabels = TestMedia.Labels(),
        };
        Assert.True(SettingsHelper.SaveApplicationSettings(string.Empty, settings).status);
        return settings;
    }

    private static void AnswerMessageBoxes()
    {
        foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
        {
            var text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(form) as string;
            Messages.Add(text ?? form.Text);
            // Yes answers a question and closes a notice alike.
            form.DialogResult = DialogResult.Yes;
        }
    }
}
#endif
