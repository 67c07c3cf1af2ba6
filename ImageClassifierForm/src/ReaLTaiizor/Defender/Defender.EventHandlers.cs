/*
 * Event handlers for the main form: folder selection, the local REST server switch, scan-option
 * prompts, side-menu clicks and shutdown. PickFolder saves the chosen path into the first folder
 * entry of the application settings and then shows the scan options. The API switch goes through
 * StartAPI, which stops a running server or, for the paid model type only, builds a new WebServer
 * whose log events are moved onto the UI thread with Invoke. The handlers share _server,
 * _serverRunning, _isShuttingDown and the queued log messages, which are flushed on close.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Models.Configuration;
using Models.Enum;
using ImageClassifierForm;
using ImageClassifierForm.WebServerCode;
using Helpers;
using Models;
using ThresholdEditor;

namespace ReaLTaiizor.Defender
{
    public partial class Defender : Forms.LostForm
    {
        /// <summary>
        /// The licence is checked and awaited before the dialog opens. After an OK result the step
        /// change and the panel reveal run whether or not the settings were saved; the folder label
        /// is updated only after a save that succeeds.
        /// </summary>
        private async void PickFolder()
        {
            await ValidateLicence();

            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.Description = "Select your desired folder";
            dialog.ShowNewFolderButton = true;
            dialog.RootFolder = Environment.SpecialFolder.MyComputer;
            // Show the dialog and store the result.
            var result = dialog.ShowDialog();

            // The dialog is already shown at this point, so the using block only makes sure it is
            // disposed when the method leaves, on OK or on cancel.
            using (var folderBrowserDialog = dialog)
            {
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    _selectedFolderPath = folderBrowserDialog.SelectedPath;
                    swtchIncludeSubFolders.Visible = !string.IsNullOrWhiteSpace(_selectedFolderPath);

                    // Save Settings
                    var settings = SettingsHelper.PopulateApplicationSettings(string.Empty);
                    if (settings.status)
                    {
                        // Only index 0 is written, so the loaded settings must contain at least
                        // one FolderPaths entry.
                        settings.applicationSettings.FolderPaths[0].SelectedFolderPath = _selectedFolderPath;
                        var saveSettings = SettingsHelper.SaveApplicationSettings(string.Empty, settings.applicationSettings);

                        if (!saveSettings.Item1)
                        {
                            System.Windows.Forms.MessageBox.Show("An error has occurred saving the system settings", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        }
                        else
                        {
                            lblSelectedFolder.Text = _selectedFolderPath;
                            lblSelectedFolder.Visible = !string.IsNullOrWhiteSpace(_selectedFolderPath);
                        }
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("An error has occurred retrieving the system settings", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    }

                    // Move to next step
                    currentStep = Enums.CurrentStep.SelectFolder;
                    pnlScanOptions.Visible = true;
                    pnlIncludeSubfolders.Visible = true;
                    // The full-scan label takes its visibility from the selected-folder label
                    // rather than being shown outright.
                    lblStartFullScan.Visible = lblBeginScanningSelectedFolder.Visible;
                    lblSelectedFolderHeader.Visible = true;
                    // The timer's Tick handler is attached once, in SetupEventHandlers.
                    _searchButtonEnabledTimer.Start();
                }
            }
        }

        private void btnMenuSettings_Click(object sender, EventArgs e)
        {
            using (var thresholdForm = new ThresholdForm())
            {
                thresholdForm.ShowDialog();
            }
        }

        /// <summary>
        /// Both text labels forward to the button handler, so clicking the text starts the same
        /// scan as clicking the button.
        /// </summary>
        private void lblStartFullScan_Click(object sender, EventArgs e)
        {
            btnStartFullScan_Click(sender, e);
        }

        private void lblBeginScanningSelectedFolder_Click(object sender, EventArgs e)
        {
            btnStartFullScan_Click(sender, e);
        }

        /// <summary>
        /// Each picture-box click moves panel1 to a fixed vertical offset (3, 51, 147 or 195) while
        /// keeping x at 0.
        /// </summary>
        private void PictureBox2_Click(object sender, EventArgs e)
        {
            panel1.Location = new System.Drawing.Point(0, 3);
        }

        private void PictureBox3_Click(object sender, EventArgs e)
        {
            panel1.Location = new System.Drawing.Point(0, 51);
        }

        private void PictureBox4_Click(object sender, EventArgs e)
        {
            panel1.Location = new System.Drawing.Point(0, 147);
        }

        private void PictureBox6_Click(object sender, EventArgs e)
        {
            panel1.Location = new System.Drawing.Point(0, 195);
        }

        /// <summary>
        /// Because this is async void, the first call hands control back to Windows Forms at the
        /// first await while e.Cancel is still true, so that close attempt is dropped. The finally
        /// block then calls Close(), which comes back in with _isShuttingDown set and goes straight
        /// to the base class.
        /// </summary>
        protected override async void OnFormClosing(System.Windows.Forms.FormClosingEventArgs e)
        {
            if (_isShuttingDown)
            {
                // Second entry (we already awaited cleanup) - let it close normally.
                base.OnFormClosing(e);
                return;
            }

            // Cancel this close attempt, wait for background work to finish cleanly, then let it go.
            e.Cancel = true;
            _isShuttingDown = true;

            try
            {
                await StopCurrentScanAsync();

                if (_serverRunning && _server != null)
                {
                    try
                    {
                        // A failure to stop the server is swallowed so the timer stop and the log
                        // flush below still run.
                        await _server.StopAsync();
                    }
                    catch
                    {
                        // best-effort
                    }
                }
                // The timer is stopped before the last flush so no further tick runs after it.
                _logFlushTimer.Stop();
                FlushPendingLogs();
            }
            finally
            {
                e.Cancel = false;
                Close();
            }
        }

        /// <summary>
        /// Whether StartAPI starts or stops the server depends on _serverRunning, not on the
        /// switch's Checked value.
        /// </summary>
        private async void swtchAPIActivationToggle_CheckedChanged(object sender, EventArgs e)
        {
            await StartAPI();
        }

        /// <summary>
        /// Returns false only when the model type is not paid. It returns true after a stop, and
        /// after a start attempt whether or not StartAsync succeeded.
        /// </summary>
        private async Task<bool> StartAPI()
        {

            if (_serverRunning == true)
            {
                if (_server != null)
                {
                    try
                    {
                        // The running flag and the icon are cleared before the await. The status
                        // label changes only if StopAsync returns without throwing, because any
                        // exception is ignored.
                        _serverRunning = false;
                        imgAPIRunning.Visible = false;
                        await _server.StopAsync();
                        lblCurrentAPIStatus.Text = "API is currently inactive. Toggle to enable REST service calls";
                    }
                    catch (Exception error)
                    {

                    }
                }
            }
            else
            {

                if (_modelType != ModelType.paid)
                {
                    // Validating the licence may change _modelType, which is why the same
                    // condition is tested again below.
                    await ValidateLicence();
                }

                // With the switch on, the user is told why the API cannot start; in both branches
                // the switch ends up off and disabled.
                if (_modelType != ModelType.paid && swtchAPIActivationToggle.Checked)
                {
                    // Notify User that they need to upgrade their account
                    System.Windows.Forms.MessageBox.Show("🔒 REST API integration is an Enterprise Feature.\n\nUpgrade to enable custom application integration.", "Paid feature", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    // Revert UI Back
                    swtchAPIActivationToggle.Checked = false;
                    swtchAPIActivationToggle.Enabled = false;
                    imgAPIRunning.Visible = false;
                    return false;
                }

                // This branch is reached when the switch is already off, so the same UI rollback
                // happens without a message.
                if (_modelType != ModelType.paid)
                {
					// Revert UI Back Slient
					swtchAPIActivationToggle.Checked = false;
					swtchAPIActivationToggle.Enabled = false;
					imgAPIRunning.Visible = false;
					return false;
				}


				(_settings, var settingsStatus, var settingsError) = SettingsHelper.PopulateApplicationSettings(string.Empty);
                // The port comes from the first AdvancedSettings entry, so the settings must hold
                // at least one entry.
                // A server stopped earlier is disposed before it is replaced.
                if (_server != null) await _server.DisposeAsync();
                _server = new WebServer(_settings.AdvancedSettings[0].APIPortNumber);
                _server.LogImageClassifierMessage += _server_LogImageClassifierMessage;
                // This is a static event, so the handler is attached to the WebServer type rather
                // than to this instance; detaching it first keeps one handler over several starts.
                WebServer.LogIncomingAPIMessage -= _server_LogIncomingAPIMessage;
                WebServer.LogIncomingAPIMessage += _server_LogIncomingAPIMessage;
                _server.LogOnnxGPU += _server_LogOnnxGPU;
                // On failure _serverRunning stays false, so the next toggle tries a fresh start.
                // The failure is written through the log queue.
                if (await _server.StartAsync() == true)
                {
                    _serverRunning = true;
                    imgAPIRunning.Visible = true;
                    lblCurrentAPIStatus.Text = "API is currently active. Toggle to stop";
                }
                else
                {
                    QueueLogMessage("[SERVER] Failed to start.", LogType.Error);
                }
            }
            return true;
        }

        /// <summary>
        /// When called from a server thread, Invoke runs this same method again on the UI thread
        /// and blocks the caller until it finishes. The message is then queued rather than written
        /// directly.
        /// </summary>
        private void _server_LogIncomingAPIMessage(string message, LogType logType = LogType.Information)
        {
            // Ensure we're on the UI thread
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => _server_LogIncomingAPIMessage(message, logType)));
                return;
            }

            QueueLogMessage(message, logType);
        }

        /// <summary>
        /// The GPU state comes from the server and is applied on the UI thread. Refresh repaints
        /// the form at once.
        /// </summary>
        private void _server_LogOnnxGPU(bool isGPUEnabled)
        {
            // Ensure we're on the UI thread
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => _server_LogOnnxGPU(isGPUEnabled)));
                return;
            }

            chkIsGPUEnabled.Checked = isGPUEnabled;
            this.Refresh();
        }

        private void swtchAutoOpenGallery_CheckedChanged(object sender, EventArgs e)
        {
            // Only switching on asks for confirmation; answering Yes also sets
            // _shouldCopyToFolder.
            if (swtchAutoOpenGallery.Checked)
            {
                if (System.Windows.Forms.MessageBox.Show("The image gallery may contain adult images, explicit, or otherwise offensive content detected during scanning.\n\nPlease ensure you are in a suitable environment before continuing.\n\nDo you want to open the image gallery on scan completion?", "Warning - Potentially Explicit Content", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.Yes)
                {
                    swtchAutoOpenGallery.Checked = true;
                    this._shouldCopyToFolder = true;
                }
                else
                {
                    swtchAutoOpenGallery.Checked = false;
                }
            }
        }

        /// <summary>
        /// Unlike OpenResultsFolder, no existence check is made here, and the results path goes
        /// straight to ImageViewer.
        /// </summary>
        private void btnImageGallery_Click(object sender, EventArgs e)
        {
            // Show Results Folder
            var folderPath = @$"{baseSaveDirectory}\results";

            using var imageView = new ImageViewer(folderPath);
            imageView.ShowDialog();
        }

        private void btnResultsFolder_Click(object sender, EventArgs e)
        {
            OpenResultsFolder();
        }

        private void OpenResultsFolder()
        {
            string folderPath = @$"{baseSaveDirectory}\results";

            if (Directory.Exists(folderPath))
            {
                // The path is wrapped in quotes so explorer receives a folder whose name contains
                // spaces as one argument.
                Process.Start(new ProcessStartInfo
                {
                    FileName = "explorer.exe",
                    Arguments = $"\"{folderPath}\"",
                    UseShellExecute = true
                });
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("The folder does not exist.", "Folder Not Found", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Forces a garbage collection, then stops and disposes the server and disposes the form,
        /// ignoring any exception from these calls.
        /// </summary>
        private async void Defender_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            GC.Collect();
            if (_server != null)
            {
                try
                {
                    await _server.StopAsync();
                    await _server.DisposeAsync();
                    Dispose();
                }
                catch
                {
                    // best-effort
                }
            }
        }

        private void btnAbout_Click(object sender, EventArgs e)
        {
            var about = new About();
            about.ShowDialog();
        }

        private void pictureBox4_Click_1(object sender, EventArgs e)
        {
            // UseShellExecute lets the operating system open the address with its default handler.
            Process.Start(new ProcessStartInfo
            {
                FileName = "https://www.velretec.example",
                UseShellExecute = true
            });
        }

        private void Defender_Load(object sender, EventArgs e)
        {

        }
        private void swtchIncludeVideoFiles_CheckedChanged(object sender, EventArgs e)
        {
            // Switching on asks for confirmation and sets _shouldScanVideoFiles only on Yes.
            // Switching off always clears the flag.
            if (swtchIncludeVideoFiles.Checked)
            {
                var message =
                    "Scanning video files takes significantly longer than scanning images.\n\n" +
                    "Each video is broken down into many individual frames, and every frame is analyzed separately - so a single video can take anywhere from a few seconds to several minutes, depending on its length.\n\n" +
                    "Do you want to include video files in this scan?";

                if (System.Windows.Forms.MessageBox.Show(message, "Include Video Files?", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.Yes)
                {
                    swtchIncludeVideoFiles.Checked = true;
                    _shouldScanVideoFiles = true;
                }
                else
                {
                    swtchIncludeVideoFiles.Checked = false;
                }
            }
            else
            {
                _shouldScanVideoFiles = false;
                swtchIncludeVideoFiles.Checked = false;
            }
        }

        // This code added to correctly implement the disposable pattern.
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only when disposing is true, meaning the call came
            // through Dispose rather than a finalizer. The base class then releases the form
            // itself.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
