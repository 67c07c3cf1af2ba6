#if NET48
using Helpers;
using ImageClassifierForm;
using ReaLTaiizor.Defender;

namespace ImageClassifier.Tests.Desktop;

public class StartupTests
{
    [Fact]
    public void MainForm_StartsAtTheSelectFolderStep()
    {
        Ui.WriteSettings(isInitialInstall: false, resultsFolder: TestMedia.NewFolder());

        Ui.Run(() =>
        {
            using var form = new Defender();
            form.Show();
            Application.DoEvents();

            Assert.Equal("Velretec Vision v1.3 - AI-Powered Content Scanner", form.Text);
            Assert.True(Ui.Get<Control>(form, "panelSelectFolder").Visible);
            Assert.False(Ui.Get<Control>(form, "pnlScanOptions").Visible);
            Assert.False(Ui.Get<Control>(form, "btnStartFullScan").Visible);
            Assert.False(Ui.Get<Control>(form, "lblStartFullScan").Visible);
            Assert.Empty(Application.OpenForms.OfType<Eula>());
        });
    }

    [Fact]
    public void CrashLog_RecordsTheErrorBesideTheExecutable()
    {
        var log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "crash_log.txt");
        File.Delete(log);

        typeof(About).Assembly.GetType("ImageClassifierForm.Program")!.GetMethod("LogError")!.Invoke(null, ["UI Thread Exception", new InvalidOperationException("boom")]);

        var text = File.ReadAllText(log);
        Assert.True(text.Contains("Error Type:  UI Thread Exception"));
        Assert.True(text.Contains("Message:     boom"));
    }

    [Fact]
    public void FirstRun_ShowsTheEula_ThenSavesTheSettingsAndCreatesTheFolders()
    {
        var appData = TestMedia.NewFolder();
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
        Ui.WriteSettings(isInitialInstall: true);
        var eulaShown = false;

        Ui.Run(() =>
        {
            using var agree = new System.Windows.Forms.Timer { Interval = 100 };
            agree.Tick += (_, _) =>
            {
                var eula = Application.OpenForms.OfType<Eula>().FirstOrDefault();
                if (eula == null || !eula.Visible)
                    return;
                eulaShown = true;
                Ui.Click(Ui.Get<Control>(eula, "btnAgree"));
            };
            agree.Start();

            using var form = new Defender();
        });

        var saved = SettingsHelper.PopulateApplicationSettings(string.Empty).applicationSettings;
        var baseFolder = Path.Combine(appData, "Velretec", "VelretecNSFWScanner");
        Assert.True(eulaShown);
        Assert.False(saved.AdvancedSettings[0].IsInitialInstall);
        Assert.Equal(Path.Combine(baseFolder, "results"), saved.FolderPaths[0].SaveFileFolderPath);
        Assert.True(Directory.Exists(Path.Combine(baseFolder, "logs")));
        Assert.True(Directory.Exists(Path.Combine(baseFolder, "results")));
    }
}
#endif
