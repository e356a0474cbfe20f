namespace RUNEDITS_NET
{
    partial class MainForm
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
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxMetafile = new System.Windows.Forms.TextBox();
            this.buttonMetafile = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxDatafile = new System.Windows.Forms.TextBox();
            this.buttonDatafile = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.comboBoxRecordLayout = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxRecordLength = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.textBoxRecordCount = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.checkedListBoxEditSets = new System.Windows.Forms.CheckedListBox();
            this.label7 = new System.Windows.Forms.Label();
            this.checkedListBoxEdits = new System.Windows.Forms.CheckedListBox();
            this.label8 = new System.Windows.Forms.Label();
            this.listViewFields = new System.Windows.Forms.ListView();
            this.label9 = new System.Windows.Forms.Label();
            this.checkedListBoxSortFields = new System.Windows.Forms.CheckedListBox();
            this.checkBoxSkipEmpty = new System.Windows.Forms.CheckBox();
            this.checkBoxSkipFailed = new System.Windows.Forms.CheckBox();
            this.checkBoxSuppressWarnings = new System.Windows.Forms.CheckBox();
            this.checkBoxReportCountsOnly = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.numericUpDownErrorLimit = new System.Windows.Forms.NumericUpDown();
            this.label11 = new System.Windows.Forms.Label();
            this.numericUpDownStartRecord = new System.Windows.Forms.NumericUpDown();
            this.label12 = new System.Windows.Forms.Label();
            this.numericUpDownNumRecords = new System.Windows.Forms.NumericUpDown();
            this.listViewSummary = new System.Windows.Forms.ListView();
            this.label13 = new System.Windows.Forms.Label();
            this.textBoxReportFileName = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.textBoxReportTitle = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.textBoxReportSubtitle = new System.Windows.Forms.TextBox();
            this.buttonRun = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonReport = new System.Windows.Forms.Button();
            this.buttonSaveOptions = new System.Windows.Forms.Button();
            this.buttonLoadOptions = new System.Windows.Forms.Button();
            this.labelProgress = new System.Windows.Forms.Label();
            this.columnHeaderFieldName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderColumn = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderWidth = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderItem = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderKey = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderValue = new System.Windows.Forms.ColumnHeader();
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownErrorLimit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStartRecord)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumRecords)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            this.label1.Text = "Metafile";
            // 
            // textBoxMetafile
            // 
            this.textBoxMetafile.Location = new System.Drawing.Point(100, 12);
            this.textBoxMetafile.Name = "textBoxMetafile";
            this.textBoxMetafile.ReadOnly = true;
            this.textBoxMetafile.Size = new System.Drawing.Size(600, 20);
            this.textBoxMetafile.TabIndex = 1;
            // 
            // buttonMetafile
            // 
            this.buttonMetafile.Location = new System.Drawing.Point(710, 10);
            this.buttonMetafile.Name = "buttonMetafile";
            this.buttonMetafile.Size = new System.Drawing.Size(90, 23);
            this.buttonMetafile.TabIndex = 2;
            this.buttonMetafile.Text = "Open...";
            this.buttonMetafile.UseVisualStyleBackColor = true;
            this.buttonMetafile.Click += new System.EventHandler(this.buttonMetafile_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 43);
            this.label2.Name = "label2";
            this.label2.TabIndex = 3;
            this.label2.Text = "Data File";
            // 
            // textBoxDatafile
            // 
            this.textBoxDatafile.Location = new System.Drawing.Point(100, 40);
            this.textBoxDatafile.Name = "textBoxDatafile";
            this.textBoxDatafile.ReadOnly = true;
            this.textBoxDatafile.Size = new System.Drawing.Size(600, 20);
            this.textBoxDatafile.TabIndex = 4;
            // 
            // buttonDatafile
            // 
            this.buttonDatafile.Location = new System.Drawing.Point(710, 38);
            this.buttonDatafile.Name = "buttonDatafile";
            this.buttonDatafile.Size = new System.Drawing.Size(90, 23);
            this.buttonDatafile.TabIndex = 5;
            this.buttonDatafile.Text = "Open...";
            this.buttonDatafile.UseVisualStyleBackColor = true;
            this.buttonDatafile.Click += new System.EventHandler(this.buttonDatafile_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 71);
            this.label3.Name = "label3";
            this.label3.TabIndex = 6;
            this.label3.Text = "Record Layout";
            // 
            // comboBoxRecordLayout
            // 
            this.comboBoxRecordLayout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRecordLayout.Location = new System.Drawing.Point(100, 68);
            this.comboBoxRecordLayout.Name = "comboBoxRecordLayout";
            this.comboBoxRecordLayout.Size = new System.Drawing.Size(250, 21);
            this.comboBoxRecordLayout.TabIndex = 7;
            this.comboBoxRecordLayout.SelectedIndexChanged += new System.EventHandler(this.comboBoxRecordLayout_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(370, 71);
            this.label4.Name = "label4";
            this.label4.TabIndex = 8;
            this.label4.Text = "Record Length";
            // 
            // textBoxRecordLength
            // 
            this.textBoxRecordLength.Location = new System.Drawing.Point(450, 68);
            this.textBoxRecordLength.Name = "textBoxRecordLength";
            this.textBoxRecordLength.ReadOnly = true;
            this.textBoxRecordLength.Size = new System.Drawing.Size(70, 20);
            this.textBoxRecordLength.TabIndex = 9;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(540, 71);
            this.label5.Name = "label5";
            this.label5.TabIndex = 10;
            this.label5.Text = "Records";
            // 
            // textBoxRecordCount
            // 
            this.textBoxRecordCount.Location = new System.Drawing.Point(600, 68);
            this.textBoxRecordCount.Name = "textBoxRecordCount";
            this.textBoxRecordCount.ReadOnly = true;
            this.textBoxRecordCount.Size = new System.Drawing.Size(100, 20);
            this.textBoxRecordCount.TabIndex = 11;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(12, 100);
            this.label6.Name = "label6";
            this.label6.TabIndex = 12;
            this.label6.Text = "Edit Sets";
            // 
            // checkedListBoxEditSets
            // 
            this.checkedListBoxEditSets.CheckOnClick = true;
            this.checkedListBoxEditSets.Location = new System.Drawing.Point(12, 118);
            this.checkedListBoxEditSets.Name = "checkedListBoxEditSets";
            this.checkedListBoxEditSets.Size = new System.Drawing.Size(220, 109);
            this.checkedListBoxEditSets.TabIndex = 13;
            this.checkedListBoxEditSets.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxEditSets_ItemCheck);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(12, 235);
            this.label7.Name = "label7";
            this.label7.TabIndex = 14;
            this.label7.Text = "Edits (unchecked edits are not run)";
            // 
            // checkedListBoxEdits
            // 
            this.checkedListBoxEdits.CheckOnClick = true;
            this.checkedListBoxEdits.Location = new System.Drawing.Point(12, 253);
            this.checkedListBoxEdits.Name = "checkedListBoxEdits";
            this.checkedListBoxEdits.Size = new System.Drawing.Size(220, 199);
            this.checkedListBoxEdits.TabIndex = 15;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(245, 100);
            this.label8.Name = "label8";
            this.label8.TabIndex = 16;
            this.label8.Text = "Identifier Fields";
            // 
            // listViewFields
            // 
            this.listViewFields.CheckBoxes = true;
            this.listViewFields.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderFieldName,
            this.columnHeaderColumn,
            this.columnHeaderWidth,
            this.columnHeaderItem});
            this.listViewFields.FullRowSelect = true;
            this.listViewFields.Location = new System.Drawing.Point(245, 118);
            this.listViewFields.Name = "listViewFields";
            this.listViewFields.Size = new System.Drawing.Size(330, 214);
            this.listViewFields.TabIndex = 17;
            this.listViewFields.View = System.Windows.Forms.View.Details;
            this.listViewFields.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewFields_ColumnClick);
            this.listViewFields.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listViewFields_ItemChecked);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(245, 340);
            this.label9.Name = "label9";
            this.label9.TabIndex = 18;
            this.label9.Text = "Sort Fields";
            // 
            // checkedListBoxSortFields
            // 
            this.checkedListBoxSortFields.CheckOnClick = true;
            this.checkedListBoxSortFields.Location = new System.Drawing.Point(245, 358);
            this.checkedListBoxSortFields.Name = "checkedListBoxSortFields";
            this.checkedListBoxSortFields.Size = new System.Drawing.Size(330, 94);
            this.checkedListBoxSortFields.TabIndex = 19;
            // 
            // checkBoxSkipEmpty
            // 
            this.checkBoxSkipEmpty.AutoSize = true;
            this.checkBoxSkipEmpty.Location = new System.Drawing.Point(590, 118);
            this.checkBoxSkipEmpty.Name = "checkBoxSkipEmpty";
            this.checkBoxSkipEmpty.TabIndex = 20;
            this.checkBoxSkipEmpty.Text = "Skip Empty";
            this.checkBoxSkipEmpty.UseVisualStyleBackColor = true;
            // 
            // checkBoxSkipFailed
            // 
            this.checkBoxSkipFailed.AutoSize = true;
            this.checkBoxSkipFailed.Location = new System.Drawing.Point(590, 141);
            this.checkBoxSkipFailed.Name = "checkBoxSkipFailed";
            this.checkBoxSkipFailed.TabIndex = 21;
            this.checkBoxSkipFailed.Text = "Skip Failed";
            this.checkBoxSkipFailed.UseVisualStyleBackColor = true;
            // 
            // checkBoxSuppressWarnings
            // 
            this.checkBoxSuppressWarnings.AutoSize = true;
            this.checkBoxSuppressWarnings.Location = new System.Drawing.Point(590, 164);
            this.checkBoxSuppressWarnings.Name = "checkBoxSuppressWarnings";
            this.checkBoxSuppressWarnings.TabIndex = 22;
            this.checkBoxSuppressWarnings.Text = "Suppress Warnings";
            this.checkBoxSuppressWarnings.UseVisualStyleBackColor = true;
            // 
            // checkBoxReportCountsOnly
            // 
            this.checkBoxReportCountsOnly.AutoSize = true;
            this.checkBoxReportCountsOnly.Location = new System.Drawing.Point(590, 187);
            this.checkBoxReportCountsOnly.Name = "checkBoxReportCountsOnly";
            this.checkBoxReportCountsOnly.TabIndex = 23;
            this.checkBoxReportCountsOnly.Text = "Report Counts Only";
            this.checkBoxReportCountsOnly.UseVisualStyleBackColor = true;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(590, 217);
            this.label10.Name = "label10";
            this.label10.TabIndex = 24;
            this.label10.Text = "Error Limit (0 = none)";
            // 
            // numericUpDownErrorLimit
            // 
            this.numericUpDownErrorLimit.Location = new System.Drawing.Point(720, 215);
            this.numericUpDownErrorLimit.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this.numericUpDownErrorLimit.Name = "numericUpDownErrorLimit";
            this.numericUpDownErrorLimit.Size = new System.Drawing.Size(80, 20);
            this.numericUpDownErrorLimit.TabIndex = 25;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(590, 243);
            this.label11.Name = "label11";
            this.label11.TabIndex = 26;
            this.label11.Text = "Start Record";
            // 
            // numericUpDownStartRecord
            // 
            this.numericUpDownStartRecord.Location = new System.Drawing.Point(720, 241);
            this.numericUpDownStartRecord.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this.numericUpDownStartRecord.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownStartRecord.Name = "numericUpDownStartRecord";
            this.numericUpDownStartRecord.Size = new System.Drawing.Size(80, 20);
            this.numericUpDownStartRecord.TabIndex = 27;
            this.numericUpDownStartRecord.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(590, 269);
            this.label12.Name = "label12";
            this.label12.TabIndex = 28;
            this.label12.Text = "Records (0 = all)";
            // 
            // numericUpDownNumRecords
            // 
            this.numericUpDownNumRecords.Location = new System.Drawing.Point(720, 267);
            this.numericUpDownNumRecords.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this.numericUpDownNumRecords.Name = "numericUpDownNumRecords";
            this.numericUpDownNumRecords.Size = new System.Drawing.Size(80, 20);
            this.numericUpDownNumRecords.TabIndex = 29;
            // 
            // listViewSummary
            // 
            this.listViewSummary.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderKey,
            this.columnHeaderValue});
            this.listViewSummary.Location = new System.Drawing.Point(590, 300);
            this.listViewSummary.Name = "listViewSummary";
            this.listViewSummary.Size = new System.Drawing.Size(210, 152);
            this.listViewSummary.TabIndex = 30;
            this.listViewSummary.View = System.Windows.Forms.View.Details;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(12, 465);
            this.label13.Name = "label13";
            this.label13.TabIndex = 31;
            this.label13.Text = "Report File Name";
            // 
            // textBoxReportFileName
            // 
            this.textBoxReportFileName.Location = new System.Drawing.Point(120, 462);
            this.textBoxReportFileName.Name = "textBoxReportFileName";
            this.textBoxReportFileName.Size = new System.Drawing.Size(680, 20);
            this.textBoxReportFileName.TabIndex = 32;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(12, 491);
            this.label14.Name = "label14";
            this.label14.TabIndex = 33;
            this.label14.Text = "Report Title";
            // 
            // textBoxReportTitle
            // 
            this.textBoxReportTitle.Location = new System.Drawing.Point(120, 488);
            this.textBoxReportTitle.Name = "textBoxReportTitle";
            this.textBoxReportTitle.Size = new System.Drawing.Size(680, 20);
            this.textBoxReportTitle.TabIndex = 34;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(12, 517);
            this.label15.Name = "label15";
            this.label15.TabIndex = 35;
            this.label15.Text = "Report Subtitle";
            // 
            // textBoxReportSubtitle
            // 
            this.textBoxReportSubtitle.Location = new System.Drawing.Point(120, 514);
            this.textBoxReportSubtitle.Name = "textBoxReportSubtitle";
            this.textBoxReportSubtitle.Size = new System.Drawing.Size(680, 20);
            this.textBoxReportSubtitle.TabIndex = 36;
            // 
            // buttonRun
            // 
            this.buttonRun.Location = new System.Drawing.Point(12, 545);
            this.buttonRun.Name = "buttonRun";
            this.buttonRun.Size = new System.Drawing.Size(90, 23);
            this.buttonRun.TabIndex = 37;
            this.buttonRun.Text = "Run";
            this.buttonRun.UseVisualStyleBackColor = true;
            this.buttonRun.Click += new System.EventHandler(this.buttonRun_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Enabled = false;
            this.buttonCancel.Location = new System.Drawing.Point(110, 545);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(90, 23);
            this.buttonCancel.TabIndex = 38;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonReport
            // 
            this.buttonReport.Enabled = false;
            this.buttonReport.Location = new System.Drawing.Point(208, 545);
            this.buttonReport.Name = "buttonReport";
            this.buttonReport.Size = new System.Drawing.Size(90, 23);
            this.buttonReport.TabIndex = 39;
            this.buttonReport.Text = "Report...";
            this.buttonReport.UseVisualStyleBackColor = true;
            this.buttonReport.Click += new System.EventHandler(this.buttonReport_Click);
            // 
            // buttonSaveOptions
            // 
            this.buttonSaveOptions.Location = new System.Drawing.Point(590, 545);
            this.buttonSaveOptions.Name = "buttonSaveOptions";
            this.buttonSaveOptions.Size = new System.Drawing.Size(100, 23);
            this.buttonSaveOptions.TabIndex = 40;
            this.buttonSaveOptions.Text = "Save Options...";
            this.buttonSaveOptions.UseVisualStyleBackColor = true;
            this.buttonSaveOptions.Click += new System.EventHandler(this.buttonSaveOptions_Click);
            // 
            // buttonLoadOptions
            // 
            this.buttonLoadOptions.Location = new System.Drawing.Point(700, 545);
            this.buttonLoadOptions.Name = "buttonLoadOptions";
            this.buttonLoadOptions.Size = new System.Drawing.Size(100, 23);
            this.buttonLoadOptions.TabIndex = 41;
            this.buttonLoadOptions.Text = "Load Options...";
            this.buttonLoadOptions.UseVisualStyleBackColor = true;
            this.buttonLoadOptions.Click += new System.EventHandler(this.buttonLoadOptions_Click);
            // 
            // labelProgress
            // 
            this.labelProgress.AutoSize = true;
            this.labelProgress.Location = new System.Drawing.Point(12, 578);
            this.labelProgress.Name = "labelProgress";
            this.labelProgress.TabIndex = 42;
            this.labelProgress.Text = "";
            // 
            // columnHeaderFieldName
            // 
            this.columnHeaderFieldName.Text = "Field Name";
            this.columnHeaderFieldName.Width = 130;
            // 
            // columnHeaderColumn
            // 
            this.columnHeaderColumn.Text = "Column";
            this.columnHeaderColumn.Width = 60;
            // 
            // columnHeaderWidth
            // 
            this.columnHeaderWidth.Text = "Width";
            this.columnHeaderWidth.Width = 60;
            // 
            // columnHeaderItem
            // 
            this.columnHeaderItem.Text = "Item";
            this.columnHeaderItem.Width = 50;
            // 
            // columnHeaderKey
            // 
            this.columnHeaderKey.Text = "Item";
            this.columnHeaderKey.Width = 100;
            // 
            // columnHeaderValue
            // 
            this.columnHeaderValue.Text = "Value";
            this.columnHeaderValue.Width = 100;
            // 
            // backgroundWorker
            // 
            this.backgroundWorker.WorkerReportsProgress = true;
            this.backgroundWorker.WorkerSupportsCancellation = true;
            this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);
            this.backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker_ProgressChanged);
            this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(812, 602);
            this.Controls.Add(this.labelProgress);
            this.Controls.Add(this.buttonLoadOptions);
            this.Controls.Add(this.buttonSaveOptions);
            this.Controls.Add(this.buttonReport);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonRun);
            this.Controls.Add(this.textBoxReportSubtitle);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.textBoxReportTitle);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.textBoxReportFileName);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.listViewSummary);
            this.Controls.Add(this.numericUpDownNumRecords);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.numericUpDownStartRecord);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.numericUpDownErrorLimit);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.checkBoxReportCountsOnly);
            this.Controls.Add(this.checkBoxSuppressWarnings);
            this.Controls.Add(this.checkBoxSkipFailed);
            this.Controls.Add(this.checkBoxSkipEmpty);
            this.Controls.Add(this.checkedListBoxSortFields);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.listViewFields);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.checkedListBoxEdits);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.checkedListBoxEditSets);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.textBoxRecordCount);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.textBoxRecordLength);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.comboBoxRecordLayout);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.buttonDatafile);
            this.Controls.Add(this.textBoxDatafile);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.buttonMetafile);
            this.Controls.Add(this.textBoxMetafile);
            this.Controls.Add(this.label1);
            this.Name = "MainForm";
            this.Text = "Run Edits";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownErrorLimit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStartRecord)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumRecords)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.TextBox textBoxMetafile;
        private System.Windows.Forms.Button buttonMetafile;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.TextBox textBoxDatafile;
        private System.Windows.Forms.Button buttonDatafile;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.ComboBox comboBoxRecordLayout;
        private System.Windows.Forms.Label label4;
        public System.Windows.Forms.TextBox textBoxRecordLength;
        private System.Windows.Forms.Label label5;
        public System.Windows.Forms.TextBox textBoxRecordCount;
        private System.Windows.Forms.Label label6;
        public System.Windows.Forms.CheckedListBox checkedListBoxEditSets;
        private System.Windows.Forms.Label label7;
        public System.Windows.Forms.CheckedListBox checkedListBoxEdits;
        private System.Windows.Forms.Label label8;
        public System.Windows.Forms.ListView listViewFields;
        private System.Windows.Forms.Label label9;
        public System.Windows.Forms.CheckedListBox checkedListBoxSortFields;
        public System.Windows.Forms.CheckBox checkBoxSkipEmpty;
        public System.Windows.Forms.CheckBox checkBoxSkipFailed;
        public System.Windows.Forms.CheckBox checkBoxSuppressWarnings;
        public System.Windows.Forms.CheckBox checkBoxReportCountsOnly;
        private System.Windows.Forms.Label label10;
        public System.Windows.Forms.NumericUpDown numericUpDownErrorLimit;
        private System.Windows.Forms.Label label11;
        public System.Windows.Forms.NumericUpDown numericUpDownStartRecord;
        private System.Windows.Forms.Label label12;
        public System.Windows.Forms.NumericUpDown numericUpDownNumRecords;
        public System.Windows.Forms.ListView listViewSummary;
        private System.Windows.Forms.Label label13;
        public System.Windows.Forms.TextBox textBoxReportFileName;
        private System.Windows.Forms.Label label14;
        public System.Windows.Forms.TextBox textBoxReportTitle;
        private System.Windows.Forms.Label label15;
        public System.Windows.Forms.TextBox textBoxReportSubtitle;
        private System.Windows.Forms.Button buttonRun;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonReport;
        private System.Windows.Forms.Button buttonSaveOptions;
        private System.Windows.Forms.Button buttonLoadOptions;
        public System.Windows.Forms.Label labelProgress;
        private System.Windows.Forms.ColumnHeader columnHeaderFieldName;
        private System.Windows.Forms.ColumnHeader columnHeaderColumn;
        private System.Windows.Forms.ColumnHeader columnHeaderWidth;
        private System.Windows.Forms.ColumnHeader columnHeaderItem;
        private System.Windows.Forms.ColumnHeader columnHeaderKey;
        private System.Windows.Forms.ColumnHeader columnHeaderValue;
        public System.ComponentModel.BackgroundWorker backgroundWorker;
    }
}
