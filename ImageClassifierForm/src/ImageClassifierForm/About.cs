/*
 * Shows the About dialog. On Load it makes the rich text box read-only with clickable links,
 * writes the styled product text, and fills the licence key box from any locally stored licence,
 * falling back to the text FREE. Clicking the save button asks the user to confirm, reloads
 * application settings and activates either a free licence or the typed key through the licence
 * client, waiting for the result before reporting success or failure. Both the load path and the
 * save path build the client the same way from the first advanced setting's Environment value, so
 * settings must load before any licence call.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ImageClassifierForm
{
    public partial class About : ReaLTaiizor.Forms.LostForm
    {
        public About()
        {
            // Designer setup must run first so the controls exist before the Load handler writes
            // to them.
            InitializeComponent();
        }

        /// <summary>
        /// Clears and rewrites the whole text each time, so calling it again does not duplicate
        /// content, then loads the stored licence key into the key box.
        /// </summary>
        private void LoadAboutText()
        {
            richTextBoxAbout.Clear();
            richTextBoxAbout.BorderStyle = System.Windows.Forms.BorderStyle.None;

            // Title
            richTextBoxAbout.SelectionFont = new Font("Segoe UI", 14, FontStyle.Bold);
            // Each block sets SelectionFont just before appending, so the appended text takes that
            // style: the title is 14 pt bold and everything after it is 10 pt regular.
            richTextBoxAbout.AppendText("About Velretec Vision\n\n");

            // Description
            richTextBoxAbout.SelectionFont = new Font("Segoe UI", 10, FontStyle.Regular);
            richTextBoxAbout.AppendText(
                "Velretec Vision is a privacy-first AI-powered content scanning solution designed to help individuals " +
                "and organisations identify potentially sensitive or inappropriate content directly on their own systems.\n\n" +
               
                "Unlike many cloud-based scanning platforms, Velretec Vision operates entirely on-premises and does not " +
                "require files or images to be uploaded to external servers. This ensures that sensitive data remains " +
                "within your environment at all times.\n\n" +

                "Features include:\n\n");

            string[] features = {
                "AI-powered image classification",
                "NSFW and sensitive content detection",
                "Local on-device processing",
                "Optional GPU acceleration",
                "Recursive directory scanning",
                "Enterprise developer API support",
                "Privacy-focused architecture",
                "Windows desktop optimisation"
            };

            // Each feature gets a bullet character and its own line, and the font is reset for
            // each item so every bullet keeps the 10 pt style.
            foreach (var feature in features)
            {
                richTextBoxAbout.SelectionFont = new Font("Segoe UI", 10, FontStyle.Regular);
                richTextBoxAbout.AppendText("• " + feature + "\n");
            }

            // Colour and font are reset before each later block so the text keeps the box's
            // default colour and size.
            richTextBoxAbout.SelectionColor = richTextBoxAbout.ForeColor;
            richTextBoxAbout.SelectionFont = new Font("Segoe UI", 10, FontStyle.Regular);
            richTextBoxAbout.AppendText(
                "\nVelretec Vision is available in Free, Retail, and Enterprise editions.\n\n");



            richTextBoxAbout.SelectionColor = richTextBoxAbout.ForeColor;
            richTextBoxAbout.SelectionFont = new Font("Segoe UI", 10, FontStyle.Regular);
            richTextBoxAbout.AppendText(
                "For more information, updates, and enterprise licensing options, visit:\n\n");

            richTextBoxAbout.SelectionColor = richTextBoxAbout.ForeColor;
            richTextBoxAbout.SelectionFont = new Font("Segoe UI", 10, FontStyle.Regular);
            // Because DetectUrls is switched on in About_Load before this method runs, this
            // address is shown as a link and clicks on it reach RichTextBoxAbout_LinkClicked.
            richTextBoxAbout.AppendText("https://www.velretec.example");

            // Move the caret back to the start
            richTextBoxAbout.SelectionStart = 0;
            // Putting the caret back at 0 makes the box show the top of the text rather than the
            // last appended line.
            richTextBoxAbout.SelectionLength = 0;

            Focus();

            // Get Application Settings
            var settingsLoad = Helpers.SettingsHelper.PopulateApplicationSettings(string.Empty);
            // If settings cannot be read, the method returns before the licence lookup, so the key
            // box is left without a key.
            if (!settingsLoad.status)
            {
                MessageBox.Show("An error has occurred retrieving the system settings", 
                    "Error", 
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Error);
                return;
            }

            // The third argument is true only when the first advanced setting's Environment equals
            // "U".
            var licenceClient = new VelretecLicenceClient("Vision", "1.2",
                settingsLoad.applicationSettings.AdvancedSettings[0].Environment == "U" ? true : false);

            // Populate the Licence Key if there is an existing key.
            var localLicence = licenceClient.ReadLocalLicence();
            // A null result and a result with no stored licence are handled alike: both put FREE
            // in the box, which the save button sends down the free activation path.
            if (localLicence != null)
            {
                if (localLicence.localLicence != null)
                {
                    txtLicenceKey.textBox.Text = localLicence.localLicence.LicenceKey;
                }
                else
                {
                    txtLicenceKey.textBox.Text = "FREE";
                }
            }
            else
            {
                txtLicenceKey.textBox.Text = "FREE";
            }
        }

        private void About_Load(object sender, EventArgs e)
        {
            richTextBoxAbout.DetectUrls = true;
            richTextBoxAbout.ReadOnly = true;
            // Link handling is set up before the text is written, so the address appended at the
            // end is picked up as a link.
            richTextBoxAbout.LinkClicked += RichTextBoxAbout_LinkClicked;

            LoadAboutText();
        }

        private void RichTextBoxAbout_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            // UseShellExecute hands the link text to the shell, which opens it with the system's
            // default handler for that kind of link.
            Process.Start(new ProcessStartInfo
            {
                FileName = e.LinkText,
                UseShellExecute = true
            });
        }

        /// <summary>
        /// Activation runs only after the user accepts the warning; a blank or whitespace-only key
        /// does nothing and shows no message.
        /// </summary>
        private void btnSaveLicence_Click(object sender, EventArgs e)
        {
            DialogResult warningResult = MessageBox.Show(
                "Licence activation.\n\n" +
                "The activation process may take up to one minute.\n" +
                "Please ensure there is an Internet Connection.",
                "Licence Activation",
                MessageBoxButtons.OKCancel,
                MessageBoxIcon.Warning);

            // Cancelling returns before settings are loaded, so no licence call is made.
            if (warningResult == DialogResult.Cancel)
            {
                MessageBox.Show(
                    $"Licence activation cancelled.",
                    "Licence Activation",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);

                return;
            }

            var settingsLoad = Helpers.SettingsHelper.PopulateApplicationSettings(string.Empty);
            if (!settingsLoad.status)
            {
                MessageBox.Show("An error has occurred retrieving the system settings",
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }

            var licenceClient = new VelretecLicenceClient("Vision", "1.2",
                settingsLoad.applicationSettings.AdvancedSettings[0].Environment == "U" ? true : false);

            string licence = txtLicenceKey.textBox.Text;

            if (!string.IsNullOrWhiteSpace(licence))
            {
                try
                {
                    // The match ignores case and surrounding spaces, so " Free " takes the free
                    // path; any other text is trimmed and sent as a key.
                    if (licence.ToLower().Trim() == "free")
                    {
                        // The async activation runs on a pool thread, and the click handler waits
                        // for its result before showing any message.
                        var result = Task.Run(() =>
                            licenceClient.ActivateFreeAsync("FREE",
                                "Velretec Vision",
                                "Vision")).GetAwaiter().GetResult();

                        if (result)
                        {
                            MessageBox.Show(
                                $"Licence activated.\n\nPlease restart the software to apply the new licence features.",
                                "Licence Activated",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                        }
                        else
                        {
                            // A false result is turned into an exception so it reaches the same
                            // catch as a thrown error and shows the same message.
                            throw new Exception();
                        }
                    }
                    else
                    {
                        var result = Task.Run(() =>
                            licenceClient.ActivateAsync(licence.Trim())).GetAwaiter().GetResult();

                        if (result)
                        {
                            MessageBox.Show(
                                $"Licence activated.\n\nPlease restart the software to apply the new licence features.",
                                "Licence Activated",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                        }
                        else
                        {
                            throw new Exception();
                        }
                    }
                }
                catch
                {
                    // Every failure, whether a false result or an exception from the activation
                    // call, shows the same invalid-key message.
                    MessageBox.Show(
                        $"Invalid licence key.",
                        "Activation Failed",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);

                    return;
                }
            }
        }
    }
}
