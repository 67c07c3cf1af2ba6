/*
 * Shows the licence agreement as read-only styled text and reports the user's answer through the
 * EulaAccepted event. Agreeing raises the event with true, then closes and disposes the form.
 * Declining raises it with false and shows a warning but leaves the form open. With the control
 * box removed the window has no close button.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ImageClassifierForm
{
    public partial class Eula : ReaLTaiizor.Forms.LostForm
    {
        public Eula()
        {
            InitializeComponent();
            BorderStyle = System.Windows.Forms.ButtonBorderStyle.Solid;

            // Turning off ControlBox removes the title-bar buttons, close included.
            this.ControlBox = false;
        }

        /// <summary>
        /// Subscribers receive true on agree and false on decline; false can arrive more than once
        /// because declining keeps the form open.
        /// </summary>
        public delegate void EulaAcceptedHandler(bool userAccepted);
        public event EulaAcceptedHandler EulaAccepted;

        /// <summary>
        /// Read-only, border and colours are set here, replacing the designer's background colour,
        /// before any text is written.
        /// </summary>
        private void LoadEulaText()
        {
            richTextBoxEula.Clear();
            richTextBoxEula.ReadOnly = true;
            richTextBoxEula.BorderStyle = System.Windows.Forms.BorderStyle.None;
            richTextBoxEula.BackColor = Color.FromArgb(19, 28, 49);
            richTextBoxEula.ForeColor = Color.White;


            // Title
            richTextBoxEula.SelectionFont = new Font("Segoe UI", 16, FontStyle.Bold);
            richTextBoxEula.AppendText("End User Licence Agreement (EULA)\n\n");

            // Warning
            richTextBoxEula.SelectionFont = new Font("Segoe UI", 10, FontStyle.Regular);
            richTextBoxEula.AppendText(
                "IMPORTANT — PLEASE READ CAREFULLY BEFORE USING THIS SOFTWARE.\n\n" +

                "Velretec Vision utilises artificial intelligence and machine learning technologies to analyse and classify content. " +
                "While every effort has been made to improve detection accuracy, the software cannot guarantee the identification, classification, " +
                "or detection of all content with complete accuracy.\n\n" +

                "AI-generated classifications may produce false positives, false negatives, incorrect classifications, or incomplete results. " +
                "Users are solely responsible for reviewing and validating all scan results before relying on them for operational, legal, compliance, " +
                "or investigative purposes.\n\n" +

                "By using this software, you acknowledge and agree that:\n\n");

            // Bullet list
            string[] rules = {
                    "The software is provided \"as is\" without warranties of any kind, express or implied.",
                    "Velretec makes no guarantees regarding detection accuracy, completeness, reliability, or fitness for a particular purpose.",
                    "Velretec shall not be held liable for any direct, indirect, incidental, consequential, special, or punitive damages arising from the use of, inability to use, or reliance upon the software or its scan results.",
                    "Users assume full responsibility for all actions taken based on software output.",
                    "Users are responsible for ensuring compliance with all applicable local laws and regulations regarding content scanning and data handling."
                };

            // SelectionBullet is set before each append so every rule becomes a bulleted
            // paragraph.
            foreach (var rule in rules)
            {
                richTextBoxEula.SelectionBullet = true;
                richTextBoxEula.SelectionFont = new Font("Segoe UI", 10, FontStyle.Regular);
                richTextBoxEula.AppendText(rule + "\n");
            }

            // Bullets are switched off after the loop so the closing sentence is plain text.
            richTextBoxEula.SelectionBullet = false;
            richTextBoxEula.SelectionFont = new Font("Segoe UI", 10, FontStyle.Regular);
            richTextBoxEula.AppendText("\nUse of this software constitutes acceptance of these terms.");

            // Move the caret back to the start
            richTextBoxEula.SelectionStart = 0;
            // Putting the caret back at 0 makes the box show the top of the agreement.
            richTextBoxEula.SelectionLength = 0;

            // Ensure the first button has focus when the form loads
            btnAgree.Focus();
        }


        private void Eula_Load(object sender, EventArgs e)
        {
            LoadEulaText();
        }

        private void btnAgree_Click(object sender, EventArgs e)
        {
            // The event is raised before Close, so subscribers run while the form still exists.
            EulaAccepted?.Invoke(true);

            Close();

            Dispose();
        }

        private void btnDoNotAgree_Click(object sender, EventArgs e)
        {
            // False is reported first, then the warning is shown; the form stays open so the user
            // can still agree.
            EulaAccepted?.Invoke(false);

            MessageBox.Show("You must accept the EULA to use this application.", "EULA Not Accepted", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
