namespace ImageClassifierForm
{
    partial class Eula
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Eula));
            richTextBoxEula = new System.Windows.Forms.RichTextBox();
            btnAgree = new ReaLTaiizor.Controls.CyberButton();
            btnDoNotAgree = new ReaLTaiizor.Controls.CyberButton();
            SuspendLayout();
            // 
            // richTextBoxEula
            // 
            richTextBoxEula.BackColor = System.Drawing.Color.FromArgb(11, 20, 38);
            richTextBoxEula.ForeColor = System.Drawing.Color.WhiteSmoke;
            richTextBoxEula.Location = new System.Drawing.Point(7, 30);
            richTextBoxEula.Name = "richTextBoxEula";
            richTextBoxEula.Size = new System.Drawing.Size(608, 465);
            richTextBoxEula.TabIndex = 1;
            richTextBoxEula.Text = "";
            // 
            // btnAgree
            // 
            btnAgree.Alpha = 20;
            btnAgree.BackColor = System.Drawing.Color.Transparent;
            btnAgree.Background = true;
            btnAgree.Background_WidthPen = 4F;
            btnAgree.BackgroundPen = true;
            btnAgree.ColorBackground = System.Drawing.Color.FromArgb(37, 52, 68);
            btnAgree.ColorBackground_1 = System.Drawing.Color.FromArgb(37, 52, 68);
            btnAgree.ColorBackground_2 = System.Drawing.Color.FromArgb(41, 63, 86);
            btnAgree.ColorBackground_Pen = System.Drawing.Color.FromArgb(29, 200, 238);
            btnAgree.ColorLighting = System.Drawing.Color.FromArgb(29, 200, 238);
            btnAgree.ColorPen_1 = System.Drawing.Color.FromArgb(37, 52, 68);
            btnAgree.ColorPen_2 = System.Drawing.Color.FromArgb(41, 63, 86);
            btnAgree.CyberButtonStyle = ReaLTaiizor.Enum.Cyber.StateStyle.Style_1;
            btnAgree.Effect_1 = true;
            btnAgree.Effect_1_ColorBackground = System.Drawing.Color.FromArgb(29, 200, 238);
            btnAgree.Effect_1_Transparency = 25;
            btnAgree.Effect_2 = true;
            btnAgree.Effect_2_ColorBackground = System.Drawing.Color.White;
            btnAgree.Effect_2_Transparency = 20;
            btnAgree.Font = new System.Drawing.Font("Arial", 11F);
            btnAgree.ForeColor = System.Drawing.Color.FromArgb(245, 245, 245);
            btnAgree.Lighting = false;
            btnAgree.LinearGradient_Background = false;
            btnAgree.LinearGradientPen = false;
            btnAgree.Location = new System.Drawing.Point(147, 501);
            btnAgree.Name = "btnAgree";
            btnAgree.PenWidth = 15;
            btnAgree.Rounding = true;
            btnAgree.RoundingInt = 5;
            btnAgree.Size = new System.Drawing.Size(130, 43);
            btnAgree.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            btnAgree.TabIndex = 2;
            btnAgree.Tag = "Cyber";
            btnAgree.TextButton = "I Agree";
            btnAgree.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            btnAgree.Timer_Effect_1 = 5;
            btnAgree.Timer_RGB = 300;
            btnAgree.Click += btnAgree_Click;
            // 
            // btnDoNotAgree
            // 
            btnDoNotAgree.Alpha = 20;
            btnDoNotAgree.BackColor = System.Drawing.Color.Transparent;
            btnDoNotAgree.Background = true;
            btnDoNotAgree.Background_WidthPen = 4F;
            btnDoNotAgree.BackgroundPen = true;
            btnDoNotAgree.ColorBackground = System.Drawing.Color.FromArgb(37, 52, 68);
            btnDoNotAgree.ColorBackground_1 = System.Drawing.Color.FromArgb(37, 52, 68);
            btnDoNotAgree.ColorBackground_2 = System.Drawing.Color.FromArgb(41, 63, 86);
            btnDoNotAgree.ColorBackground_Pen = System.Drawing.Color.FromArgb(29, 200, 238);
            btnDoNotAgree.ColorLighting = System.Drawing.Color.FromArgb(29, 200, 238);
            btnDoNotAgree.ColorPen_1 = System.Drawing.Color.FromArgb(37, 52, 68);
            btnDoNotAgree.ColorPen_2 = System.Drawing.Color.FromArgb(41, 63, 86);
            btnDoNotAgree.CyberButtonStyle = ReaLTaiizor.Enum.Cyber.StateStyle.Style_1;
            btnDoNotAgree.Effect_1 = true;
            btnDoNotAgree.Effect_1_ColorBackground = System.Drawing.Color.FromArgb(29, 200, 238);
            btnDoNotAgree.Effect_1_Transparency = 25;
            btnDoNotAgree.Effect_2 = true;
            btnDoNotAgree.Effect_2_ColorBackground = System.Drawing.Color.White;
            btnDoNotAgree.Effect_2_Transparency = 20;
            btnDoNotAgree.Font = new System.Drawing.Font("Arial", 11F);
            btnDoNotAgree.ForeColor = System.Drawing.Color.FromArgb(245, 245, 245);
            btnDoNotAgree.Lighting = false;
            btnDoNotAgree.LinearGradient_Background = false;
            btnDoNotAgree.LinearGradientPen = false;
            btnDoNotAgree.Location = new System.Drawing.Point(312, 501);
            btnDoNotAgree.Name = "btnDoNotAgree";
            btnDoNotAgree.PenWidth = 15;
            btnDoNotAgree.Rounding = true;
            btnDoNotAgree.RoundingInt = 5;
            btnDoNotAgree.Size = new System.Drawing.Size(130, 43);
            btnDoNotAgree.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            btnDoNotAgree.TabIndex = 3;
            btnDoNotAgree.Tag = "Cyber";
            btnDoNotAgree.TextButton = "I Do Not Agree";
            btnDoNotAgree.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            btnDoNotAgree.Timer_Effect_1 = 5;
            btnDoNotAgree.Timer_RGB = 300;
            btnDoNotAgree.Click += btnDoNotAgree_Click;
            // 
            // Eula
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(9F, 21F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BorderColor = System.Drawing.Color.FromArgb(0, 126, 108);
            ClientSize = new System.Drawing.Size(620, 549);
            Controls.Add(btnDoNotAgree);
            Controls.Add(btnAgree);
            Controls.Add(richTextBoxEula);
            Image = (System.Drawing.Image)resources.GetObject("$this.Image");
            MaximizeBox = false;
            Name = "Eula";
            Text = "Velretec Vision - EULA";
            Load += Eula_Load;
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.RichTextBox richTextBoxEula;
        private ReaLTaiizor.Controls.CyberButton btnAgree;
        private ReaLTaiizor.Controls.CyberButton btnDoNotAgree;
    }
}
