/*
 * Main window of a folder-scanning tool. The constructor loads settings, lays out the controls,
 * wires timers and points the video library at its binaries, in that order. Licence reading picks
 * which model type the scan uses. Log text from any thread goes into a concurrent queue, and a UI
 * timer drains it into the rich text box in colour-coded batches. File discovery walks a folder
 * tree with an explicit stack, filters by extension and minimum size, skips the results folder,
 * and posts found counts back to the UI thread.
 */
using FFMpegCore;
using ImageClassifierForm;
using ImageClassifierForm.WebServerCode;
using Microsoft.AspNetCore;
using Models;
using Models.Configuration;
using Models.Enum;
using Newtonsoft.Json;
using ONNXClassifier;
using ReaLTaiizor.Controls;
using ReaLTaiizor.Forms;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Mail;
using System.Text.Json;

namespace ReaLTaiizor.Defender
{
    public partial class Defender : LostForm
    {
        #region Declarations

        //---------------- Fields ----------------
        private readonly object _licenceLock = new();
        /// <summary>
        /// Guarded by _licenceLock. It is set before any validation work starts, so a second call
        /// returns at once even if the first call failed or returned early.
        /// </summary>
        private bool _hasValidatedLicenceThisRun;
        /// <summary>
        /// Starts at ConfigureConfidenceKeywords. While it holds that value, SetupGui hides the
        /// scan panels and LoadSettings hides the selected-folder labels.
        /// </summary>
        private Enums.CurrentStep currentStep = Enums.CurrentStep.ConfigureConfidenceKeywords;
        private const string APP_NAME = "VelretecNSFWScanner";
        /// <summary>
        /// Application.ExecutablePath names the executable file, so Parent is the folder that holds
        /// it; the trailing backslash is part of the value passed to
        /// VideoAnalyzer.ConfigureFfmpegBinaries.
        /// </summary>
        private string ffmpegFolder = new DirectoryInfo(Application.ExecutablePath).Parent.FullName + @"\lib\ffmpeg\";
        /// <summary>
        /// Held in bytes: LoadSettings multiplies the stored setting by 1024, so a setting of 50
        /// becomes 51200.
        /// </summary>
        private int _minimumFileSize;
        private string _selectedFolderPath = string.Empty;
        private bool _verboseLoggingEnabled;
        private bool _shouldCopyToFolder;
        private bool _shouldScanVideoFiles;
        private string _saveFileCopyPath = string.Empty;
        private string _logFolder = string.Empty;
        private ModelType _modelType;
        /// <summary>
        /// volatile, so a read on any thread sees the latest write without taking a lock.
        /// </summary>
        private volatile int _fileToProcessTotalCount;
        private int _processedCount;
        private bool _isCurrentlyProcessingFiles;
        private bool _hasScanButtonTextChangedFromScanningToProcessing;
        private bool _serverRunning;
        private bool _apiTimerSwitched;
        private bool _isShuttingDown;

        //---------------- Server & Token ----------------
        private WebServer _server;
        private CancellationTokenSource? _cts;
        private Task? _scanTask;

        //---------------- Analyzer ----------------
        private ImageAnalyzer? _imageAnalyzer = null;
        private StreamingVideoAnalyzer _videoAnalyzer;

        //---------------- Concurrency ----------------
        private readonly SemaphoreSlim _scanCleanupLock = new(1, 1);

        //---------------- Settings ----------------
        private SettingsRoot _settings = new();

        //---------------- Logging & GUI ----------------
        private readonly System.Windows.Forms.Timer _logFlushTimer = new();
        /// <summary>
        /// Ticks every 3000 ms and calls swtchIncludeSubFolders_CheckedChanged with the timer as
        /// sender and null args; SetupEventHandlers configures it but does not start it.
        /// </summary>
        private readonly System.Windows.Forms.Timer _searchButtonEnabledTimer = new();
        /// <summary>
        /// Hand-off between QueueLogMessage, which may run on any thread, and FlushPendingLogs,
        /// which runs on the UI thread. Each entry is the timestamped text plus the type that picks
        /// its colour.
        /// </summary>
        private readonly ConcurrentQueue<(string msg, LogType type)> _pendingLogs = new();
        private StreamWriter? _resultsWriter;
        private readonly System.Windows.Forms.ToolTip _toolTip = new System.Windows.Forms.ToolTip();
        /// <summary>
        /// Set to true by QueueLogMessage when a Video log is queued with isVideoFrame set.
        /// </summary>
        private bool _imageMatchingThresholdFound = false;
        private bool isLimitationMessageDisplayed;

        //---------------- Misc ----------------
        private List<string> _ignoreMessages = new List<string>{ "Object name: 'ONNXClassifier.ImageAnalyzer'", "Object name: 'ImageAnalyzer'" };
        /// <summary>
        /// Per-user roaming AppData folder. The first-install path creates its logs and results
        /// subfolders, and SetupGui checks results for subdirectories.
        /// </summary>
        string baseSaveDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Velretec", APP_NAME);

