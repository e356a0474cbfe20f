namespace RUNEDITS_NET
{
    partial class ReportOptionsDlg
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
            this.textBoxReportFileName = new System.Windows.Forms.TextBox();
            this.textBoxReportTitle = new System.Windows.Forms.TextBox();
            this.textBoxReportSubtitle = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxErrorRecords = new System.Windows.Forms.TextBox();
            this.textBoxTotalErrors = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.checkBoxOmitZeroCounts = new System.Windows.Forms.CheckBox();
            this.buttonGenerateReport = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.comboBoxReportFormat = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.groupBoxReportStyles = new System.Windows.Forms.GroupBox();
            this.radioButtonCombined = new System.Windows.Forms.RadioButton();
            this.radioButtonSummary = new System.Windows.Forms.RadioButton();
            this.radioButtonDetailed = new System.Windows.Forms.RadioButton();
            this.label7 = new System.Windows.Forms.Label();
            this.numericUpDownLinesPerPage = new System.Windows.Forms.NumericUpDown();
            this.textBoxRecordsWritten = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.textBoxReportStart = new System.Windows.Forms.TextBox();
            this.textBoxReportEnd = new System.Windows.Forms.TextBox();
            this.groupBoxReportStyles.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLinesPerPage)).BeginInit();
            this.SuspendLayout();
            // 
            // textBoxReportFileName
            // 
            this.textBoxReportFileName.Location = new System.Drawing.Point(13, 33);
            this.textBoxReportFileName.Name = "textBoxReportFileName";
            this.textBoxReportFileName.Size = new System.Drawing.Size(663, 20);
            this.textBoxReportFileName.TabIndex = 0;
            // 
            // textBoxReportTitle
            // 
            this.textBoxReportTitle.Location = new System.Drawing.Point(13, 81);
            this.textBoxReportTitle.Name = "textBoxReportTitle";
            this.textBoxReportTitle.Size = new System.Drawing.Size(663, 20);
            this.textBoxReportTitle.TabIndex = 1;
            // 
            // textBoxReportSubtitle
            // 
            this.textBoxReportSubtitle.Location = new System.Drawing.Point(13, 128);
            this.textBoxReportSubtitle.Name = "textBoxReportSubtitle";
            this.textBoxReportSubtitle.Size = new System.Drawing.Size(663, 20);
            this.textBoxReportSubtitle.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(89, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Report File Name";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(13, 65);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(62, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Report Title";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 112);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(77, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Report Subtitle";
            // 
            // textBoxErrorRecords
            // 
            this.textBoxErrorRecords.Location = new System.Drawing.Point(710, 33);
            this.textBoxErrorRecords.Name = "textBoxErrorRecords";
            this.textBoxErrorRecords.ReadOnly = true;
            this.textBoxErrorRecords.Size = new System.Drawing.Size(100, 20);
            this.textBoxErrorRecords.TabIndex = 6;
            this.textBoxErrorRecords.TabStop = false;
            // 
            // textBoxTotalErrors
            // 
            this.textBoxTotalErrors.Location = new System.Drawing.Point(710, 81);
            this.textBoxTotalErrors.Name = "textBoxTotalErrors";
            this.textBoxTotalErrors.ReadOnly = true;
            this.textBoxTotalErrors.Size = new System.Drawing.Size(100, 20);
            this.textBoxTotalErrors.TabIndex = 7;
            this.textBoxTotalErrors.TabStop = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(711, 15);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(99, 13);
            this.label4.TabIndex = 8;
            this.label4.Text = "Records with Errors";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(719, 56);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(82, 13);
            this.label5.TabIndex = 9;
            this.label5.Text = "Total Messages";
            // 
            // checkBoxOmitZeroCounts
            // 
            this.checkBoxOmitZeroCounts.AutoSize = true;
            this.checkBoxOmitZeroCounts.Location = new System.Drawing.Point(633, 246);
            this.checkBoxOmitZeroCounts.Name = "checkBoxOmitZeroCounts";
            this.checkBoxOmitZeroCounts.Size = new System.Drawing.Size(177, 17);
            this.checkBoxOmitZeroCounts.TabIndex = 8;
            this.checkBoxOmitZeroCounts.Text = "Omit Zero Counts from Summary";
            this.checkBoxOmitZeroCounts.UseVisualStyleBackColor = true;
            // 
            // buttonGenerateReport
            // 
            this.buttonGenerateReport.Location = new System.Drawing.Point(324, 279);
            this.buttonGenerateReport.Name = "buttonGenerateReport";
            this.buttonGenerateReport.Size = new System.Drawing.Size(141, 23);
            this.buttonGenerateReport.TabIndex = 9;
            this.buttonGenerateReport.Text = "Generate Report";
            this.buttonGenerateReport.UseVisualStyleBackColor = true;
            this.buttonGenerateReport.Click += new System.EventHandler(this.buttonGenerateReport_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new System.Drawing.Point(502, 279);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 10;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // comboBoxReportFormat
            // 
            this.comboBoxReportFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxReportFormat.FormattingEnabled = true;
            this.comboBoxReportFormat.Location = new System.Drawing.Point(13, 190);
            this.comboBoxReportFormat.Name = "comboBoxReportFormat";
            this.comboBoxReportFormat.Size = new System.Drawing.Size(121, 21);
            this.comboBoxReportFormat.TabIndex = 3;
            this.comboBoxReportFormat.SelectedIndexChanged += new System.EventHandler(this.comboBoxReportFormat_SelectedIndexChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(13, 171);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(74, 13);
            this.label6.TabIndex = 14;
            this.label6.Text = "Report Format";
            // 
            // groupBoxReportStyles
            // 
            this.groupBoxReportStyles.Controls.Add(this.radioButtonCombined);
            this.groupBoxReportStyles.Controls.Add(this.radioButtonSummary);
            this.groupBoxReportStyles.Controls.Add(this.radioButtonDetailed);
            this.groupBoxReportStyles.Location = new System.Drawing.Point(177, 171);
            this.groupBoxReportStyles.Name = "groupBoxReportStyles";
            this.groupBoxReportStyles.Size = new System.Drawing.Size(227, 92);
            this.groupBoxReportStyles.TabIndex = 4;
            this.groupBoxReportStyles.TabStop = false;
            this.groupBoxReportStyles.Text = "Report Styles";
            // 
            // radioButtonCombined
            // 
            this.radioButtonCombined.AutoSize = true;
            this.radioButtonCombined.Location = new System.Drawing.Point(7, 68);
            this.radioButtonCombined.Name = "radioButtonCombined";
            this.radioButtonCombined.Size = new System.Drawing.Size(72, 17);
            this.radioButtonCombined.TabIndex = 2;
            this.radioButtonCombined.TabStop = true;
            this.radioButtonCombined.Text = "Combined";
            this.radioButtonCombined.UseVisualStyleBackColor = true;
            this.radioButtonCombined.CheckedChanged += new System.EventHandler(this.radioButtonCombined_CheckedChanged);
            // 
            // radioButtonSummary
            // 
            this.radioButtonSummary.AutoSize = true;
            this.radioButtonSummary.Location = new System.Drawing.Point(7, 44);
            this.radioButtonSummary.Name = "radioButtonSummary";
            this.radioButtonSummary.Size = new System.Drawing.Size(68, 17);
            this.radioButtonSummary.TabIndex = 1;
            this.radioButtonSummary.TabStop = true;
            this.radioButtonSummary.Text = "Summary";
            this.radioButtonSummary.UseVisualStyleBackColor = true;
            this.radioButtonSummary.CheckedChanged += new System.EventHandler(this.radioButtonSummary_CheckedChanged);
            // 
            // radioButtonDetailed
            // 
            this.radioButtonDetailed.AutoSize = true;
            this.radioButtonDetailed.Location = new System.Drawing.Point(7, 20);
            this.radioButtonDetailed.Name = "radioButtonDetailed";
            this.radioButtonDetailed.Size = new System.Drawing.Size(64, 17);
            this.radioButtonDetailed.TabIndex = 0;
            this.radioButtonDetailed.TabStop = true;
            this.radioButtonDetailed.Text = "Detailed";
            this.radioButtonDetailed.UseVisualStyleBackColor = true;
            this.radioButtonDetailed.CheckedChanged += new System.EventHandler(this.radioButtonDetailed_CheckedChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(456, 171);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(79, 13);
            this.label7.TabIndex = 17;
            this.label7.Text = "Lines Per Page";
            // 
            // numericUpDownLinesPerPage
            // 
            this.numericUpDownLinesPerPage.Location = new System.Drawing.Point(459, 191);
            this.numericUpDownLinesPerPage.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numericUpDownLinesPerPage.Name = "numericUpDownLinesPerPage";
            this.numericUpDownLinesPerPage.Size = new System.Drawing.Size(52, 20);
            this.numericUpDownLinesPerPage.TabIndex = 5;
            this.numericUpDownLinesPerPage.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            // 
            // textBoxRecordsWritten
            // 
            this.textBoxRecordsWritten.Location = new System.Drawing.Point(103, 279);
            this.textBoxRecordsWritten.Name = "textBoxRecordsWritten";
            this.textBoxRecordsWritten.ReadOnly = true;
            this.textBoxRecordsWritten.Size = new System.Drawing.Size(100, 20);
            this.textBoxRecordsWritten.TabIndex = 19;
            this.textBoxRecordsWritten.TabStop = false;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(13, 281);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(84, 13);
            this.label8.TabIndex = 20;
            this.label8.Text = "Records Written";
            // 
            // backgroundWorker
            // 
            this.backgroundWorker.WorkerReportsProgress = true;
            this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);
            this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
            this.backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker_ProgressChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(589, 171);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(105, 13);
            this.label9.TabIndex = 21;
            this.label9.Text = "Start At Error Record";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(577, 205);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(117, 13);
            this.label10.TabIndex = 22;
            this.label10.Text = "Stop After Error Record";
            // 
            // textBoxReportStart
            // 
            this.textBoxReportStart.Location = new System.Drawing.Point(710, 167);
            this.textBoxReportStart.Name = "textBoxReportStart";
            this.textBoxReportStart.Size = new System.Drawing.Size(100, 20);
            this.textBoxReportStart.TabIndex = 6;
            // 
            // textBoxReportEnd
            // 
            this.textBoxReportEnd.Location = new System.Drawing.Point(710, 202);
            this.textBoxReportEnd.Name = "textBoxReportEnd";
            this.textBoxReportEnd.Size = new System.Drawing.Size(100, 20);
            this.textBoxReportEnd.TabIndex = 7;
            // 
            // ReportOptionsDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(822, 314);
            this.Controls.Add(this.textBoxReportEnd);
            this.Controls.Add(this.textBoxReportStart);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.textBoxRecordsWritten);
            this.Controls.Add(this.numericUpDownLinesPerPage);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.groupBoxReportStyles);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.comboBoxReportFormat);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonGenerateReport);
            this.Controls.Add(this.checkBoxOmitZeroCounts);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.textBoxTotalErrors);
            this.Controls.Add(this.textBoxErrorRecords);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxReportSubtitle);
            this.Controls.Add(this.textBoxReportTitle);
            this.Controls.Add(this.textBoxReportFileName);
            this.Name = "ReportOptionsDlg";
            this.Text = "Report Options";
            this.groupBoxReportStyles.ResumeLayout(false);
            this.groupBoxReportStyles.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLinesPerPage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.TextBox textBoxReportFileName;
        public System.Windows.Forms.TextBox textBoxReportTitle;
        public System.Windows.Forms.TextBox textBoxReportSubtitle;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.TextBox textBoxErrorRecords;
        public System.Windows.Forms.TextBox textBoxTotalErrors;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        public System.Windows.Forms.CheckBox checkBoxOmitZeroCounts;
        private System.Windows.Forms.Button buttonGenerateReport;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.GroupBox groupBoxReportStyles;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.NumericUpDown numericUpDownLinesPerPage;
        private System.Windows.Forms.TextBox textBoxRecordsWritten;
        private System.Windows.Forms.Label label8;
        private System.ComponentModel.BackgroundWorker backgroundWorker;
        public System.Windows.Forms.ComboBox comboBoxReportFormat;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        public System.Windows.Forms.TextBox textBoxReportStart;
        public System.Windows.Forms.TextBox textBoxReportEnd;
        public System.Windows.Forms.RadioButton radioButtonCombined;
        public System.Windows.Forms.RadioButton radioButtonSummary;
        public System.Windows.Forms.RadioButton radioButtonDetailed;
    }
}
