using Helpers;
using Models.Configuration;
using ReaLTaiizor.Controls;
using ReaLTaiizor.Forms;

namespace ThresholdEditor
{
    /// <summary>
    /// The settings dialog: each classification label with its threshold (percent) and enabled
    /// flag, and the Save File Folder Path the scan copies its results into. Save writes the
    /// changes to the settings file, which the next scan reads.
    /// </summary>
    public class ThresholdForm : LostForm
    {
        /// <summary>
        /// Holds the loaded settings object, which btnSave_Click edits in place and writes back
        /// whole.
        /// </summary>
        private readonly SettingsRoot _settings;
        /// <summary>
        /// One entry per classification label, in the same order as ClassificationLabels. Saving
        /// pairs them by index.
        /// </summary>
        private readonly List<(NumericUpDown Threshold, CheckBox Enabled)> _rows = [];
        private readonly TextBox _saveFileFolderPath;

        public ThresholdForm()
        {
            // Save stays disabled when loading fails, so the dialog never writes back settings it
            // could not read.
            var (settings, success, _) = SettingsHelper.PopulateApplicationSettings(string.Empty);
            _settings = settings;

            Text = "Velretec Vision - Settings";
            Image = ImageClassifierForm.Properties.Resources.Setting;
            Sizable = false;
            MaximizeBox = false;
            // The window grows 34 px per label. For example, 3 labels give a height of 164 + 102 =
            // 266.
            ClientSize = new Size(420, 164 + 34 * _settings.ClassificationLabels.Count);

            // The two extra rows hold the header and the save-path row. For example, 3 labels give
            // 34 * 5 = 170 px.
            var table = new TableLayoutPanel
            {
                Location = new Point(12, 40),
                Size = new Size(396, 34 * (_settings.ClassificationLabels.Count + 2)),
                ColumnCount = 3,
                ForeColor = Color.White
            };
            table.Controls.Add(new Label { Text = "Label", AutoSize = true }, 0, 0);
            table.Controls.Add(new Label { Text = "Threshold (%)", AutoSize = true }, 1, 0);
            table.Controls.Add(new Label { Text = "Enabled", AutoSize = true }, 2, 0);

            foreach (var label in _settings.ClassificationLabels)
            {
                // NumericUpDown throws if Value falls outside 0..100, so stored thresholds are
                // clamped first.
                var threshold = new NumericUpDown { Name = "threshold_" + label.ModelLabelName, Maximum = 100, Value = Math.Clamp(label.AcceptableThreshold, 0, 100) };
                var enabled = new CheckBox { Name = "enabled_" + label.ModelLabelName, Checked = label.IsEnabled };
                // Row 0 is the header, so each label goes one row below the count of rows added so
                // far.
                table.Controls.Add(new Label { Text = label.ModelLabelName, AutoSize = true }, 0, _rows.Count + 1);
                table.Controls.Add(threshold, 1, _rows.Count + 1);
                table.Controls.Add(enabled, 2, _rows.Count + 1);
                _rows.Add((threshold, enabled));
            }

            // Only the first FolderPaths entry is shown and saved, so the settings must hold at
            // least one.
            _saveFileFolderPath = new TextBox { Name = "saveFileFolderPath", Text = _settings.FolderPaths[0].SaveFileFolderPath, Dock = DockStyle.Fill };
            table.Controls.Add(new Label { Text = "Save File Folder Path", AutoSize = true }, 0, _rows.Count + 1);
            table.Controls.Add(_saveFileFolderPath, 1, _rows.Count + 1);
            table.SetColumnSpan(_saveFileFolderPath, 2);

            var btnSave = new CyberButton { Name = "btnSave", TextButton = "Save", Location = new Point(148, ClientSize.Height - 62), Enabled = success };
            btnSave.Click += btnSave_Click;
            var btnCancel = new CyberButton { Name = "btnCancel", TextButton = "Cancel", Location = new Point(284, ClientSize.Height - 62) };
            btnCancel.Click += (_, _) => Close();
            Controls.AddRange([table, btnSave, btnCancel]);
        }

        private void btnSave_Click(object? sender, EventArgs e)
        {
            // Index i matches because the rows were built in ClassificationLabels order.
            for (var i = 0; i < _rows.Count; i++)
            {
                _settings.ClassificationLabels[i].AcceptableThreshold = _rows[i].Threshold.Value;
                _settings.ClassificationLabels[i].IsEnabled = _rows[i].Enabled.Checked;
            }
            _settings.FolderPaths[0].SaveFileFolderPath = _saveFileFolderPath.Text;

            var (saved, message) = SettingsHelper.SaveApplicationSettings(string.Empty, _settings);
            if (!saved)
            {
                MessageBox.Show("An error has occurred saving the system settings:\n\n" + message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The dialog closes with OK only after a successful save. On failure it stays open
            // with the edits intact.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
