namespace ReaLTaiizor.Defender
{
    partial class Defender
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            lostPanel1 = new ReaLTaiizor.Controls.LostPanel();
            panel1 = new ReaLTaiizor.Controls.Panel();
            pictureBox2 = new System.Windows.Forms.PictureBox();
            pictureBox3 = new System.Windows.Forms.PictureBox();
            pictureBox5 = new System.Windows.Forms.PictureBox();
            pictureBox4 = new System.Windows.Forms.PictureBox();
            pictureBox6 = new System.Windows.Forms.PictureBox();
            lostPanel2 = new ReaLTaiizor.Controls.LostPanel();
            pictureBox1 = new System.Windows.Forms.PictureBox();
            labelEdit1 = new ReaLTaiizor.Controls.LabelEdit();
            labelEdit6 = new ReaLTaiizor.Controls.LabelEdit();
            labelEdit12 = new ReaLTaiizor.Controls.LabelEdit();
            btnImageGallery = new ReaLTaiizor.Controls.CyberButton();
            btnResultsFolder = new ReaLTaiizor.Controls.CyberButton();
            btnMenuSettings = new ReaLTaiizor.Controls.CyberButton();
            btnAbout = new ReaLTaiizor.Controls.CyberButton();
            panelSelectFolder = new ReaLTaiizor.Controls.LostBorderPanel();
            hopePictureBox1 = new ReaLTaiizor.Controls.HopePictureBox();
            labelEdit10 = new ReaLTaiizor.Controls.LabelEdit();
            labelEdit11 = new ReaLTaiizor.Controls.LabelEdit();
            btnChooseFolder = new ReaLTaiizor.Controls.CyberButton();
            lostBorderPanel1 = new ReaLTaiizor.Controls.LostBorderPanel();
            hopePictureBox2 = new ReaLTaiizor.Controls.HopePictureBox();
            labelEdit2 = new ReaLTaiizor.Controls.LabelEdit();
            labelEdit3 = new ReaLTaiizor.Controls.LabelEdit();
            btnSelectFolder = new ReaLTaiizor.Controls.CyberButton();
            lblSelectedFolderHeader = new ReaLTaiizor.Controls.LabelEdit();
            lblSelectedFolder = new ReaLTaiizor.Controls.LabelEdit();
            pnlScanOptions = new ReaLTaiizor.Controls.LostBorderPanel();
            labelEdit4 = new ReaLTaiizor.Controls.LabelEdit();
            labelEdit14 = new ReaLTaiizor.Controls.LabelEdit();
            swtchIncludeVideoFiles = new ReaLTaiizor.Controls.HopeSwitch();
            labelEdit15 = new ReaLTaiizor.Controls.LabelEdit();
            labelEdit16 = new ReaLTaiizor.Controls.LabelEdit();
            pnlIncludeSubfolders = new ReaLTaiizor.Controls.LostBorderPanel();
            labelEdit5 = new ReaLTaiizor.Controls.LabelEdit();
            labelEdit7 = new ReaLTaiizor.Controls.LabelEdit();
            swtchIncludeSubFolders = new ReaLTaiizor.Controls.HopeSwitch();
            btnStartFullScan = new ReaLTaiizor.Controls.CyberButton();
            lblStartFullScan = new ReaLTaiizor.Controls.LabelEdit();
            lblBeginScanningSelectedFolder = new ReaLTaiizor.Controls.LabelEdit();
            progressBar = new System.Windows.Forms.ProgressBar();
            lblInfoMessage = new ReaLTaiizor.Controls.LabelEdit();
            label1 = new System.Windows.Forms.Label();
            pnlLoggingPanelBottom = new ReaLTaiizor.Controls.LostBorderPanel();
            txtTextBoxLogger = new System.Windows.Forms.RichTextBox();
            pnlLoggingOptions = new ReaLTaiizor.Controls.LostBorderPanel();
            pictureBox7 = new System.Windows.Forms.PictureBox();
            labelEdit8 = new ReaLTaiizor.Controls.LabelEdit();
            switchVerboseLogs = new ReaLTaiizor.Controls.HopeSwitch();
            labelEdit13 = new ReaLTaiizor.Controls.LabelEdit();
            swtchAutoOpenGallery = new ReaLTaiizor.Controls.HopeSwitch();
            labelEdit9 = new ReaLTaiizor.Controls.LabelEdit();
            chkIsGPUEnabled = new ReaLTaiizor.Controls.CyberCheckBox();
            pnlAPIActivation = new ReaLTaiizor.Controls.LostBorderPanel();
            pictureBox8 = new System.Windows.Forms.PictureBox();
            lblActivateAPI = new ReaLTaiizor.Controls.LabelEdit();
            swtchAPIActivationToggle = new ReaLTaiizor.Controls.HopeSwitch();
            lblCurrentAPIStatus = new ReaLTaiizor.Controls.LabelEdit();
            imgAPIRunning = new System.Windows.Forms.PictureBox();
            lostPanel1.SuspendLayout();
            lostPanel2.SuspendLayout();
            panelSelectFolder.SuspendLayout();
            lostBorderPanel1.SuspendLayout();
            pnlScanOptions.SuspendLayout();
            pnlIncludeSubfolders.SuspendLayout();
            btnStartFullScan.SuspendLayout();
            pnlLoggingPanelBottom.SuspendLayout();
            pnlLoggingOptions.SuspendLayout();
            pnlAPIActivation.SuspendLayout();
            SuspendLayout();
            // 
            // lostPanel1
            // 
            lostPanel1.Controls.Add(panel1);
            lostPanel1.Controls.Add(pictureBox2);
            lostPanel1.Controls.Add(pictureBox3);
            lostPanel1.Controls.Add(pictureBox5);
            lostPanel1.Controls.Add(pictureBox4);
            lostPanel1.Controls.Add(pictureBox6);
            lostPanel1.BackColor = System.Drawing.Color.FromArgb(16, 22, 38);
            lostPanel1.Location = new System.Drawing.Point(2, 36);
            lostPanel1.Name = "lostPanel1";
            lostPanel1.Size = new System.Drawing.Size(64, 682);
            // 
            // panel1
            // 
            panel1.BackColor = System.Drawing.Color.FromArgb(29, 200, 238);
            panel1.EdgeColor = System.Drawing.Color.FromArgb(29, 200, 238);
            panel1.Location = new System.Drawing.Point(0, 3);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(4, 44);
            // 
            // pictureBox2
            // 
            pictureBox2.Image = ImageClassifierForm.Properties.Resources.Home;
            pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            pictureBox2.Location = new System.Drawing.Point(12, 5);
            pictureBox2.Name = "pictureBox2";
            pictureBox2.Size = new System.Drawing.Size(40, 40);
            pictureBox2.Click += PictureBox2_Click;
            // 
            // pictureBox3
            // 
            pictureBox3.Image = ImageClassifierForm.Properties.Resources.FullScan;
            pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            pictureBox3.Location = new System.Drawing.Point(12, 53);
            pictureBox3.Name = "pictureBox3";
            pictureBox3.Size = new System.Drawing.Size(40, 40);
            pictureBox3.Click += PictureBox3_Click;
            // 
            // pictureBox5
            // 
            pictureBox5.Image = ImageClassifierForm.Properties.Resources.Setting;
            pictureBox5.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            pictureBox5.Location = new System.Drawing.Point(12, 101);
            pictureBox5.Name = "pictureBox5";
            pictureBox5.Size = new System.Drawing.Size(40, 40);
            pictureBox5.Click += PictureBox5_Click;
            // 
            // pictureBox4
            // 
            pictureBox4.Image = ImageClassifierForm.Properties.Resources.Windows;
            pictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            pictureBox4.Location = new System.Drawing.Point(12, 149);
            pictureBox4.Name = "pictureBox4";
            pictureBox4.Size = new System.Drawing.Size(40, 40);
            pictureBox4.Click += PictureBox4_Click;
            pictureBox4.Click += pictureBox4_Click_1;
            // 
            // pictureBox6
            // 
            pictureBox6.Image = ImageClassifierForm.Properties.Resources.Protected;
            pictureBox6.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            pictureBox6.Location = new System.Drawing.Point(12, 197);
            pictureBox6.Name = "pictureBox6";
            pictureBox6.Size = new System.Drawing.Size(40, 40);
            pictureBox6.Click += PictureBox6_Click;
            // 
            // lostPanel2
            // 
            lostPanel2.Controls.Add(pictureBox1);
            lostPanel2.Controls.Add(labelEdit1);
            lostPanel2.Controls.Add(labelEdit6);
            lostPanel2.Controls.Add(labelEdit12);
            lostPanel2.Controls.Add(btnImageGallery);
            lostPanel2.Controls.Add(btnResultsFolder);
            lostPanel2.Controls.Add(btnMenuSettings);
            lostPanel2.Controls.Add(btnAbout);
            lostPanel2.BackColor = System.Drawing.Color.FromArgb(16, 22, 38);
            lostPanel2.Location = new System.Drawing.Point(66, 36);
            lostPanel2.Name = "lostPanel2";
            lostPanel2.Size = new System.Drawing.Size(932, 62);
            // 
            // pictureBox1
            // 
            pictureBox1.Image = ImageClassifierForm.Properties.Resources.Guard;
            pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            pictureBox1.Location = new System.Drawing.Point(12, 9);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(44, 44);
            // 
            // labelEdit1
            // 
            labelEdit1.Font = new System.Drawing.Font("Segoe UI", 16F, System.Drawing.FontStyle.Bold);
            labelEdit1.Text = "Velretec Vision";
            labelEdit1.Location = new System.Drawing.Point(64, 6);
            labelEdit1.Name = "labelEdit1";
            labelEdit1.Size = new System.Drawing.Size(300, 30);
            // 
            // labelEdit6
            // 
            labelEdit6.Text = "AI-powered content scanner";
            labelEdit6.Location = new System.Drawing.Point(66, 36);
            labelEdit6.Name = "labelEdit6";
            labelEdit6.Size = new System.Drawing.Size(300, 20);
            // 
            // labelEdit12
            // 
            labelEdit12.Text = "v1.3";
            labelEdit12.Location = new System.Drawing.Point(370, 36);
            labelEdit12.Name = "labelEdit12";
            labelEdit12.Size = new System.Drawing.Size(60, 20);
            // 
            // btnImageGallery
            // 
            btnImageGallery.TextButton = "Image Gallery";
            btnImageGallery.Location = new System.Drawing.Point(506, 6);
            btnImageGallery.Name = "btnImageGallery";
            btnImageGallery.Size = new System.Drawing.Size(100, 50);
            btnImageGallery.Click += btnImageGallery_Click;
            // 
            // btnResultsFolder
            // 
            btnResultsFolder.TextButton = "Results Folder";
            btnResultsFolder.Location = new System.Drawing.Point(612, 6);
            btnResultsFolder.Name = "btnResultsFolder";
            btnResultsFolder.Size = new System.Drawing.Size(100, 50);
            btnResultsFolder.Click += btnResultsFolder_Click;
            // 
            // btnMenuSettings
            // 
            btnMenuSettings.TextButton = "Settings";
            btnMenuSettings.Location = new System.Drawing.Point(718, 6);
            btnMenuSettings.Name = "btnMenuSettings";
            btnMenuSettings.Size = new System.Drawing.Size(100, 50);
            btnMenuSettings.Click += btnMenuSettings_Click;
            // 
            // btnAbout
            // 
            btnAbout.TextButton = "About";
            btnAbout.Location = new System.Drawing.Point(824, 6);
            btnAbout.Name = "btnAbout";
            btnAbout.Size = new System.Drawing.Size(100, 50);
            btnAbout.Click += btnAbout_Click;
            // 
            // panelSelectFolder
            // 
            panelSelectFolder.Controls.Add(hopePictureBox1);
            panelSelectFolder.Controls.Add(labelEdit10);
            panelSelectFolder.Controls.Add(labelEdit11);
            panelSelectFolder.Controls.Add(btnChooseFolder);
            panelSelectFolder.Location = new System.Drawing.Point(80, 106);
            panelSelectFolder.Name = "panelSelectFolder";
            panelSelectFolder.Size = new System.Drawing.Size(440, 110);
            // 
            // hopePictureBox1
            // 
            hopePictureBox1.Image = ImageClassifierForm.Properties.Resources.CustomScan;
            hopePictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            hopePictureBox1.Location = new System.Drawing.Point(14, 14);
            hopePictureBox1.Name = "hopePictureBox1";
            hopePictureBox1.Size = new System.Drawing.Size(48, 48);
            hopePictureBox1.Click += hopePictureBox1_Click;
            // 
            // labelEdit10
            // 
            labelEdit10.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            labelEdit10.Text = "Step 1 - Select Folder";
            labelEdit10.Location = new System.Drawing.Point(72, 12);
            labelEdit10.Name = "labelEdit10";
            labelEdit10.Size = new System.Drawing.Size(350, 24);
            // 
            // labelEdit11
            // 
            labelEdit11.Text = "Choose the folder of images and videos to scan";
            labelEdit11.Location = new System.Drawing.Point(72, 38);
            labelEdit11.Name = "labelEdit11";
            labelEdit11.Size = new System.Drawing.Size(220, 40);
            // 
            // btnChooseFolder
            // 
            btnChooseFolder.TextButton = "Choose Folder";
            btnChooseFolder.Location = new System.Drawing.Point(296, 56);
            btnChooseFolder.Name = "btnChooseFolder";
            btnChooseFolder.Size = new System.Drawing.Size(130, 44);
            btnChooseFolder.Click += btnChooseFolder_Click;
            // 
            // lostBorderPanel1
            // 
            lostBorderPanel1.Controls.Add(hopePictureBox2);
            lostBorderPanel1.Controls.Add(labelEdit2);
            lostBorderPanel1.Controls.Add(labelEdit3);
            lostBorderPanel1.Controls.Add(btnSelectFolder);
            lostBorderPanel1.Location = new System.Drawing.Point(534, 106);
            lostBorderPanel1.Name = "lostBorderPanel1";
            lostBorderPanel1.Size = new System.Drawing.Size(450, 110);
            // 
            // hopePictureBox2
            // 
            hopePictureBox2.Image = ImageClassifierForm.Properties.Resources.QuickScan;
            hopePictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            hopePictureBox2.Location = new System.Drawing.Point(14, 14);
            hopePictureBox2.Name = "hopePictureBox2";
            hopePictureBox2.Size = new System.Drawing.Size(48, 48);
            // 
            // labelEdit2
            // 
            labelEdit2.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            labelEdit2.Text = "Change Folder";
            labelEdit2.Location = new System.Drawing.Point(72, 12);
            labelEdit2.Name = "labelEdit2";
            labelEdit2.Size = new System.Drawing.Size(360, 24);
            // 
            // labelEdit3
            // 
            labelEdit3.Text = "Pick another folder to scan";
            labelEdit3.Location = new System.Drawing.Point(72, 38);
            labelEdit3.Name = "labelEdit3";
            labelEdit3.Size = new System.Drawing.Size(220, 40);
            // 
            // btnSelectFolder
            // 
            btnSelectFolder.TextButton = "Select Folder";
            btnSelectFolder.Location = new System.Drawing.Point(306, 56);
            btnSelectFolder.Name = "btnSelectFolder";
            btnSelectFolder.Size = new System.Drawing.Size(130, 44);
            btnSelectFolder.Click += btnSelectFolder_Click;
            // 
            // lblSelectedFolderHeader
            // 
            lblSelectedFolderHeader.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            lblSelectedFolderHeader.Text = "Selected folder:";
            lblSelectedFolderHeader.Location = new System.Drawing.Point(80, 224);
            lblSelectedFolderHeader.Name = "lblSelectedFolderHeader";
            lblSelectedFolderHeader.Size = new System.Drawing.Size(130, 20);
            // 
            // lblSelectedFolder
            // 
            lblSelectedFolder.AutoEllipsis = true;
            lblSelectedFolder.Location = new System.Drawing.Point(212, 224);
            lblSelectedFolder.Name = "lblSelectedFolder";
            lblSelectedFolder.Size = new System.Drawing.Size(772, 20);
            // 
            // pnlScanOptions
            // 
            pnlScanOptions.Controls.Add(labelEdit4);
            pnlScanOptions.Controls.Add(labelEdit14);
            pnlScanOptions.Controls.Add(swtchIncludeVideoFiles);
            pnlScanOptions.Controls.Add(labelEdit15);
            pnlScanOptions.Controls.Add(labelEdit16);
            pnlScanOptions.Location = new System.Drawing.Point(80, 252);
            pnlScanOptions.Name = "pnlScanOptions";
            pnlScanOptions.Size = new System.Drawing.Size(440, 110);
            // 
            // labelEdit4
            // 
            labelEdit4.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            labelEdit4.Text = "Step 2 - Scan Options";
            labelEdit4.Location = new System.Drawing.Point(14, 12);
            labelEdit4.Name = "labelEdit4";
            labelEdit4.Size = new System.Drawing.Size(400, 24);
            // 
            // labelEdit14
            // 
            labelEdit14.Text = "Include video files";
            labelEdit14.Location = new System.Drawing.Point(14, 44);
            labelEdit14.Name = "labelEdit14";
            labelEdit14.Size = new System.Drawing.Size(300, 20);
            // 
            // swtchIncludeVideoFiles
            // 
            swtchIncludeVideoFiles.Location = new System.Drawing.Point(376, 44);
            swtchIncludeVideoFiles.Name = "swtchIncludeVideoFiles";
            swtchIncludeVideoFiles.Size = new System.Drawing.Size(48, 20);
            swtchIncludeVideoFiles.CheckedChanged += swtchIncludeVideoFiles_CheckedChanged;
            // 
            // labelEdit15
            // 
            labelEdit15.Font = new System.Drawing.Font("Segoe UI", 8F);
            labelEdit15.Text = "Each video is scanned frame by frame";
            labelEdit15.Location = new System.Drawing.Point(14, 70);
            labelEdit15.Name = "labelEdit15";
            labelEdit15.Size = new System.Drawing.Size(300, 16);
            // 
            // labelEdit16
            // 
            labelEdit16.Font = new System.Drawing.Font("Segoe UI", 8F);
            labelEdit16.Text = "and takes longer than an image";
            labelEdit16.Location = new System.Drawing.Point(14, 86);
            labelEdit16.Name = "labelEdit16";
            labelEdit16.Size = new System.Drawing.Size(300, 16);
            // 
            // pnlIncludeSubfolders
            // 
            pnlIncludeSubfolders.Controls.Add(labelEdit5);
            pnlIncludeSubfolders.Controls.Add(labelEdit7);
            pnlIncludeSubfolders.Controls.Add(swtchIncludeSubFolders);
            pnlIncludeSubfolders.Location = new System.Drawing.Point(534, 252);
            pnlIncludeSubfolders.Name = "pnlIncludeSubfolders";
            pnlIncludeSubfolders.Size = new System.Drawing.Size(450, 110);
            // 
            // labelEdit5
            // 
            labelEdit5.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            labelEdit5.Text = "Include Subfolders";
            labelEdit5.Location = new System.Drawing.Point(14, 12);
            labelEdit5.Name = "labelEdit5";
            labelEdit5.Size = new System.Drawing.Size(400, 24);
            // 
            // labelEdit7
            // 
            labelEdit7.Text = "Scan every folder below the selected one";
            labelEdit7.Location = new System.Drawing.Point(14, 44);
            labelEdit7.Name = "labelEdit7";
            labelEdit7.Size = new System.Drawing.Size(340, 20);
            // 
            // swtchIncludeSubFolders
            // 
            swtchIncludeSubFolders.Location = new System.Drawing.Point(386, 44);
            swtchIncludeSubFolders.Name = "swtchIncludeSubFolders";
            swtchIncludeSubFolders.Size = new System.Drawing.Size(48, 20);
            swtchIncludeSubFolders.CheckedChanged += swtchIncludeSubFolders_CheckedChanged;
            // 
            // btnStartFullScan
            // 
            btnStartFullScan.Controls.Add(lblStartFullScan);
            btnStartFullScan.Controls.Add(lblBeginScanningSelectedFolder);
            btnStartFullScan.TextButton = string.Empty;
            btnStartFullScan.Location = new System.Drawing.Point(80, 372);
            btnStartFullScan.Name = "btnStartFullScan";
            btnStartFullScan.Size = new System.Drawing.Size(440, 80);
            btnStartFullScan.Click += btnStartFullScan_Click;
            // 
            // lblStartFullScan
            // 
            lblStartFullScan.Font = new System.Drawing.Font("Segoe UI", 13F, System.Drawing.FontStyle.Bold);
            lblStartFullScan.Text = "Step 3 - Start Full Scan";
            lblStartFullScan.Location = new System.Drawing.Point(110, 10);
            lblStartFullScan.Name = "lblStartFullScan";
            lblStartFullScan.Size = new System.Drawing.Size(300, 26);
            lblStartFullScan.Click += lblStartFullScan_Click;
            // 
            // lblBeginScanningSelectedFolder
            // 
            lblBeginScanningSelectedFolder.Text = "Begin scanning the selected folder";
            lblBeginScanningSelectedFolder.Location = new System.Drawing.Point(100, 40);
            lblBeginScanningSelectedFolder.Name = "lblBeginScanningSelectedFolder";
            lblBeginScanningSelectedFolder.Size = new System.Drawing.Size(320, 20);
            lblBeginScanningSelectedFolder.Click += lblBeginScanningSelectedFolder_Click;
            // 
            // progressBar
            // 
            progressBar.Location = new System.Drawing.Point(534, 382);
            progressBar.Name = "progressBar";
            progressBar.Size = new System.Drawing.Size(450, 20);
            // 
            // lblInfoMessage
            // 
            lblInfoMessage.Location = new System.Drawing.Point(534, 410);
            lblInfoMessage.Name = "lblInfoMessage";
            lblInfoMessage.Size = new System.Drawing.Size(450, 40);
            // 
            // label1
            // 
            label1.ForeColor = System.Drawing.Color.White;
            label1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            label1.Text = "Activity log";
            label1.Location = new System.Drawing.Point(80, 462);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(300, 20);
            // 
            // pnlLoggingPanelBottom
            // 
            pnlLoggingPanelBottom.Controls.Add(txtTextBoxLogger);
            pnlLoggingPanelBottom.Location = new System.Drawing.Point(80, 484);
            pnlLoggingPanelBottom.Name = "pnlLoggingPanelBottom";
            pnlLoggingPanelBottom.Size = new System.Drawing.Size(620, 226);
            // 
            // txtTextBoxLogger
            // 
            txtTextBoxLogger.BackColor = System.Drawing.Color.FromArgb(11, 20, 38);
            txtTextBoxLogger.ForeColor = System.Drawing.Color.White;
            txtTextBoxLogger.BorderStyle = System.Windows.Forms.BorderStyle.None;
            txtTextBoxLogger.ReadOnly = true;
            txtTextBoxLogger.Location = new System.Drawing.Point(8, 8);
            txtTextBoxLogger.Name = "txtTextBoxLogger";
            txtTextBoxLogger.Size = new System.Drawing.Size(604, 210);
            // 
            // pnlLoggingOptions
            // 
            pnlLoggingOptions.Controls.Add(pictureBox7);
            pnlLoggingOptions.Controls.Add(labelEdit8);
            pnlLoggingOptions.Controls.Add(switchVerboseLogs);
            pnlLoggingOptions.Controls.Add(labelEdit13);
            pnlLoggingOptions.Controls.Add(swtchAutoOpenGallery);
            pnlLoggingOptions.Controls.Add(labelEdit9);
            pnlLoggingOptions.Controls.Add(chkIsGPUEnabled);
            pnlLoggingOptions.Location = new System.Drawing.Point(710, 484);
            pnlLoggingOptions.Name = "pnlLoggingOptions";
            pnlLoggingOptions.Size = new System.Drawing.Size(274, 110);
            // 
            // pictureBox7
            // 
            pictureBox7.Image = ImageClassifierForm.Properties.Resources.Live;
            pictureBox7.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            pictureBox7.Location = new System.Drawing.Point(10, 10);
            pictureBox7.Name = "pictureBox7";
            pictureBox7.Size = new System.Drawing.Size(32, 32);
            // 
            // labelEdit8
            // 
            labelEdit8.Text = "Verbose logging";
            labelEdit8.Location = new System.Drawing.Point(50, 12);
            labelEdit8.Name = "labelEdit8";
            labelEdit8.Size = new System.Drawing.Size(150, 20);
            // 
            // switchVerboseLogs
            // 
            switchVerboseLogs.Location = new System.Drawing.Point(212, 12);
            switchVerboseLogs.Name = "switchVerboseLogs";
            switchVerboseLogs.Size = new System.Drawing.Size(48, 20);
            switchVerboseLogs.CheckedChanged += switchVerboseLogs_CheckedChanged;
            // 
            // labelEdit13
            // 
            labelEdit13.Text = "Auto-open gallery";
            labelEdit13.Location = new System.Drawing.Point(50, 44);
            labelEdit13.Name = "labelEdit13";
            labelEdit13.Size = new System.Drawing.Size(150, 20);
            // 
            // swtchAutoOpenGallery
            // 
            swtchAutoOpenGallery.Location = new System.Drawing.Point(212, 44);
            swtchAutoOpenGallery.Name = "swtchAutoOpenGallery";
            swtchAutoOpenGallery.Size = new System.Drawing.Size(48, 20);
            swtchAutoOpenGallery.CheckedChanged += swtchAutoOpenGallery_CheckedChanged;
            // 
            // labelEdit9
            // 
            labelEdit9.Text = "GPU acceleration";
            labelEdit9.Location = new System.Drawing.Point(50, 76);
            labelEdit9.Name = "labelEdit9";
            labelEdit9.Size = new System.Drawing.Size(150, 20);
            // 
            // chkIsGPUEnabled
            // 
            chkIsGPUEnabled.Location = new System.Drawing.Point(224, 74);
            chkIsGPUEnabled.Name = "chkIsGPUEnabled";
            chkIsGPUEnabled.Size = new System.Drawing.Size(24, 24);
            // 
            // pnlAPIActivation
            // 
            pnlAPIActivation.Controls.Add(pictureBox8);
            pnlAPIActivation.Controls.Add(lblActivateAPI);
            pnlAPIActivation.Controls.Add(swtchAPIActivationToggle);
            pnlAPIActivation.Controls.Add(lblCurrentAPIStatus);
            pnlAPIActivation.Controls.Add(imgAPIRunning);
            pnlAPIActivation.Location = new System.Drawing.Point(710, 600);
            pnlAPIActivation.Name = "pnlAPIActivation";
            pnlAPIActivation.Size = new System.Drawing.Size(274, 110);
            // 
            // pictureBox8
            // 
            pictureBox8.Image = ImageClassifierForm.Properties.Resources.Connect;
            pictureBox8.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            pictureBox8.Location = new System.Drawing.Point(10, 10);
            pictureBox8.Name = "pictureBox8";
            pictureBox8.Size = new System.Drawing.Size(32, 32);
            // 
            // lblActivateAPI
            // 
            lblActivateAPI.Text = "REST API";
            lblActivateAPI.Location = new System.Drawing.Point(50, 12);
            lblActivateAPI.Name = "lblActivateAPI";
            lblActivateAPI.Size = new System.Drawing.Size(150, 20);
            // 
            // swtchAPIActivationToggle
            // 
            swtchAPIActivationToggle.Location = new System.Drawing.Point(212, 12);
            swtchAPIActivationToggle.Name = "swtchAPIActivationToggle";
            swtchAPIActivationToggle.Size = new System.Drawing.Size(48, 20);
            // 
            // lblCurrentAPIStatus
            // 
            lblCurrentAPIStatus.Text = "API is currently inactive. Toggle to enable REST service calls";
            lblCurrentAPIStatus.Location = new System.Drawing.Point(10, 46);
            lblCurrentAPIStatus.Name = "lblCurrentAPIStatus";
            lblCurrentAPIStatus.Size = new System.Drawing.Size(220, 50);
            // 
            // imgAPIRunning
            // 
            imgAPIRunning.Image = ImageClassifierForm.Properties.Resources.Live;
            imgAPIRunning.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            imgAPIRunning.Location = new System.Drawing.Point(236, 72);
            imgAPIRunning.Name = "imgAPIRunning";
            imgAPIRunning.Size = new System.Drawing.Size(24, 24);
            // 
            // Defender
            // 
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            BackColor = System.Drawing.Color.FromArgb(11, 20, 38);
            ClientSize = new System.Drawing.Size(1000, 720);
            Controls.Add(lostPanel1);
            Controls.Add(lostPanel2);
            Controls.Add(panelSelectFolder);
            Controls.Add(lostBorderPanel1);
            Controls.Add(lblSelectedFolderHeader);
            Controls.Add(lblSelectedFolder);
            Controls.Add(pnlScanOptions);
            Controls.Add(pnlIncludeSubfolders);
            Controls.Add(btnStartFullScan);
            Controls.Add(progressBar);
            Controls.Add(lblInfoMessage);
            Controls.Add(label1);
            Controls.Add(pnlLoggingPanelBottom);
            Controls.Add(pnlLoggingOptions);
            Controls.Add(pnlAPIActivation);
            Font = new System.Drawing.Font("Segoe UI", 9F);
            Image = ImageClassifierForm.Properties.Resources.Guard;
            MaximizeBox = false;
            Name = "Defender";
            Sizable = false;
            FormClosing += Defender_FormClosing;
            Load += Defender_Load;
            lostPanel1.ResumeLayout(false);
            lostPanel2.ResumeLayout(false);
            panelSelectFolder.ResumeLayout(false);
            lostBorderPanel1.ResumeLayout(false);
            pnlScanOptions.ResumeLayout(false);
            pnlIncludeSubfolders.ResumeLayout(false);
            btnStartFullScan.ResumeLayout(false);
            pnlLoggingPanelBottom.ResumeLayout(false);
            pnlLoggingOptions.ResumeLayout(false);
            pnlAPIActivation.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}

// Namespaces the Defender files name without using their types.
namespace ReaLTaiizor.Child.Gauge
{
}

namespace ReaLTaiizor.Util
{
}
