/*
 * Collects report settings from the user, checks the requested error-record range and hands the
 * work to a BackgroundWorker, so the report is written off the UI thread. The caller fills dbpath,
 * outputData and sortedIdentifiers before the user clicks Generate; without outputData and
 * sortedIdentifiers the click does nothing. The click handler copies control values into a
 * ReportDialogInfo and stores the range in two fields, and DoWork then calls the Text, CSV or Word
 * XML writer chosen by the format string. Progress reports update the records-written box.
 * Completion re-enables the buttons and either opens the file or lists the errors. The format and
 * style handlers keep the file name's extension and style suffix in step with the selections.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace RUNEDITS_NET
{
    public partial class ReportOptionsDlg : Form
    {
        public string dbpath = "";
        /// <summary>
        /// Must be set before the format or Generate handlers do anything; its editSummaries feed
        /// the Text and Word writers and decide whether the style group is enabled.
        /// </summary>
        public OutputRunEDITSData outputData;
        public List<string> recordIdentifiers;
        public List<string> sortedIdentifiers;

        /// <summary>
        /// Set by the click handler on the UI thread before RunWorkerAsync, then read by DoWork on
        /// the worker thread; they are 1-based positions among the error records.
        /// </summary>
        long startErrorRecord;
        long endErrorRecord;

        public ReportOptionsDlg()
        {
            // Checking Combined raises its CheckedChanged handler, but the file name box is still
            // empty then, so no rename happens. The value 52 lies above the designer minimum of
            // 20.
            InitializeComponent();
            comboBoxReportFormat.Items.Add("Text");
            comboBoxReportFormat.Items.Add("CSV");
            comboBoxReportFormat.Items.Add("Word XML");
            radioButtonCombined.Checked = true;
            numericUpDownLinesPerPage.Value = 52;
        }

        private void comboBoxReportFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Returns before any control changes, so selecting a format before outputData is
            // assigned leaves the style group and lines-per-page state untouched.
            if (outputData == null)
                return;
            string ext = "";
            string mode = (string)comboBoxReportFormat.SelectedItem;
            if (mode == "Text")
                ext = "txt";
            else if (mode == "CSV")
                ext = "csv";
            else if (mode == "Word XML")
                ext = "docx";
            // Disabling the group does not clear the checked radio button, so writeSummary and
            // writeMainReport are still built from it for CSV.
            if (mode == "CSV" || outputData.editSummaries == null || outputData.editSummaries.Count == 0)
            {
                groupBoxReportStyles.Enabled = false;
            }
            else
            {
                groupBoxReportStyles.Enabled = true;
            }
            if (mode == "Text")
                numericUpDownLinesPerPage.Enabled = true;
            else
                numericUpDownLinesPerPage.Enabled = false;
            string reportFilename = textBoxReportFileName.Text;
            if (String.IsNullOrEmpty(reportFilename))
                return;
            // Only the extension is swapped: "C:\r\RptCombined.txt" with CSV selected becomes
            // "C:\r\RptCombined.csv". A bare name with no directory gives an empty directory, and
            // Combine returns the name alone.
            reportFilename = Path.Combine(Path.GetDirectoryName(reportFilename), Path.GetFileNameWithoutExtension(reportFilename));
            reportFilename += "." + ext;
            textBoxReportFileName.Text = reportFilename;
        }

        private void buttonGenerateReport_Click(object sender, EventArgs e)
        {
            // No error report available
            if (outputData == null || sortedIdentifiers == null)
                return;

            // No report filepath
            string reportFilename = textBoxReportFileName.Text;
            if (reportFilename == "")
            {
                MessageBox.Show("Please enter a report filename with a valid path.");
                return;
            }
            // No directory
            string reportPath = Path.GetDirectoryName(reportFilename);
            // A bare file name with no directory yields an empty path here, which Directory.Exists
            // rejects.
            if (!Directory.Exists(reportPath))
            {
                MessageBox.Show("Report directory does not exist.  Please enter a report filename with a valid path.");
                return;
            }

            long totalCount = 0;
            try
            {
                // If parsing fails, the message is shown but execution continues with totalCount
                // at 0. The range check below then rejects every start value, because the text is
                // not "0".
                totalCount = Convert.ToInt64(textBoxErrorRecords.Text);
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message);
            }
            try
            {
                startErrorRecord = Convert.ToInt64(textBoxReportStart.Text);
                // When the error count reads exactly "0", the bounds checks are skipped and any
                // parseable number is accepted. With 120 error records, start must be 1..120 and
                // end must be start..120, so start 10 with end 5 is rejected.
                if (textBoxErrorRecords.Text != "0")
                {
                    if ((startErrorRecord < 1) || (startErrorRecord > totalCount))
                    {
                        MessageBox.Show("Enter a valid starting error number.");
                        return;
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Enter a valid starting error number.");
                return;
            }
            try
            {
                endErrorRecord = Convert.ToInt64(textBoxReportEnd.Text);
                if (textBoxErrorRecords.Text != "0")
                {
                    if ((endErrorRecord < startErrorRecord) || (endErrorRecord > totalCount))
                    {
                        MessageBox.Show("Enter a valid ending error number.");
                        return;
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Enter a valid ending error number.");
                return;
            }

            // RunWorkerAsync returns at once, so the wait cursor only covers setup and not the
            // report writing.
            Cursor.Current = Cursors.WaitCursor;

            ReportDialogInfo reportInfo = new ReportDialogInfo();
            // Combined sets both flags, Detailed only the main report, and Summary only the
            // summary.
            reportInfo.writeMainReport = radioButtonDetailed.Checked || radioButtonCombined.Checked;
            reportInfo.writeSummary = radioButtonSummary.Checked || radioButtonCombined.Checked;

            // For a DropDownList combo, Text equals the selected item, which DoWork compares
            // against the same three strings.
            reportInfo.reportMode = comboBoxReportFormat.Text;
            reportInfo.reportFilename = textBoxReportFileName.Text;
            reportInfo.reportTitle = textBoxReportTitle.Text;
            reportInfo.reportSubtitle = textBoxReportSubtitle.Text;
            reportInfo.linesPerPage = (int)numericUpDownLinesPerPage.Value;
            reportInfo.omitZeroCounts = checkBoxOmitZeroCounts.Checked;
            // Passed to the writers so they can call ReportProgress. The designer enables
            // WorkerReportsProgress, which that call needs.
            reportInfo.backgroundWorker = this.backgroundWorker;

            textBoxRecordsWritten.Text = "0";
            // Blocks a second RunWorkerAsync while the worker is busy, which would throw, and
            // blocks closing mid-run; RunWorkerCompleted turns both back on.
            buttonGenerateReport.Enabled = false;
            buttonClose.Enabled = false;

            backgroundWorker.RunWorkerAsync(reportInfo);

            Cursor.Current = Cursors.Default;
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            // The dialog always closes with OK; nothing reports whether a report was produced.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a thread-pool thread, so it reads only the ReportDialogInfo snapshot and the
            // fields, not the controls.
            ReportDialogInfo reportInfo = (ReportDialogInfo)e.Argument;
            // Passed by ref so each writer can append the problems it meets.
            List<ErrorObject> errors = new List<ErrorObject>();

            if (reportInfo.reportMode == "Text")
            {
                RunEdits.WriteEditsReport(sortedIdentifiers, dbpath,
                reportInfo.reportFilename, reportInfo.reportTitle, reportInfo.reportSubtitle,
                reportInfo.linesPerPage, outputData.editSummaries, startErrorRecord, endErrorRecord,
                reportInfo.writeMainReport, reportInfo.writeSummary,
                reportInfo.omitZeroCounts, reportInfo.backgroundWorker, ref errors);
            }
            else if (reportInfo.reportMode == "CSV")
            {
                RunEdits.WriteCSVReport(sortedIdentifiers, dbpath, reportInfo.reportFilename,
                    startErrorRecord, endErrorRecord, reportInfo.backgroundWorker, ref errors);
            }
            else if (reportInfo.reportMode == "Word XML")
            {
                WordEditsReport.WriteEditsWordReport(sortedIdentifiers, dbpath,
                    reportInfo.reportFilename, reportInfo.reportTitle, reportInfo.reportSubtitle,
                    outputData.editSummaries, startErrorRecord, endErrorRecord,
                    reportInfo.writeMainReport, reportInfo.writeSummary,
                    reportInfo.omitZeroCounts, reportInfo.backgroundWorker, ref errors);
            }

            // RunWorkerCompleted opens the report only when this list is empty, and otherwise
            // shows the errors on the UI thread.
            e.Result = errors;
        }

        private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The writers use the progress value as a running count of records written, not a
            // percentage, so it is shown as is.
            textBoxRecordsWritten.Text = e.ProgressPercentage.ToString();
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            buttonGenerateReport.Enabled = true;
            buttonClose.Enabled = true;
            List<ErrorObject> errors = (List<ErrorObject>)e.Result;
            if (errors.Count == 0)
            {
                try
                {
                    // Opens the finished file in the program the shell associates with its
                    // extension; any failure to launch is shown as a message.
                    System.Diagnostics.Process.Start(textBoxReportFileName.Text);
                }
                catch (Exception eex)
                {
                    MessageBox.Show(eex.Message);
                }

            }
            else
            {
                // The error list is shown modally, owned by this dialog.
                ErrorDlg ed = new ErrorDlg(errors);
                ed.ShowDialog(this);
            }
        }

        private void radioButtonDetailed_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged also fires on the button being unchecked, so the Checked test ensures
            // only the newly chosen style renames the file.
            if (radioButtonDetailed.Checked && !String.IsNullOrEmpty(textBoxReportFileName.Text))
            {

                string reportFilename = textBoxReportFileName.Text;
                string dir = System.IO.Path.GetDirectoryName(reportFilename);
                string rf = System.IO.Path.GetFileNameWithoutExtension(reportFilename);
                string ext = System.IO.Path.GetExtension(reportFilename);
                // Only the last occurrence is replaced, and Summary takes precedence over
                // Combined. "C:\r\RptSummary.txt" becomes "C:\r\RptDetailed.txt"; "C:\r\Rpt.txt"
                // becomes "C:\r\RptDetailed.txt".
                int summaryIndex = rf.LastIndexOf("Summary");
                int combinedIndex = rf.LastIndexOf("Combined");
                int detailedIndex = rf.LastIndexOf("Detailed");
                if (summaryIndex >= 0)
                {
                    // Seven is the length of "Summary"; eight below is the length of "Combined".
                    rf = rf.Remove(summaryIndex, 7);
                    rf = rf.Insert(summaryIndex, "Detailed");
                }
                else if (combinedIndex >= 0)
                {
                    rf = rf.Remove(combinedIndex, 8);
                    rf = rf.Insert(combinedIndex, "Detailed");
                }
                else if (detailedIndex < 0)
                    rf += "Detailed";

                rf += ext;
                reportFilename = System.IO.Path.Combine(dir, rf);
                textBoxReportFileName.Text = reportFilename;
            }
        }

        private void radioButtonSummary_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonSummary.Checked && !String.IsNullOrEmpty(textBoxReportFileName.Text))
            {
                string reportFilename = textBoxReportFileName.Text;
                string dir = System.IO.Path.GetDirectoryName(reportFilename);
                string rf = System.IO.Path.GetFileNameWithoutExtension(reportFilename);
                string ext = System.IO.Path.GetExtension(reportFilename);
                int detailedIndex = rf.LastIndexOf("Detailed");
                int combinedIndex = rf.LastIndexOf("Combined");
                int summaryIndex = rf.LastIndexOf("Summary");
                // Detailed takes precedence over Combined; "RptCombined.csv" becomes
                // "RptSummary.csv", and a name already holding only Summary is left unchanged.
                if (detailedIndex >= 0)
                {
                    rf = rf.Remove(detailedIndex, 8);
                    rf = rf.Insert(detailedIndex, "Summary");
                }
                else if (combinedIndex >= 0)
                {
                    rf = rf.Remove(combinedIndex, 8);
                    rf = rf.Insert(combinedIndex, "Summary");
                }
                else if (summaryIndex < 0)
                    rf += "Summary";

                rf += ext;
                reportFilename = System.IO.Path.Combine(dir, rf);
                textBoxReportFileName.Text = reportFilename;
            }
        }

        private void radioButtonCombined_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonCombined.Checked && !String.IsNullOrEmpty(textBoxReportFileName.Text))
            {
                string reportFilename = textBoxReportFileName.Text;
                string dir = System.IO.Path.GetDirectoryName(reportFilename);
                string rf = System.IO.Path.GetFileNameWithoutExtension(reportFilename);
                string ext = System.IO.Path.GetExtension(reportFilename);
                int summaryIndex = rf.LastIndexOf("Summary");
                int detailedIndex = rf.LastIndexOf("Detailed");
                int combinedIndex = rf.LastIndexOf("Combined");
                // Same rewrite toward Combined, with Summary taking precedence over Detailed;
                // "RptDetailed.docx" becomes "RptCombined.docx".
                if (summaryIndex >= 0)
                {
                    rf = rf.Remove(summaryIndex, 7);
                    rf = rf.Insert(summaryIndex, "Combined");
                }
                else if (detailedIndex >= 0)
                {
                    rf = rf.Remove(detailedIndex, 8);
                    rf = rf.Insert(detailedIndex, "Combined");
                }
                else if (combinedIndex < 0)
                    rf += "Combined";

                rf += ext;
                reportFilename = System.IO.Path.Combine(dir, rf);
                textBoxReportFileName.Text = reportFilename;
            }
        }
    }
}