        //---------------- Designer Controls ----------------
        private System.ComponentModel.IContainer components;
        private ReaLTaiizor.Controls.LostPanel lostPanel1;
        private ReaLTaiizor.Controls.LostPanel lostPanel2;
        private ReaLTaiizor.Controls.LabelEdit labelEdit1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private ReaLTaiizor.Controls.HopeSwitch switchVerboseLogs;
        private ReaLTaiizor.Controls.HopeSwitch swtchIncludeSubFolders;
        private ReaLTaiizor.Controls.LabelEdit labelEdit6;
        private System.Windows.Forms.PictureBox pictureBox6;
        private System.Windows.Forms.PictureBox pictureBox5;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.PictureBox pictureBox2;
        private ReaLTaiizor.Controls.Panel panel1;
        private System.Windows.Forms.RichTextBox txtTextBoxLogger;
        private ReaLTaiizor.Controls.CyberButton btnStartFullScan;
        private System.Windows.Forms.Label label1;
        private ReaLTaiizor.Controls.CyberButton btnAbout;
        private ReaLTaiizor.Controls.CyberButton btnMenuSettings;
        private ReaLTaiizor.Controls.CyberButton btnImageGallery;
        private ReaLTaiizor.Controls.LabelEdit labelEdit8;
        private ReaLTaiizor.Controls.LabelEdit labelEdit9;
        private ReaLTaiizor.Controls.LostBorderPanel panelSelectFolder;
        private ReaLTaiizor.Controls.HopePictureBox hopePictureBox1;
        private ReaLTaiizor.Controls.LabelEdit labelEdit10;
        private ReaLTaiizor.Controls.LabelEdit labelEdit11;
        private ReaLTaiizor.Controls.CyberButton btnChooseFolder;
        private ReaLTaiizor.Controls.LostBorderPanel lostBorderPanel1;
        private ReaLTaiizor.Controls.CyberButton btnSelectFolder;
        private ReaLTaiizor.Controls.LabelEdit labelEdit2;
        private ReaLTaiizor.Controls.LabelEdit labelEdit3;
        private ReaLTaiizor.Controls.HopePictureBox hopePictureBox2;
        private ReaLTaiizor.Controls.LostBorderPanel pnlScanOptions;
        private ReaLTaiizor.Controls.LabelEdit labelEdit4;
        private ReaLTaiizor.Controls.LabelEdit labelEdit5;
        private ReaLTaiizor.Controls.LostBorderPanel pnlIncludeSubfolders;
        private ReaLTaiizor.Controls.LabelEdit labelEdit7;
        private ReaLTaiizor.Controls.LabelEdit lblStartFullScan;
        private ReaLTaiizor.Controls.LabelEdit lblBeginScanningSelectedFolder;
        private System.Windows.Forms.ProgressBar progressBar;
        private ReaLTaiizor.Controls.LostBorderPanel pnlLoggingPanelBottom;
        private ReaLTaiizor.Controls.LostBorderPanel pnlLoggingOptions;
        private System.Windows.Forms.PictureBox pictureBox7;
        private ReaLTaiizor.Controls.LabelEdit lblInfoMessage;
        private ReaLTaiizor.Controls.LostBorderPanel pnlAPIActivation;
        private System.Windows.Forms.PictureBox pictureBox8;
        private ReaLTaiizor.Controls.LabelEdit lblActivateAPI;
        private ReaLTaiizor.Controls.HopeSwitch swtchAPIActivationToggle;
        private ReaLTaiizor.Controls.LabelEdit lblCurrentAPIStatus;
        private System.Windows.Forms.PictureBox imgAPIRunning;
        private ReaLTaiizor.Controls.LabelEdit lblSelectedFolderHeader;
        private ReaLTaiizor.Controls.LabelEdit lblSelectedFolder;
        private ReaLTaiizor.Controls.CyberCheckBox chkIsGPUEnabled;
        private ReaLTaiizor.Controls.LabelEdit labelEdit13;
        private ReaLTaiizor.Controls.HopeSwitch swtchAutoOpenGallery;
        private ReaLTaiizor.Controls.CyberButton btnResultsFolder;
        private ReaLTaiizor.Controls.LabelEdit labelEdit12;
        private System.Windows.Forms.PictureBox pictureBox4;
        private ReaLTaiizor.Controls.LabelEdit labelEdit14;
        private ReaLTaiizor.Controls.LabelEdit labelEdit15;
        private ReaLTaiizor.Controls.HopeSwitch swtchIncludeVideoFiles;
        private ReaLTaiizor.Controls.LabelEdit labelEdit16;
        #endregion Declarations

        #region Startup

