namespace ImageClassifierForm
{
    partial class About
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(About));
            richTextBoxAbout = new System.Windows.Forms.RichTextBox();
            txtLicenceKey = new ReaLTaiizor.Controls.CyberTextBox();
            label1 = new System.Windows.Forms.Label();
            btnSaveLicence = new ReaLTaiizor.Controls.CyberButton();
            SuspendLayout();
            // 
            // richTextBoxAbout
            // 
            richTextBoxAbout.BackColor = System.Drawing.Color.FromArgb(11, 20, 38);
            richTextBoxAbout.ForeColor = System.Drawing.Color.WhiteSmoke;
            richTextBoxAbout.Location = new System.Drawing.Point(7, 30);
            richTextBoxAbout.Name = "richTextBoxAbout";
            richTextBoxAbout.Size = new System.Drawing.Size(608, 465);
            richTextBoxAbout.TabIndex = 0;
            richTextBoxAbout.Text = "";
            // 
            // txtLicenceKey
            // 
            txtLicenceKey.Alpha = 20;
            txtLicenceKey.BackColor = System.Drawing.Color.Transparent;
            txtLicenceKey.Background_WidthPen = 3F;
            txtLicenceKey.BackgroundPen = true;
            txtLicenceKey.ColorBackground = System.Drawing.Color.FromArgb(37, 52, 68);
            txtLicenceKey.ColorBackground_Pen = System.Drawing.Color.FromArgb(29, 200, 238);
            txtLicenceKey.ColorLighting = System.Drawing.Color.FromArgb(29, 200, 238);
            txtLicenceKey.ColorPen_1 = System.Drawing.Color.FromArgb(29, 200, 238);
            txtLicenceKey.ColorPen_2 = System.Drawing.Color.FromArgb(37, 52, 68);
            txtLicenceKey.CyberTextBoxStyle = ReaLTaiizor.Enum.Cyber.StateStyle.Style_1;
            txtLicenceKey.Font = new System.Drawing.Font("Arial", 8F);
            txtLicenceKey.ForeColor = System.Drawing.Color.FromArgb(245, 245, 245);
            txtLicenceKey.Lighting = false;
            txtLicenceKey.LinearGradientPen = false;
            txtLicenceKey.Location = new System.Drawing.Point(112, 503);
            txtLicenceKey.Name = "txtLicenceKey";
            txtLicenceKey.PenWidth = 15;
            txtLicenceKey.RGB = false;
            txtLicenceKey.Rounding = true;
            txtLicenceKey.RoundingInt = 8;
            txtLicenceKey.Size = new System.Drawing.Size(361, 34);
            txtLicenceKey.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            txtLicenceKey.TabIndex = 1;
            txtLicenceKey.Tag = "Cyber";
            txtLicenceKey.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            txtLicenceKey.TextButton = "FREE";
            txtLicenceKey.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            txtLicenceKey.Timer_RGB = 300;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            label1.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            label1.Location = new System.Drawing.Point(7, 507);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(99, 21);
            label1.TabIndex = 2;
            label1.Text = "Licence Key";
            // 
            // btnSaveLicence
            // 
            btnSaveLicence.Alpha = 20;
            btnSaveLicence.BackColor = System.Drawing.Color.Transparent;
            btnSaveLicence.Background = true;
            btnSaveLicence.Background_WidthPen = 4F;
            btnSaveLicence.BackgroundPen = true;
            btnSaveLicence.ColorBackground = System.Drawing.Color.FromArgb(37, 52, 68);
            btnSaveLicence.ColorBackground_1 = System.Drawing.Color.FromArgb(37, 52, 68);
            btnSaveLicence.ColorBackground_2 = System.Drawing.Color.FromArgb(41, 63, 86);
            btnSaveLicence.ColorBackground_Pen = System.Drawing.Color.FromArgb(29, 200, 238);
            btnSaveLicence.ColorLighting = System.Drawing.Color.FromArgb(29, 200, 238);
            btnSaveLicence.ColorPen_1 = System.Drawing.Color.FromArgb(37, 52, 68);
            btnSaveLicence.ColorPen_2 = System.Drawing.Color.FromArgb(41, 63, 86);
            btnSaveLicence.CyberButtonStyle = ReaLTaiizor.Enum.Cyber.StateStyle.Style_1;
            btnSaveLicence.Effect_1 = true;
            btnSaveLicence.Effect_1_ColorBackground = System.Drawing.Color.FromArgb(29, 200, 238);
            btnSaveLicence.Effect_1_Transparency = 25;
            btnSaveLicence.Effect_2 = true;
            btnSaveLicence.Effect_2_ColorBackground = System.Drawing.Color.White;
            btnSaveLicence.Effect_2_Transparency = 20;
            btnSaveLicence.Font = new System.Drawing.Font("Arial", 11F);
            btnSaveLicence.ForeColor = System.Drawing.Color.FromArgb(245, 245, 245);
            btnSaveLicence.Lighting = false;
            btnSaveLicence.LinearGradient_Background = false;
            btnSaveLicence.LinearGradientPen = false;
            btnSaveLicence.Location = new System.Drawing.Point(485, 496);
            btnSaveLicence.Name = "btnSaveLicence";
            btnSaveLicence.PenWidth = 15;
            btnSaveLicence.Rounding = true;
            btnSaveLicence.RoundingInt = 8;
            btnSaveLicence.Size = new System.Drawing.Size(130, 50);
            btnSaveLicence.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            btnSaveLicence.TabIndex = 3;
            btnSaveLicence.Tag = "Cyber";
            btnSaveLicence.TextButton = "Update licence";
            btnSaveLicence.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            btnSaveLicence.Timer_Effect_1 = 5;
            btnSaveLicence.Timer_RGB = 300;
            btnSaveLicence.Click += btnSaveLicence_Click;
            // 
            // About
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(9F, 21F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BorderColor = System.Drawing.Color.FromArgb(0, 126, 108);
            ClientSize = new System.Drawing.Size(620, 551);
            Controls.Add(btnSaveLicence);
            Controls.Add(label1);
            Controls.Add(txtLicenceKey);
            Controls.Add(richTextBoxAbout);
            Image = (System.Drawing.Image)resources.GetObject("$this.Image");
            MaximizeBox = false;
            Name = "About";
            Sizable = false;
            Text = "Velretec Vision - About";
            Load += About_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.RichTextBox richTextBoxAbout;
        private ReaLTaiizor.Controls.CyberTextBox txtLicenceKey;
        private System.Windows.Forms.Label label1;
        private ReaLTaiizor.Controls.CyberButton btnSaveLicence;
    }
}
