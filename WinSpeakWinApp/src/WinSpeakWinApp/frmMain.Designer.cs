namespace WinSpeakWinApp
{
    partial class frmMain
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.transcribeAudioFIleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.processPastedTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.quitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.processTextInClipboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearOutputToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.optionsDialog = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.filesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editPromptsFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editOptionsFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
            this.resetConfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.webSiteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.licenseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.privacyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.checkForUpdateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.debugToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.reProcessPreviousRecordingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showLastAudioFileNameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.audioTestFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tmrRecord = new System.Windows.Forms.Timer(this.components);
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.tmrStopRecording = new System.Windows.Forms.Timer(this.components);
            this.tmrRecordingTimeOut = new System.Windows.Forms.Timer(this.components);
            this.tmrReprocess = new System.Windows.Forms.Timer(this.components);
            this.butRecord = new System.Windows.Forms.Button();
            this.butCancelRecording = new System.Windows.Forms.Button();
            this.tmrInitializeApp = new System.Windows.Forms.Timer(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkPublishAsAudio = new System.Windows.Forms.CheckBox();
            this.chkGenerateTitle = new System.Windows.Forms.CheckBox();
            this.chkGenerateDocument = new System.Windows.Forms.CheckBox();
            this.chkGenerateBulletPoints = new System.Windows.Forms.CheckBox();
            this.chkPublishAsText = new System.Windows.Forms.CheckBox();
            this.chkTranslate = new System.Windows.Forms.CheckBox();
            this.chkSummerize = new System.Windows.Forms.CheckBox();
            this.chkImprove = new System.Windows.Forms.CheckBox();
            this.butProcessTextInClipBoard = new System.Windows.Forms.Button();
            this.txtBoxUser = new System.Windows.Forms.RichTextBox();
            this.menuStrip1.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem,
            this.debugToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1118, 28);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.transcribeAudioFIleToolStripMenuItem,
            this.processPastedTextToolStripMenuItem,
            this.toolStripMenuItem2,
            this.quitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(44, 24);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // transcribeAudioFIleToolStripMenuItem
            // 
            this.transcribeAudioFIleToolStripMenuItem.Name = "transcribeAudioFIleToolStripMenuItem";
            this.transcribeAudioFIleToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.transcribeAudioFIleToolStripMenuItem.Size = new System.Drawing.Size(269, 24);
            this.transcribeAudioFIleToolStripMenuItem.Text = "Transcribe Audio File";
            this.transcribeAudioFIleToolStripMenuItem.Click += new System.EventHandler(this.transcribeAudioFIleToolStripMenuItem_Click);
            // 
            // processPastedTextToolStripMenuItem
            // 
            this.processPastedTextToolStripMenuItem.Name = "processPastedTextToolStripMenuItem";
            this.processPastedTextToolStripMenuItem.Size = new System.Drawing.Size(269, 24);
            this.processPastedTextToolStripMenuItem.Text = "Process pasted text";
            this.processPastedTextToolStripMenuItem.Visible = false;
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(266, 6);
            // 
            // quitToolStripMenuItem
            // 
            this.quitToolStripMenuItem.Name = "quitToolStripMenuItem";
            this.quitToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Q)));
            this.quitToolStripMenuItem.Size = new System.Drawing.Size(269, 24);
            this.quitToolStripMenuItem.Text = "Quit";
            this.quitToolStripMenuItem.Click += new System.EventHandler(this.quitToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.processTextInClipboardToolStripMenuItem,
            this.clearOutputToolStripMenuItem,
            this.toolStripMenuItem3,
            this.optionsDialog,
            this.toolStripMenuItem4,
            this.filesToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(56, 24);
            this.toolsToolStripMenuItem.Text = "Tools";
            // 
            // processTextInClipboardToolStripMenuItem
            // 
            this.processTextInClipboardToolStripMenuItem.Name = "processTextInClipboardToolStripMenuItem";
            this.processTextInClipboardToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.processTextInClipboardToolStripMenuItem.Size = new System.Drawing.Size(295, 24);
            this.processTextInClipboardToolStripMenuItem.Text = "Process Text In Clipboard";
            this.processTextInClipboardToolStripMenuItem.Click += new System.EventHandler(this.processTextInClipboardToolStripMenuItem_Click);
            // 
            // clearOutputToolStripMenuItem
            // 
            this.clearOutputToolStripMenuItem.Name = "clearOutputToolStripMenuItem";
            this.clearOutputToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F6;
            this.clearOutputToolStripMenuItem.Size = new System.Drawing.Size(295, 24);
            this.clearOutputToolStripMenuItem.Text = "Clear Output";
            this.clearOutputToolStripMenuItem.Click += new System.EventHandler(this.clearOutputToolStripMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(292, 6);
            // 
            // optionsDialog
            // 
            this.optionsDialog.Name = "optionsDialog";
            this.optionsDialog.Size = new System.Drawing.Size(295, 24);
            this.optionsDialog.Text = "Options";
            this.optionsDialog.Click += new System.EventHandler(this.optionsDialog_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(292, 6);
            // 
            // filesToolStripMenuItem
            // 
            this.filesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editOptionsFileToolStripMenuItem,
            this.editPromptsFileToolStripMenuItem,
            this.toolStripMenuItem6,
            this.resetConfigurationToolStripMenuItem});
            this.filesToolStripMenuItem.Name = "filesToolStripMenuItem";
            this.filesToolStripMenuItem.Size = new System.Drawing.Size(295, 24);
            this.filesToolStripMenuItem.Text = "Files";
            // 
            // editPromptsFileToolStripMenuItem
            // 
            this.editPromptsFileToolStripMenuItem.Name = "editPromptsFileToolStripMenuItem";
            this.editPromptsFileToolStripMenuItem.Size = new System.Drawing.Size(209, 24);
            this.editPromptsFileToolStripMenuItem.Text = "Edit Prompts File";
            this.editPromptsFileToolStripMenuItem.Click += new System.EventHandler(this.editPromptsFileToolStripMenuItem_Click);
            // 
            // editOptionsFileToolStripMenuItem
            // 
            this.editOptionsFileToolStripMenuItem.Name = "editOptionsFileToolStripMenuItem";
            this.editOptionsFileToolStripMenuItem.Size = new System.Drawing.Size(209, 24);
            this.editOptionsFileToolStripMenuItem.Text = "Edit Options File";
            this.editOptionsFileToolStripMenuItem.Click += new System.EventHandler(this.editOptionsFileToolStripMenuItem_Click);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(206, 6);
            // 
            // resetConfigurationToolStripMenuItem
            // 
            this.resetConfigurationToolStripMenuItem.Name = "resetConfigurationToolStripMenuItem";
            this.resetConfigurationToolStripMenuItem.Size = new System.Drawing.Size(209, 24);
            this.resetConfigurationToolStripMenuItem.Text = "Reset Configuration";
            this.resetConfigurationToolStripMenuItem.Click += new System.EventHandler(this.resetConfigurationToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.webSiteToolStripMenuItem,
            this.licenseToolStripMenuItem,
            this.privacyToolStripMenuItem,
            this.toolStripMenuItem5,
            this.checkForUpdateToolStripMenuItem,
            this.toolStripMenuItem1,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(53, 24);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // webSiteToolStripMenuItem
            // 
            this.webSiteToolStripMenuItem.Name = "webSiteToolStripMenuItem";
            this.webSiteToolStripMenuItem.Size = new System.Drawing.Size(195, 24);
            this.webSiteToolStripMenuItem.Text = "Web Site";
            this.webSiteToolStripMenuItem.Click += new System.EventHandler(this.webSiteToolStripMenuItem_Click);
            // 
            // licenseToolStripMenuItem
            // 
            this.licenseToolStripMenuItem.Name = "licenseToolStripMenuItem";
            this.licenseToolStripMenuItem.Size = new System.Drawing.Size(195, 24);
            this.licenseToolStripMenuItem.Text = "License";
            this.licenseToolStripMenuItem.Click += new System.EventHandler(this.licenseToolStripMenuItem_Click);
            // 
            // privacyToolStripMenuItem
            // 
            this.privacyToolStripMenuItem.Name = "privacyToolStripMenuItem";
            this.privacyToolStripMenuItem.Size = new System.Drawing.Size(195, 24);
            this.privacyToolStripMenuItem.Text = "Privacy";
            this.privacyToolStripMenuItem.Click += new System.EventHandler(this.privacyToolStripMenuItem_Click);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(192, 6);
            // 
            // checkForUpdateToolStripMenuItem
            // 
            this.checkForUpdateToolStripMenuItem.Name = "checkForUpdateToolStripMenuItem";
            this.checkForUpdateToolStripMenuItem.Size = new System.Drawing.Size(195, 24);
            this.checkForUpdateToolStripMenuItem.Text = "Check For Update";
            this.checkForUpdateToolStripMenuItem.Click += new System.EventHandler(this.checkForUpdateToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(192, 6);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(195, 24);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // debugToolStripMenuItem
            // 
            this.debugToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.reProcessPreviousRecordingToolStripMenuItem,
            this.showLastAudioFileNameToolStripMenuItem,
            this.audioTestFileToolStripMenuItem});
            this.debugToolStripMenuItem.Name = "debugToolStripMenuItem";
            this.debugToolStripMenuItem.Size = new System.Drawing.Size(66, 24);
            this.debugToolStripMenuItem.Text = "Debug";
            // 
            // reProcessPreviousRecordingToolStripMenuItem
            // 
            this.reProcessPreviousRecordingToolStripMenuItem.Name = "reProcessPreviousRecordingToolStripMenuItem";
            this.reProcessPreviousRecordingToolStripMenuItem.Size = new System.Drawing.Size(282, 24);
            this.reProcessPreviousRecordingToolStripMenuItem.Text = "Re-Process previous Recording";
            this.reProcessPreviousRecordingToolStripMenuItem.Click += new System.EventHandler(this.reProcessPreviousRecordingToolStripMenuItem_Click);
            // 
            // showLastAudioFileNameToolStripMenuItem
            // 
            this.showLastAudioFileNameToolStripMenuItem.Name = "showLastAudioFileNameToolStripMenuItem";
            this.showLastAudioFileNameToolStripMenuItem.Size = new System.Drawing.Size(282, 24);
            this.showLastAudioFileNameToolStripMenuItem.Text = "Show Last Audio File _name";
            this.showLastAudioFileNameToolStripMenuItem.Click += new System.EventHandler(this.showLastAudioFileNameToolStripMenuItem_Click);
            // 
            // audioTestFileToolStripMenuItem
            // 
            this.audioTestFileToolStripMenuItem.Name = "audioTestFileToolStripMenuItem";
            this.audioTestFileToolStripMenuItem.Size = new System.Drawing.Size(282, 24);
            this.audioTestFileToolStripMenuItem.Text = "Audio Test File";
            this.audioTestFileToolStripMenuItem.Click += new System.EventHandler(this.audioTestFileToolStripMenuItem_Click);
            // 
            // tmrRecord
            // 
            this.tmrRecord.Interval = 22;
            this.tmrRecord.Tick += new System.EventHandler(this.tmrRecord_Tick);
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            this.statusStrip.Location = new System.Drawing.Point(0, 530);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(1118, 25);
            this.statusStrip.TabIndex = 3;
            this.statusStrip.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(151, 20);
            this.toolStripStatusLabel1.Text = "toolStripStatusLabel1";
            // 
            // tmrStopRecording
            // 
            this.tmrStopRecording.Interval = 22;
            this.tmrStopRecording.Tick += new System.EventHandler(this.tmrStopRecording_Tick);
            // 
            // tmrRecordingTimeOut
            // 
            this.tmrRecordingTimeOut.Interval = 22;
            this.tmrRecordingTimeOut.Tick += new System.EventHandler(this.tmrRecordingTimeOut_Tick);
            // 
            // tmrReprocess
            // 
            this.tmrReprocess.Interval = 2000;
            this.tmrReprocess.Tick += new System.EventHandler(this.tmrReprocess_Tick);
            // 
            // butRecord
            // 
            this.butRecord.Font = new System.Drawing.Font("Consolas", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.butRecord.Location = new System.Drawing.Point(742, 485);
            this.butRecord.Name = "butRecord";
            this.butRecord.Size = new System.Drawing.Size(282, 35);
            this.butRecord.TabIndex = 4;
            this.butRecord.Text = "Record";
            this.butRecord.UseVisualStyleBackColor = true;
            this.butRecord.Click += new System.EventHandler(this.butRecord_Click);
            // 
            // butCancelRecording
            // 
            this.butCancelRecording.Font = new System.Drawing.Font("Consolas", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.butCancelRecording.Location = new System.Drawing.Point(1030, 485);
            this.butCancelRecording.Name = "butCancelRecording";
            this.butCancelRecording.Size = new System.Drawing.Size(81, 35);
            this.butCancelRecording.TabIndex = 5;
            this.butCancelRecording.Text = "Cancel";
            this.butCancelRecording.UseVisualStyleBackColor = true;
            this.butCancelRecording.Visible = false;
            // 
            // tmrInitializeApp
            // 
            this.tmrInitializeApp.Interval = 20;
            this.tmrInitializeApp.Tick += new System.EventHandler(this.tmrInitializeApp_Tick);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkPublishAsAudio);
            this.groupBox1.Controls.Add(this.chkGenerateTitle);
            this.groupBox1.Controls.Add(this.chkGenerateDocument);
            this.groupBox1.Controls.Add(this.chkGenerateBulletPoints);
            this.groupBox1.Controls.Add(this.chkPublishAsText);
            this.groupBox1.Controls.Add(this.chkTranslate);
            this.groupBox1.Controls.Add(this.chkSummerize);
            this.groupBox1.Controls.Add(this.chkImprove);
            this.groupBox1.Location = new System.Drawing.Point(4, 432);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(693, 95);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Workflow:";
            // 
            // chkPublishAsAudio
            // 
            this.chkPublishAsAudio.AutoSize = true;
            this.chkPublishAsAudio.Font = new System.Drawing.Font("Consolas", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkPublishAsAudio.Location = new System.Drawing.Point(356, 45);
            this.chkPublishAsAudio.Name = "chkPublishAsAudio";
            this.chkPublishAsAudio.Size = new System.Drawing.Size(307, 23);
            this.chkPublishAsAudio.TabIndex = 7;
            this.chkPublishAsAudio.Text = "Publish As HTML Page With Audio";
            this.chkPublishAsAudio.UseVisualStyleBackColor = true;
            this.chkPublishAsAudio.CheckedChanged += new System.EventHandler(this.chkPublishAsAudio_CheckedChanged);
            // 
            // chkGenerateTitle
            // 
            this.chkGenerateTitle.AutoSize = true;
            this.chkGenerateTitle.Font = new System.Drawing.Font("Consolas", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkGenerateTitle.Location = new System.Drawing.Point(271, 19);
            this.chkGenerateTitle.Name = "chkGenerateTitle";
            this.chkGenerateTitle.Size = new System.Drawing.Size(154, 23);
            this.chkGenerateTitle.TabIndex = 6;
            this.chkGenerateTitle.Text = "Generate Title";
            this.chkGenerateTitle.UseVisualStyleBackColor = true;
            this.chkGenerateTitle.CheckedChanged += new System.EventHandler(this.chkGenerateTitle_CheckedChanged);
            // 
            // chkGenerateDocument
            // 
            this.chkGenerateDocument.AutoSize = true;
            this.chkGenerateDocument.Font = new System.Drawing.Font("Consolas", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkGenerateDocument.Location = new System.Drawing.Point(6, 72);
            this.chkGenerateDocument.Name = "chkGenerateDocument";
            this.chkGenerateDocument.Size = new System.Drawing.Size(181, 23);
            this.chkGenerateDocument.TabIndex = 5;
            this.chkGenerateDocument.Text = "Generate Document";
            this.chkGenerateDocument.UseVisualStyleBackColor = true;
            this.chkGenerateDocument.CheckedChanged += new System.EventHandler(this.chkGenerateDocument_CheckedChanged);
            // 
            // chkGenerateBulletPoints
            // 
            this.chkGenerateBulletPoints.AutoSize = true;
            this.chkGenerateBulletPoints.Font = new System.Drawing.Font("Consolas", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkGenerateBulletPoints.Location = new System.Drawing.Point(518, 19);
            this.chkGenerateBulletPoints.Name = "chkGenerateBulletPoints";
            this.chkGenerateBulletPoints.Size = new System.Drawing.Size(145, 23);
            this.chkGenerateBulletPoints.TabIndex = 4;
            this.chkGenerateBulletPoints.Text = "Bullet Points";
            this.chkGenerateBulletPoints.UseVisualStyleBackColor = true;
            this.chkGenerateBulletPoints.CheckedChanged += new System.EventHandler(this.chkGenerateBulletPoints_CheckedChanged);
            // 
            // chkPublishAsText
            // 
            this.chkPublishAsText.AutoSize = true;
            this.chkPublishAsText.Font = new System.Drawing.Font("Consolas", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkPublishAsText.Location = new System.Drawing.Point(138, 45);
            this.chkPublishAsText.Name = "chkPublishAsText";
            this.chkPublishAsText.Size = new System.Drawing.Size(208, 23);
            this.chkPublishAsText.TabIndex = 3;
            this.chkPublishAsText.Text = "Publish As HTML Page";
            this.chkPublishAsText.UseVisualStyleBackColor = true;
            this.chkPublishAsText.CheckStateChanged += new System.EventHandler(this.chkPublish_CheckStateChanged);
            // 
            // chkTranslate
            // 
            this.chkTranslate.AutoSize = true;
            this.chkTranslate.Font = new System.Drawing.Font("Consolas", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkTranslate.Location = new System.Drawing.Point(6, 45);
            this.chkTranslate.Name = "chkTranslate";
            this.chkTranslate.Size = new System.Drawing.Size(109, 23);
            this.chkTranslate.TabIndex = 2;
            this.chkTranslate.Text = "Translate";
            this.chkTranslate.UseVisualStyleBackColor = true;
            this.chkTranslate.CheckStateChanged += new System.EventHandler(this.chkTranslate_CheckStateChanged);
            // 
            // chkSummerize
            // 
            this.chkSummerize.AutoSize = true;
            this.chkSummerize.Font = new System.Drawing.Font("Consolas", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkSummerize.Location = new System.Drawing.Point(138, 19);
            this.chkSummerize.Name = "chkSummerize";
            this.chkSummerize.Size = new System.Drawing.Size(109, 23);
            this.chkSummerize.TabIndex = 1;
            this.chkSummerize.Text = "Summarize";
            this.chkSummerize.UseVisualStyleBackColor = true;
            this.chkSummerize.CheckStateChanged += new System.EventHandler(this.chkSummerize_CheckStateChanged);
            // 
            // chkImprove
            // 
            this.chkImprove.AutoSize = true;
            this.chkImprove.Font = new System.Drawing.Font("Consolas", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkImprove.Location = new System.Drawing.Point(6, 19);
            this.chkImprove.Name = "chkImprove";
            this.chkImprove.Size = new System.Drawing.Size(91, 23);
            this.chkImprove.TabIndex = 0;
            this.chkImprove.Text = "Improve";
            this.chkImprove.UseVisualStyleBackColor = true;
            this.chkImprove.CheckStateChanged += new System.EventHandler(this.chkImprove_CheckStateChanged);
            // 
            // butProcessTextInClipBoard
            // 
            this.butProcessTextInClipBoard.Font = new System.Drawing.Font("Consolas", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.butProcessTextInClipBoard.Location = new System.Drawing.Point(742, 440);
            this.butProcessTextInClipBoard.Name = "butProcessTextInClipBoard";
            this.butProcessTextInClipBoard.Size = new System.Drawing.Size(282, 35);
            this.butProcessTextInClipBoard.TabIndex = 7;
            this.butProcessTextInClipBoard.Text = "Process Text In Clipboard";
            this.butProcessTextInClipBoard.UseVisualStyleBackColor = true;
            this.butProcessTextInClipBoard.Click += new System.EventHandler(this.butProcessTextInClipBoard_Click);
            // 
            // txtBoxUser
            // 
            this.txtBoxUser.Font = new System.Drawing.Font("Consolas", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtBoxUser.Location = new System.Drawing.Point(10, 31);
            this.txtBoxUser.Name = "txtBoxUser";
            this.txtBoxUser.Size = new System.Drawing.Size(1082, 395);
            this.txtBoxUser.TabIndex = 8;
            this.txtBoxUser.Text = "";
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1118, 555);
            this.Controls.Add(this.txtBoxUser);
            this.Controls.Add(this.butProcessTextInClipBoard);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.butCancelRecording);
            this.Controls.Add(this.butRecord);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "WinSpeak";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.Resize += new System.EventHandler(this.frmMain_Resize);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.Timer tmrRecord;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.Timer tmrStopRecording;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clearOutputToolStripMenuItem;
        private System.Windows.Forms.Timer tmrRecordingTimeOut;
        private System.Windows.Forms.ToolStripMenuItem debugToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem reProcessPreviousRecordingToolStripMenuItem;
        private System.Windows.Forms.Timer tmrReprocess;
        private System.Windows.Forms.ToolStripMenuItem optionsDialog;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem filesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editOptionsFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editPromptsFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem quitToolStripMenuItem;
        private System.Windows.Forms.Button butRecord;
        private System.Windows.Forms.Button butCancelRecording;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem licenseToolStripMenuItem;
        private System.Windows.Forms.Timer tmrInitializeApp;
        private System.Windows.Forms.ToolStripMenuItem transcribeAudioFIleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showLastAudioFileNameToolStripMenuItem;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox chkPublishAsText;
        private System.Windows.Forms.CheckBox chkTranslate;
        private System.Windows.Forms.CheckBox chkSummerize;
        private System.Windows.Forms.CheckBox chkImprove;
        private System.Windows.Forms.ToolStripMenuItem processPastedTextToolStripMenuItem;
        private System.Windows.Forms.CheckBox chkGenerateBulletPoints;
        private System.Windows.Forms.CheckBox chkGenerateDocument;
        private System.Windows.Forms.CheckBox chkGenerateTitle;
        private System.Windows.Forms.CheckBox chkPublishAsAudio;
        private System.Windows.Forms.ToolStripMenuItem resetConfigurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem checkForUpdateToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem privacyToolStripMenuItem;
        private System.Windows.Forms.Button butProcessTextInClipBoard;
        private System.Windows.Forms.ToolStripMenuItem processTextInClipboardToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem audioTestFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem webSiteToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
        private System.Windows.Forms.RichTextBox txtBoxUser;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem6;
    }
}