        /*
         * Initializes a new instance of the <see cref="Defender"/> class.
         * Sets up the main application form, initializes components, loads configuration,
         * prepares the GUI layout, configures the video tooling, checks dependencies,
         * and sets up event handlers.
         */
        public Defender()
        {
            // InitializeComponent must come first because every later call touches controls.
            // LoadSettings runs synchronously up to its first real await, which only happens at
            // StartAPI. The EULA dialog and the field assignments therefore finish before SetupGui
            // reads _selectedFolderPath.
            try
            {
                // Initialize UI components defined in the designer file (e.g., buttons, panels)
                InitializeComponent();

                // Start loading the application settings (the returned task is not awaited)
                LoadSettings(true);

                // Prepare UI layout and visibility of controls
                SetupGui();

                // Link all the events handler to their repective functions
                SetupEventHandlers();

                // Configure FFMpeg library locations
                VideoAnalyzer.ConfigureFfmpegBinaries(ffmpegFolder);

                // Ensure Visual C++ Redistributable is installed, otherwise exit
                if (!Helpers.InstallationHelper.IsVcRedistInstalled().Item1)
                {
                    // Reached when the first item of the tuple from IsVcRedistInstalled is false.
                    MessageBox.Show("The required Visual C++ Redistributable is not installed. Please install it from the official Microsoft website and restart the application.", "Dependency Missing",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Exit asks the message loop to close, and Dispose then releases the form. The
                    // constructor still returns normally afterwards.
                    Application.Exit();
                    Dispose();
                }

            }
            catch (Exception ex)
            {
                // Exceptions thrown inside the async LoadSettings are stored on its returned task
                // rather than raised here. This catch therefore sees failures from the other setup
                // calls.
                MessageBox.Show($"An error occurred during application initialization:\n\n{ex.Message}", "Initialization Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                Program.LogError("Initialization Error", ex);
                Application.Exit();
                Dispose();
            }

        }

        /// <summary>
        /// Validates the user's licence by reading the local licence file
        /// and sets the model type for the licensed edition.
        /// </summary>
        private async Task ValidateLicence()
        {
            // Prevents multiple simultaneous licence check calls during app startup
            lock (_licenceLock)
            {
                // The check and the set happen together inside the lock, so two overlapping
                // callers cannot both pass. Validation runs at most once per form instance.
                if (_hasValidatedLicenceThisRun)
                    return;

                _hasValidatedLicenceThisRun = true;
            }

            // Only AdvancedSettings[0].Environment is used from this read, to choose the licence
            // client's third argument.
            var (settings, success, errorMessage) = Helpers.SettingsHelper.PopulateApplicationSettings(string.Empty);
            if (!success)
            {
                MessageBox.Show("An error has occurred retrieving the system settings", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }


            // The third argument is true only when Environment equals "U" exactly; the comparison
            // is case-sensitive.
            VelretecLicenceClient velretecLicenceClient = new VelretecLicenceClient("Vision", "1.2", settings.AdvancedSettings[0].Environment == "U" ? true : false);
            // ReadLocalLicence may yield null, which the next condition handles together with a
            // null licenceResult.
            SavedLicenceFull localLicence = velretecLicenceClient.ReadLocalLicence();
            // Editions are compared lowercased, so "Retail" and "RETAIL" both match. A missing,
            // null or free licence leaves _modelType at whatever value it already holds.
            if (localLicence != null && localLicence.licenceResult != null && localLicence.licenceResult.Edition.ToLower() != "free")
            {
                if (localLicence.licenceResult.Edition.ToLower() == "retail")
                {
                    // The retail model is assigned before the online check, so it stays in effect
                    // on runs where the check is skipped.
                    this._modelType = ModelType.RetailRegNet101;
                    var random = new Random((int)DateTime.Now.Ticks);
                    // Next(0, 100) returns 0 to 99, and chance < 50 covers 50 of those values.
                    // About half of the runs validate online: a roll of 49 validates, a roll of 50
                    // skips.
                    int chance = random.Next(0, 100);
                    if (chance < 50)
                    {
                        try
                        {
                            // Awaited, so the lines after it run only once the validation call has
                            // completed.
                            bool licenceValid = await velretecLicenceClient.ValidateAsync();
                            if (!licenceValid)
                            {
                                MessageBox.Show("Unable to validate software licence\nPlease check your internet connection", "Invalid licence", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                // A failed online check downgrades the session to the Free model.
                                this._modelType = ModelType.Free;
                                return;
                            }
                        }
                        catch (Exception)
                        {
                            // An exception during the online check returns without a message and
                            // leaves _modelType as RetailRegNet101.
                            return;
                        }
                    }
                }
                else if (localLicence.licenceResult.Edition.ToLower() == "enterprise")
                    this._modelType = ModelType.Enterprise;
            }


        }

        /// <summary>
        /// Loads application settings from the settings service, applies folder path and advanced setting configurations,
        /// and updates the GUI and variables accordingly.
        /// </summary>
        private async Task LoadSettings(bool isFromBootstrap)
        {
            // Load application settings
            var (settings, success, errorMessage) = Helpers.SettingsHelper.PopulateApplicationSettings(string.Empty);
            // This first read's result only gates the method; the settings it returns are not
            // kept.
            if (!success)
            {
                MessageBox.Show("An error has occurred retrieving the system settings", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            try
            {
                // This second read is the one stored into _settings and used for the rest of the
                // method.
                var (settingsRoot, loadSuccess, loadError) = Helpers.SettingsHelper.PopulateApplicationSettings(string.Empty);
                if (!loadSuccess)
                {
                    MessageBox.Show("An error has occurred retrieving the system settings", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                _settings = settingsRoot;

                // First-run path: show the EULA, create the default folders, choose a default scan
                // folder and persist all of it.
                if (_settings.AdvancedSettings[0].IsInitialInstall)
                {

                    // Each specific catch below shows a message, logs, and returns. When that
                    // happens the fields stay unassigned and the API toggle handler is never
                    // attached.
                    try
                    {
                        // Create EULA form
                        var eula = new Eula();

                        // Subscribe to EulaAccepted event
                        eula.EulaAccepted += Eula_EulaAccepted;

                        // Display EULA
                        eula.ShowDialog();
                        // The logs and results subfolders both live under baseSaveDirectory.
                        string logPath = Path.Combine(baseSaveDirectory, "logs");
                        string resultsPath = Path.Combine(baseSaveDirectory, "results");
                        // CreateDirectory also creates missing parent folders and does nothing
                        // when the folder already exists.
                        Directory.CreateDirectory(logPath);
                        Directory.CreateDirectory(resultsPath);
                        // These messages wait in the queue until the flush timer starts ticking,
                        // which happens in SetupEventHandlers after the constructor's call to
                        // LoadSettings returns.
                        QueueLogMessage($"Default logs folder set to: {logPath}", LogType.Information);
                        QueueLogMessage($"Default results folder set to: {resultsPath}", LogType.Information);

                        // Index 0 of FolderPaths and AdvancedSettings is used throughout; the code
                        // assumes both lists hold at least one entry.
                        _settings.FolderPaths[0].LogFilePath = logPath;
                        _settings.FolderPaths[0].SaveFileFolderPath = resultsPath;
                        // Clearing IsInitialInstall keeps the next start out of this branch, but
                        // only if SaveApplicationSettings below is reached.
                        _settings.AdvancedSettings[0].IsInitialInstall = false;

                        try
                        {
                            // Fallback chain for the default scan folder: Pictures first, then the
                            // user profile, then the root of drive C. Each fallback is tried only
                            // when the previous attempt threw.
                            _settings.FolderPaths[0].SelectedFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                        }
                        catch (Exception)
                        {
                            try
                            {
                                _settings.FolderPaths[0].SelectedFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                            }
                            catch
                            {
                                _settings.FolderPaths[0].SelectedFolderPath = @"c:\";
                            }
                        }

                        // Persists the new folders and the cleared first-install flag.
                        Helpers.SettingsHelper.SaveApplicationSettings(string.Empty, _settings);
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        MessageBox.Show($"Access denied whilst creating application directories:\n\n{ex.Message}",
                            "Access Denied", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Program.LogError("Access denied whilst creating application directories", ex);
                        return;
                    }
                    catch (PathTooLongException ex)
                    {
                        // PathTooLongException derives from IOException, so this catch has to sit
                        // above the IOException catch for both to compile and apply.
                        MessageBox.Show($"The application directory path is too long:\n\n{ex.Message}",
                            "Path Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Program.LogError("The application directory path is too long", ex);
                        return;
                    }
                    catch (IOException ex)
                    {
                        MessageBox.Show($"An I/O error occurred whilst creating application directories:\n\n{ex.Message}",
                            "I/O Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Program.LogError("I/O error occurred whilst creating application directories", ex);
                        return;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show($"An unexpected error occurred:\n\n{ex.Message}",
                            "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Program.LogError("Unexpected error occurred whilst creating application directories", ex);
                        return;
                    }
                }

                // Every later read uses these first entries.
                var advancedSettings = _settings.AdvancedSettings[0];
                var folderPathSettings = _settings.FolderPaths[0];

                // The constructor passes true. A reload with false refreshes only the copy flag,
                // save path, log folder and minimum size, and leaves the selected folder and
                // verbose flag as they are.
                if (isFromBootstrap)
                {
                    // For example, a stored MinimumFileSize of 50 gives 51200 bytes.
                    _minimumFileSize = 1024 * advancedSettings.MinimumFileSize;
                    _selectedFolderPath = folderPathSettings.SelectedFolderPath;
                    _verboseLoggingEnabled = advancedSettings.VerboseLoggingEnabled;
                    _shouldCopyToFolder = advancedSettings.CopyFoundFilesToSaveFilePathFolder;
                    _saveFileCopyPath = folderPathSettings.SaveFileFolderPath;
                    _logFolder = folderPathSettings.LogFilePath;

                    // With StartAPIOnStartup set, the toggle shows as checked and StartAPI is
                    // awaited here. That await is the first point where this method can hand
                    // control back to the constructor.
                    if (advancedSettings.StartAPIOnStartup)
                    {
                        // Update the GUI and settings to reflect that the API should be activated
                        swtchAPIActivationToggle.Checked = true;
                        // Checked is set before the CheckedChanged handler is attached below, so
                        // this programmatic change does not fire
                        // swtchAPIActivationToggle_CheckedChanged.
                        swtchAPIActivationToggle.Enabled = true;
                        imgAPIRunning.Visible = true;
                        await StartAPI();
                    }
                    else
                    {
                        // Hide the API running image
                        imgAPIRunning.Visible = false;
                    }
                }
                else
                {
                    // The reload path for existing settings; it does not touch _selectedFolderPath
                    // or _verboseLoggingEnabled.
                    _shouldCopyToFolder = advancedSettings.CopyFoundFilesToSaveFilePathFolder;
                    _saveFileCopyPath = folderPathSettings.SaveFileFolderPath;
                    _logFolder = folderPathSettings.LogFilePath;
                    _minimumFileSize = 1024 * advancedSettings.MinimumFileSize;
                }

                // Only the bootstrap path loads _verboseLoggingEnabled from settings; on a reload
                // the switch shows the in-memory value.
                switchVerboseLogs.Checked = _verboseLoggingEnabled;

                // Attach the API server toggle event handler
                swtchAPIActivationToggle.CheckedChanged += swtchAPIActivationToggle_CheckedChanged;

                // Update selected folder UI if applicable
                if (!string.IsNullOrEmpty(_selectedFolderPath) && currentStep != Enums.CurrentStep.ConfigureConfidenceKeywords)
                {
                    // Runs only when a folder is set and the step has moved past
                    // ConfigureConfidenceKeywords. Because currentStep starts at that value,
                    // construction always takes the else branch. lblSelectedFolder is given text
                    // here, but its Visible property is not set.
                    lblSelectedFolder.Text = _selectedFolderPath;
                    lblSelectedFolderHeader.Visible = true;
                    lblStartFullScan.Visible = true;
                }
                else
                {
                    // Hide folder selection UI otherwise
                    lblSelectedFolder.Visible = false;
                    // Hides the header and the scan label that sits on top of btnStartFullScan.
                    lblSelectedFolderHeader.Visible = false;
                    lblStartFullScan.Visible = false;
                }
            }
            catch (Exception ex)
            {
                // Also catches failures from StartAPI, since that call is awaited inside this try.
                MessageBox.Show($"An error occurred loading the application settings:\n\n{ex.Message}",
                    "Settings Load Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Program.LogError("Settings Load Error", ex);
            }

        }

        // Handle the EULA acceptance event if needed
        void Eula_EulaAccepted(bool userAccepted)
        {
        }

        /// <summary>
        /// Sets up the initial GUI state, control properties, visibility,
        /// form styling and tooltips.
        /// </summary>
        private void SetupGui()
        {
            // Any failure is logged, and the controls configured before the failing step keep
            // their new state.
            try
            {
                progressBar.Visible = false;
                lblInfoMessage.Text = string.Empty;
                // Disabled so the user cannot toggle it; it only displays GPU state.
                chkIsGPUEnabled.Enabled = false;
                Text = $"Velretec Vision v1.3 - AI-Powered Content Scanner";

                // Initially hide certain panels on start and initial choosing of folder
                if (currentStep == Enums.CurrentStep.ConfigureConfidenceKeywords)
                {
                    // The scan options and start button stay hidden during the first step.
                    pnlIncludeSubfolders.Visible = false;
                    pnlScanOptions.Visible = false;
                    btnStartFullScan.Visible = false;
                    lblStartFullScan.Visible = false;
                }

                // Set colors for various panels and labels GUI
                Color panelColor = Color.FromArgb(19, 28, 49);
                // Applies the same white text and dark background to all six panels.
                foreach (var panel in new[] { panelSelectFolder, pnlScanOptions,
                    pnlIncludeSubfolders, pnlLoggingPanelBottom,
                    pnlLoggingOptions, pnlAPIActivation })
                {
                    panel.ForeColor = Color.White;
                    panel.BackColor = panelColor;
                }

                // Each panel is rounded with the value 8 passed to MakeRoundedPanel.
                Helpers.FormsDesignHelper.MakeRoundedPanel(panelSelectFolder, 8);
                Helpers.FormsDesignHelper.MakeRoundedPanel(pnlScanOptions, 8);
                Helpers.FormsDesignHelper.MakeRoundedPanel(pnlLoggingPanelBottom, 8);
                Helpers.FormsDesignHelper.MakeRoundedPanel(pnlLoggingOptions, 8);
                Helpers.FormsDesignHelper.MakeRoundedPanel(pnlAPIActivation, 8);

                //Adjust the location of the lblStartFullScan labels so that they sit on the btnStartFullScan button
                lblStartFullScan.Parent = btnStartFullScan;
                // Once Parent is the button, these coordinates are relative to the button's
                // top-left corner and no longer to the form.
                lblStartFullScan.Location = new Point(110, 10);
                lblBeginScanningSelectedFolder.Parent = btnStartFullScan;
                lblBeginScanningSelectedFolder.Location = new Point(100, 40);

                foreach (var button in new[] { btnChooseFolder, btnImageGallery, btnAbout, btnMenuSettings, btnStartFullScan, btnSelectFolder, btnResultsFolder })
                {
                    button.Cursor = Cursors.Hand;
                }

                // Evaluated once here: the subfolder switch is hidden when no folder is selected
                // or the model type is Free at this moment.
                if (string.IsNullOrWhiteSpace(_selectedFolderPath) || _modelType == ModelType.Free)
                {
                    swtchIncludeSubFolders.Visible = false;
                }

                // Delays are in milliseconds: shown after 400, hidden after 5000, re-shown 100
                // after moving between controls, even when the form is inactive.
                _toolTip.AutoPopDelay = 5000;
                _toolTip.InitialDelay = 400;
                _toolTip.ReshowDelay = 100;
                _toolTip.ShowAlways = true;

                _toolTip.SetToolTip(btnMenuSettings, "Configure application settings");
                _toolTip.SetToolTip(btnImageGallery, "Open the image gallery");
                _toolTip.SetToolTip(btnSelectFolder, "Select a target folder to scan");
                _toolTip.SetToolTip(btnResultsFolder, "Open results folder");
                _toolTip.SetToolTip(swtchIncludeSubFolders, "Include all subfolders in the scan\nRetail and Enterprise versions only");         
                _toolTip.SetToolTip(btnStartFullScan, "Initiate a full scan of the selected folder");
                _toolTip.SetToolTip(swtchAPIActivationToggle, "Enable or disable API integration\nEnterprise versions only");
                _toolTip.SetToolTip(switchVerboseLogs, "Enable verbose logging for \ndetailed output");
                _toolTip.SetToolTip(swtchAutoOpenGallery, "Open the image gallery \nupon scan completion");
                _toolTip.SetToolTip(chkIsGPUEnabled, "Indicates whether GPU \nacceleration is active");
                _toolTip.SetToolTip(swtchIncludeVideoFiles, "Include video files in scan");

                // Only subdirectories count, so loose files in results still hide the buttons. If
                // results does not exist, GetDirectories throws, the catch below logs it, and both
                // buttons keep their designer visibility.
                if (Directory.GetDirectories(baseSaveDirectory + "\\results").Count() < 1)
                {
                    btnImageGallery.Visible = false;
                    btnResultsFolder.Visible = false;
                }
                else
                {
                    btnImageGallery.Visible = true;
                    btnResultsFolder.Visible = true;
                }
            }
            catch (Exception ex)
            {
                // Logged only; the form continues with whatever layout was applied before the
                // failure.
                Program.LogError("Error occurred setting up the Gui", ex);
            }
        }

        /// <summary>
        /// Registers all UI event handlers and initializes timers used for
        /// queueing log messages and managing periodic log flushing/UI updates.
        /// </summary>
        private void SetupEventHandlers()
        {
            // 125 ms per tick and at most 125 entries per flush caps output at about 1000 log
            // lines per second (8 ticks × 125).
            _logFlushTimer.Interval = 125;
            // A Windows Forms timer raises Tick on the UI thread, so FlushPendingLogs can touch
            // the text box without marshalling.
            _logFlushTimer.Tick += (_, _) => FlushPendingLogs();
            _logFlushTimer.Start();
            // Set up but not started here; a 3000 ms tick re-runs the subfolder switch handler.
            _searchButtonEnabledTimer.Interval = 3000;
            _searchButtonEnabledTimer.Tick += (_, _) => swtchIncludeSubFolders_CheckedChanged(_searchButtonEnabledTimer, null);
        }
        #endregion Startup

        #region Methods
        /// <summary>
        /// Queues a log message to be written asynchronously.
        /// Logs are conditionally filtered based on whether verbose logging is enabled.
        /// </summary>
        /// <param name="message">The message content to log.</param>
        /// <param name="logType"><see cref="LogType"/> Positive = standard log message, Critical = verbose log message, Negative = Critical log message</param>
        private void QueueLogMessage(string message, Models.Enum.LogType logType = Models.Enum.LogType.Positive, bool isVideoFrame = false)
        {
            // Negative messages are matched case-insensitively against _ignoreMessages. A message
            // containing "object name: 'imageanalyzer'" is dropped completely: it is neither
            // written to the error log nor queued.
            if (logType == LogType.Negative)
            {
                foreach (var msg in _ignoreMessages)
                {
                    if (message.ToLower().Contains(msg.ToLower()))
                    {
                        return;
                    }
                }

                // Any other Negative message goes to the error log and is still queued for display
                // below.
                Program.LogError("Critical log message", new Exception(message));
            }

            // Do not queue critical logs unless verbose logging is enabled
            if (logType == LogType.Critical && !_verboseLoggingEnabled)
                return;

            // Video entries flagged as frames record that a match was found; the message is queued
            // as usual.
            if (logType == LogType.Video && isVideoFrame)
                _imageMatchingThresholdFound = true;

            // Store the log message along with its timestamp
            _pendingLogs.Enqueue((
                $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} - {message}",
                logType));
        }

        /// <summary>
        /// Flushes a batch of pending log messages to the UI textbox.
        /// Applies color formatting based on log type and prevents UI flooding.
        /// </summary>
        private void FlushPendingLogs()
        {
            // Returns early so an idle tick neither suspends layout nor scrolls.
            if (_pendingLogs.IsEmpty)
                return;

            // Suspend UI painting while appending logs to reduce flickering and improve performance
            txtTextBoxLogger.SuspendLayout();

            // When the box holds more than 1000 lines it is cleared before appending, so it then
            // shows only this batch of up to 125 entries. Critical and other unlisted types fall
            // to the default white.
            try
            {
                // Limit the number of log entries processed per flush cycle to avoid UI stalls
                int processed = 0;

                // Manage log buffer to avoid memory bloat and visual noise
                if (txtTextBoxLogger.Lines.Count() > 1000)
                    txtTextBoxLogger.Clear();

                // Process the pending logs until the maximum flush count is reached
                while (processed < 125 && _pendingLogs.TryDequeue(out var entry))
                {
                    // Set the color based on log type for clear visual feedback
                    txtTextBoxLogger.SelectionColor = entry.type switch
                    {
                        LogType.Negative => Color.FromArgb(217, 67, 75),
                        LogType.Information => Color.FromArgb(95, 122, 227),
                        LogType.Positive => Color.White,
                        LogType.Video => Color.FromArgb(87, 227, 201),
                        _ => Color.White
                    };

                    // Append the log message to the textbox
                    txtTextBoxLogger.AppendText(entry.msg + Environment.NewLine);

                    // Increment the processed count
                    processed++;
                }

                // Ensure the textbox scrolls to the bottom to show the most recent logs
                txtTextBoxLogger.SelectionStart = txtTextBoxLogger.Text.Length;
                // After the caret is placed at the end of the text, this scrolls the newest entry
                // into view.
                txtTextBoxLogger.ScrollToCaret();
            }
            finally
            {
                // Resume UI updates after finishing the batch insertion
                txtTextBoxLogger.ResumeLayout();
            }
        }

        /// <summary>
        /// Updates the UI label to show how many files have been found so far.
        /// </summary>
        /// <param name="fileCount">The current count of found files.</param>
        private void UpdateFileCountStatus(int fileCount)
        {
            // Called from the file search, which may run off the UI thread. BeginInvoke posts the
            // call without waiting, and the re-entered call runs on the UI thread, where
            // InvokeRequired is false.
            if (InvokeRequired)
            {
                BeginInvoke(() => UpdateFileCountStatus(fileCount));
                return;
            }

            // N0 adds culture-specific group separators with no decimals, e.g. 12500 shows as
            // "12,500" in an English culture.
            lblInfoMessage.Text = $"Found {fileCount:N0} files to process...";
        }

        /// <summary>
        /// Updates the UI with current count of processed files.
        /// </summary>
        /// <param name="current">Current number of processed files.</param>
        /// <param name="total">Total number of files found at the initial process files startup point.</param>
        /// <param name="finished">Is the process finished.</param>
        private void UpdateProcessingCountStatus(int current, int total, bool finished)
        {
            // Same marshalling as UpdateFileCountStatus; the values are captured in the lambda and
            // re-applied on the UI thread.
            if (InvokeRequired)
            {
                BeginInvoke(() => UpdateProcessingCountStatus(current, total, finished));
                return;
            }

            // When finished, only total appears, e.g. "Finished processing 300 files...";
            // otherwise "Processing file 12 out of 300 files...".
            lblInfoMessage.Text = finished ? $"Finished processing {total:N0} files..." :
                $"Processing file {current:N0} out of {total:N0} files...";

            // The button captions switch only while _isCurrentlyProcessingFiles is set, and
            // _hasScanButtonTextChangedFromScanningToProcessing records that the switch happened.
            if (_isCurrentlyProcessingFiles)
            {
                lblStartFullScan.Text = "Processing files";
                lblBeginScanningSelectedFolder.Text = "Click to stop processing files";
                _hasScanButtonTextChangedFromScanningToProcessing = true;
            }
        }

        /// <summary>
        /// Recursively enumerates files with specified extensions and minimum file size,
        /// supporting cancellation and file/directory exclusion logic.
        /// </summary>
        /// <param name="rootPath">Root folder path to start searching.</param>
        /// <param name="extensions">File extensions to include.</param>
        /// <param name="searchOption">Search option (top-level or all directories).</param>
        /// <param name="token">CancellationToken to cancel search.</param>
        /// <returns>List of full file paths matching criteria.</returns>
        private List<string> GetFilesByExtensions(string rootPath, string[] extensions, SearchOption searchOption, CancellationToken token)
        {
            // Queued before the null check, so a null root still logs an empty path here.
            QueueLogMessage($"Begin searching {rootPath} for files...", LogType.Positive);

            // Both paths are made absolute and stripped of trailing separators, then compared
            // case-insensitively, so "C:\Results\" equals "c:\results". A null root skips this
            // comparison.
            if (rootPath != null)
            {
                var savePath = Path.GetFullPath(_settings.FolderPaths[0].SaveFileFolderPath)
                                   .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                var normalized = Path.GetFullPath(rootPath)
                                     .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                if (string.Equals(savePath, normalized, StringComparison.OrdinalIgnoreCase))
                {
                    QueueLogMessage($"Ignoring file save path {rootPath}", LogType.Positive);
                    // Scanning the results folder itself yields nothing. A root that merely
                    // contains the results folder is handled in the subfolder loop below.
                    return new List<string>(); // skip this folder
                }
            }


            // The initial capacity of 4096 avoids repeated list growth for typical folder sizes.
            var found = new List<string>(4096);
            // Path.GetExtension returns the leading dot, so entries in extensions must look like
            // ".jpg"; matching ignores case.
            var extSet = new HashSet<string>(extensions, StringComparer.OrdinalIgnoreCase);
            // An explicit stack gives a depth-first walk without recursion, so deep trees cannot
            // overflow the call stack. The most recently pushed subfolder is visited first.
            var stack = new Stack<string>();
            stack.Push(rootPath);

            while (stack.Count > 0)
            {
                // Cancellation throws OperationCanceledException out of the method and discards
                // the partial list.
                token.ThrowIfCancellationRequested();

                var dir = stack.Pop();

                IEnumerable<string> files;
                try
                {
                    // Folders that cannot be listed, for example because access is denied, are
                    // skipped along with their subfolders.
                    files = Directory.EnumerateFiles(dir);
                }
                catch { continue; }

                foreach (var file in files)
                {
                    // This check sits outside the per-file try, so the cancellation exception
                    // propagates instead of being swallowed by the empty catch.
                    token.ThrowIfCancellationRequested();

                    try
                    {
                        // Mismatches are logged as Critical, which appear only with verbose
                        // logging on.
                        if (!extSet.Contains(Path.GetExtension(file)))
                        {
                            QueueLogMessage($"File {file} does not match one of the specified file extensions", LogType.Critical);
                            continue;
                        }

                        // Uses <=, so a file exactly at the limit is excluded. With 51200 bytes, a
                        // file of 51200 is skipped and one of 51201 is kept; with a limit of 0,
                        // empty files are still skipped.
                        if (new FileInfo(file).Length <= _minimumFileSize)
                        {
                            QueueLogMessage($"File {file} is smaller then the minimum file size", LogType.Critical);
                            continue;
                        }

                        found.Add(file);
                        // Reports at 125, 250, 375 and so on; the exact final count is posted
                        // after the loop.
                        if (found.Count % 125 == 0) // reduce UI spam
                        {
                            UpdateFileCountStatus(found.Count);
                            QueueLogMessage($"Found {found.Count:N0} candidate files...", LogType.Positive);
                        }
                    }
                    catch { /* skip */ }
                }

                // With TopDirectoryOnly, no subfolders are pushed, so only the root's own files
                // are examined.
                if (searchOption == SearchOption.AllDirectories)
                {
                    IEnumerable<string> dirs;
                    try
                    {
                        // If the subfolder list cannot be read, the files already collected from
                        // this folder are kept.
                        dirs = Directory.EnumerateDirectories(dir);
                    }
                    catch { continue; }

                    foreach (var subdir in dirs)
                    {
                        if (subdir != null)
                        {
                            // The same normalization as the root check, so the results folder is
                            // excluded wherever it sits beneath the root.
                            var saveFolderFullPath = Path.GetFullPath(_settings.FolderPaths[0].SaveFileFolderPath)
                                    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                            var normalized = Path.GetFullPath(subdir)
                                                 .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

                            if (string.Equals(saveFolderFullPath, normalized, StringComparison.OrdinalIgnoreCase))
                            {
                                QueueLogMessage($"Ignoring file save path {subdir}", LogType.Positive);
                                continue; // skip this folder
                            }
                            // Pushed for a later iteration of the outer loop.
                            stack.Push(subdir);
                        }
                    }
                }
            }

            // The root path appears as given, not normalized.
            QueueLogMessage($"Finished searching {rootPath} — {found.Count:N0} files found.", LogType.Positive);
            // Posts the exact total, since counts between multiples of 125 are never shown during
            // the loop.
            UpdateFileCountStatus(found.Count);
            // Files come out in stack traversal order, not sorted.
            return found;
        }
        #endregion Methods
    }
}
