/*
 * Drives an edit run from a Windows Forms window. Opening a metafile fills the record layouts and
 * edit sets. Choosing a layout fills the field list, and checking fields or edit sets rebuilds the
 * sort-field and edit lists from them while keeping earlier checks. BuildFormData turns the
 * controls into a FormData, which the Run button hands to the background worker, and the worker
 * passes it with the data file, the metafile and a fresh OutputRunEDITSData to RunEdits.RunEDITS.
 * When the run ends, its counts and the summary read from the SQLite database at DatabasePath are
 * shown, and the report dialog gets that database, the run's output and the sort columns. Options
 * can be saved to XML and restored, and restoring replays the control changes in the order they
 * depend on each other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using SharedCode;

namespace RUNEDITS_NET
{
    /// <summary>
    /// The main window: it opens a metafile and a data file, takes the run's choices, runs the
    /// edits in the background, shows the run's summary and opens the report dialog.
    /// </summary>
    public partial class MainForm : Form
    {
        // Option bits that the engine takes in EEx_RunBatch and EEx_EditOptions.
        public const int SkipEmptyOption = 1;
        /// <summary>
        /// The flags combine with bitwise OR, so SkipEmptyOption with SuppressWarningsOption gives
        /// 1 | 4 = 5.
        /// </summary>
        public const int SkipFailedOption = 2;
        public const int SuppressWarningsOption = 4;
        /// <summary>
        /// Not a global bit: BuildFormData stores it per edit in editOptions for each unchecked
        /// edit, so sharing the value 1 with SkipEmptyOption does not clash.
        /// </summary>
        public const int DontRunEditOption = 1;

        /// <summary>
        /// Set only by OpenMetafile after a successful read and null until then, which
        /// buttonRun_Click checks.
        /// </summary>
        public Metafile metafile;
        /// <summary>
        /// Holds an open file: OpenDatafile closes it before replacing it, and sets it to null when
        /// the new file cannot be opened.
        /// </summary>
        public Datafile datafile;
        /// <summary>
        /// Replaced with a new instance at each run; RunEDITS receives it by ref, and the completed
        /// handler and the report dialog read it afterwards.
        /// </summary>
        public OutputRunEDITSData outputData;
        /// <summary>
        /// The FormData of the last run started, kept so that the report dialog uses that run's
        /// identifiers rather than the current checks.
        /// </summary>
        public FormData runFormData;
        /// <summary>
        /// Replaced at each save and each load, so it holds whatever was last written or read.
        /// </summary>
        public UserOptions userOptions = new UserOptions();

        public MainForm()
        {
            InitializeComponent();
        }

        public static string DatabasePath
        {
            // The database sits in a query folder beside the executable, so every run and report
            // uses the same file; buttonRun_Click creates the folder before a run.
            get { return Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "query", "sqlite_errors.db"); }
        }

        private void buttonMetafile_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                // Cancelling the dialog leaves the current metafile and lists unchanged.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    OpenMetafile(dialog.FileName);
            }
        }

        /// <summary>
        /// Reads the metafile and offers its layouts and edit sets. Problems are shown in ErrorDlg.
        /// </summary>
        public void OpenMetafile(string path)
        {
            // The read goes into a new object, so a failed read leaves the current metafile and
            // every list as it was.
            Metafile newMetafile = new Metafile();
            List<ErrorObject> errors = new List<ErrorObject>();
            bool read = new EditEngineInstance().ReadMetafile(path, newMetafile, ref errors);
            // Problems are shown even when the read succeeds, and because the dialog is modal the
            // lists are filled only after it closes.
            if (errors.Count > 0)
                new ErrorDlg(errors).ShowDialog(this);
            if (!read)
                return;

            metafile = newMetafile;
            textBoxMetafile.Text = path;
            // Every dependent list is cleared so nothing from the old metafile remains; no edit
            // set is checked afterwards, so the edit list stays empty until one is.
            comboBoxRecordLayout.Items.Clear();
            checkedListBoxEditSets.Items.Clear();
            checkedListBoxEdits.Items.Clear();
            listViewFields.Items.Clear();
            checkedListBoxSortFields.Items.Clear();
            foreach (RecordLayout layout in metafile.recordLayouts)
                comboBoxRecordLayout.Items.Add(layout.name);
            foreach (string setName in metafile.editSets.Keys)
                checkedListBoxEditSets.Items.Add(setName);
            // Setting index 0 fires comboBoxRecordLayout_SelectedIndexChanged, which fills the
            // field list for the first layout; with no layouts the field list stays empty.
            if (comboBoxRecordLayout.Items.Count > 0)
                comboBoxRecordLayout.SelectedIndex = 0;
        }

        private void buttonDatafile_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    OpenDatafile(dialog.FileName);
            }
        }

        public void OpenDatafile(string path)
        {
            // The previous file is closed first, so only one data file is held open.
            if (datafile != null)
                datafile.Close();
            datafile = new Datafile(path);
            // On failure datafile is left null, so buttonRun_Click refuses to run until a file
            // opens.
            if (!datafile.Open())
            {
                datafile = null;
                MessageBox.Show("Unable to open data file " + path);
                return;
            }
            textBoxDatafile.Text = path;
            // The record count shown here is the one BuildFormData later clamps the record range
            // to.
            textBoxRecordLength.Text = datafile.recordLength.ToString();
            textBoxRecordCount.Text = datafile.recordCount.ToString();
        }

        public RecordLayout SelectedRecordLayout()
        {
            if (metafile == null)
                return null;
            // Matches by name, so with duplicate layout names the first one wins; returns null
            // when there is no metafile or no selection.
            return metafile.recordLayouts.FirstOrDefault(layout => layout.name == (string)comboBoxRecordLayout.SelectedItem);
        }

        private void comboBoxRecordLayout_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both lists are cleared before the null check, so an empty selection also leaves them
            // empty.
            listViewFields.Items.Clear();
            checkedListBoxSortFields.Items.Clear();
            RecordLayout layout = SelectedRecordLayout();
            if (layout == null)
                return;
            foreach (KeyValuePair<string, RecordLayoutField> field in layout.fields)
            {
                ListViewItem item = new ListViewItem(new string[] { field.Value.fieldName,
                    field.Value.columnNumber.ToString(), field.Value.width.ToString(), field.Value.itemNumber.ToString() });
                // The Tag holds the field's key in layout.fields, and that key, not the shown
                // name, is what CheckedIdentifiers returns and LoadOptions matches on.
                item.Tag = field.Key;
                listViewFields.Items.Add(item);
            }
        }

        private void listViewFields_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Only the name, column and item-number columns have a comparer; clicking the width
            // column (index 2) sorts again with whatever sorter was set before.
            if (e.Column == 0)
                listViewFields.ListViewItemSorter = new DataFileFieldNameComparer();
            else if (e.Column == 1)
                listViewFields.ListViewItemSorter = new DataFileColumnNumberComparer();
            else if (e.Column == 3)
                listViewFields.ListViewItemSorter = new DataFileItemNumberComparer();
            listViewFields.Sort();
        }

        /// <summary>
        /// The sort fields are chosen from the checked identifiers, so the list follows them.
        /// </summary>
        private void listViewFields_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // The current checks are read before the list is cleared, so a field that stays an
            // identifier keeps its sort check, a newly checked field arrives unchecked and an
            // unchecked field drops out. Example: identifiers A and B with B checked, then C
            // checked, give A, B (checked), C.
            List<string> sortFields = checkedListBoxSortFields.CheckedItems.Cast<string>().ToList();
            List<string> identifiers = CheckedIdentifiers();
            checkedListBoxSortFields.Items.Clear();
            checkedListBoxSortFields.Items.AddRange(identifiers.ToArray());
            for (int i = 0; i < identifiers.Count; i++)
                checkedListBoxSortFields.SetItemChecked(i, sortFields.Contains(identifiers[i]));
        }

        /// <summary>
        /// Returns the keys in the list's current display order, which a column sort changes.
        /// </summary>
        public List<string> CheckedIdentifiers()
        {
            return listViewFields.Items.Cast<ListViewItem>().Where(item => item.Checked).Select(item => (string)item.Tag).ToList();
        }

        public List<string> CheckedEditSetNames()
        {
            return checkedListBoxEditSets.CheckedItems.Cast<string>().ToList();
        }

        /// <summary>
        /// The edits of the checked sets are listed, checked unless they were unchecked before.
        /// </summary>
        private void checkedListBoxEditSets_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // ItemCheck comes before the item changes, so the new state is taken from e.
            List<string> setNames = new List<string>();
            for (int i = 0; i < checkedListBoxEditSets.Items.Count; i++)
            {
                if (i == e.Index ? e.NewValue == CheckState.Checked : checkedListBoxEditSets.GetItemChecked(i))
                    setNames.Add((string)checkedListBoxEditSets.Items[i]);
            }
            // Unchecked edits are read before the list is rebuilt, so an edit the user unchecked
            // stays unchecked while every newly listed edit starts checked. Example: sets giving
            // X, Y with Y unchecked, then a set adding Z, give X and Z checked and Y unchecked.
            List<string> uncheckedEdits = UncheckedEditNames();
            List<string> editNames = new List<string>();
            // GetUniqueEdits fills editNames from the checked sets; a metafile is always loaded
            // here because only OpenMetafile fills the set list.
            metafile.GetUniqueEdits(setNames, ref editNames);
            checkedListBoxEdits.Items.Clear();
            checkedListBoxEdits.Items.AddRange(editNames.ToArray());
            for (int i = 0; i < editNames.Count; i++)
                checkedListBoxEdits.SetItemChecked(i, !uncheckedEdits.Contains(editNames[i]));
        }

        public List<string> UncheckedEditNames()
        {
            // The edits left unchecked become DontRunEditOption entries in BuildFormData and
            // LocalEditSetOptions in saved options.
            return checkedListBoxEdits.Items.Cast<string>().Where(name => !checkedListBoxEdits.CheckedItems.Contains(name)).ToList();
        }

        /// <summary>
        /// The run's data from the window's choices. The start record (from 1) and the number of
        /// records (0 for all) become a zero-based, inclusive range within the data file.
        /// </summary>
        public FormData BuildFormData()
        {
            FormData formData = new FormData();
            formData.activeRecordLayout = SelectedRecordLayout();
            formData.editSetNames = CheckedEditSetNames();
            formData.recordIdentifiers = CheckedIdentifiers();
            formData.selectedRecordIdentifiers = checkedListBoxSortFields.CheckedItems.Cast<string>().ToList();
            formData.skipEmpty = checkBoxSkipEmpty.Checked;
            formData.skipFailed = checkBoxSkipFailed.Checked;
            formData.suppressWarnings = checkBoxSuppressWarnings.Checked;
            // Example: skip-failed and suppress-warnings checked without skip-empty give 0 | 2 | 4
            // = 6.
            formData.globalEditOptions = (formData.skipEmpty ? SkipEmptyOption : 0)
                | (formData.skipFailed ? SkipFailedOption : 0)
                | (formData.suppressWarnings ? SuppressWarningsOption : 0);
            // Edits are excluded by name; checked edits get no entry in editOptions.
            foreach (string editName in UncheckedEditNames())
                formData.editOptions[editName] = DontRunEditOption;
            formData.reportCountsOnly = checkBoxReportCountsOnly.Checked;
            formData.errorLimit = (long)numericUpDownErrorLimit.Value;
            // lastRecord is the zero-based index of the final record; an empty file gives
            // Math.Max(-1, 0) = 0 rather than a negative index.
            long lastRecord = Math.Max(datafile.recordCount - 1, 0);
            long numberOfRecords = (long)numericUpDownNumRecords.Value;
            // The control's 1-based start becomes zero-based and is capped at lastRecord. Example:
            // with 100 records, start 5 and count 10 give startRecord 4 and endRecord min(4 + 10 -
            // 1, 99) = 13; count 0 gives endRecord 99; start 150 gives startRecord 99.
            formData.startRecord = (int)Math.Min((long)numericUpDownStartRecord.Value - 1, lastRecord);
            formData.endRecord = (int)(numberOfRecords == 0 ? lastRecord : Math.Min(formData.startRecord + numberOfRecords - 1, lastRecord));
            // The worker travels with the form data, so code that receives only formData can still
            // reach it.
            formData.backgroundWorker = backgroundWorker;
            return formData;
        }

        /// <summary>
        /// The errorrecs columns that the reports order by: id&lt;j&gt;val, where j is the sort
        /// field's place among the identifiers ordered by start column, the slot the run stores it in.
        /// </summary>
        public static List<string> SortedIdentifierColumns(FormData formData)
        {
            // Example: identifiers A at column 10, B at column 1 and C at column 5 order as B, C,
            // A, so sort field A gives id2val, and sort fields C then A give id1val, id2val. Keys
            // missing from the layout are dropped from both lists.
            Dictionary<string, RecordLayoutField> fields = formData.activeRecordLayout.fields;
            List<RecordLayoutField> byColumn = formData.recordIdentifiers.Where(fields.ContainsKey)
                .Select(key => fields[key]).OrderBy(field => field.columnNumber).ToList();
            // The output follows the order of the checked sort fields, which is the ORDER BY order
            // the Word report uses.
            return formData.selectedRecordIdentifiers.Where(fields.ContainsKey)
                .Select(key => string.Format("id{0}val", byColumn.IndexOf(fields[key]))).ToList();
        }

        private void buttonRun_Click(object sender, EventArgs e)
        {
            // Checked before BuildFormData, which reads datafile.recordCount and the selected
            // layout and cannot work without them.
            if (metafile == null || datafile == null || SelectedRecordLayout() == null || CheckedEditSetNames().Count == 0)
            {
                MessageBox.Show("Choose a metafile, a data file, a record layout and at least one edit set before running.");
                return;
            }
            runFormData = BuildFormData();
            // The run writes to the database, so its folder must exist first; CreateDirectory does
            // nothing when it already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(DatabasePath));
            outputData = new OutputRunEDITSData();
            // Run and Report stay disabled until RunWorkerCompleted, so a second run cannot start
            // while the worker is busy.
            buttonRun.Enabled = false;
            buttonReport.Enabled = false;
            buttonCancel.Enabled = true;
            listViewSummary.Items.Clear();
            // runFormData is passed as the argument, so DoWork reads the object built here on the
            // UI thread instead of reading the controls.
            backgroundWorker.RunWorkerAsync(runFormData);
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // CancelAsync only sets CancellationPending; the worker stops only where the run
            // checks it, and RunWorkerCompleted still restores the buttons.
            backgroundWorker.CancelAsync();
        }

        public void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread; outputData is the instance buttonRun_Click created, and
            // the completed handler reads its counts afterwards.
            RunEdits.RunEDITS((FormData)e.Argument, datafile, metafile, e, ref outputData);
        }

        private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the UI thread, so the label may be set here; UserState must be a
            // ProgressReport or the cast throws.
            ProgressReport progress = (ProgressReport)e.UserState;
            labelProgress.Text = string.Format("{0} of {1} records processed, {2} with errors, {3} messages, {4:hh\\:mm\\:ss} left",
                progress.processedRecords, progress.totalRecords, progress.errorRecords, progress.errors, progress.timeLeft);
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread once DoWork has returned, whether the run finished or was
            // cancelled.
            buttonRun.Enabled = true;
            buttonCancel.Enabled = false;
            labelProgress.Text = string.Format("{0} records processed, {1} with errors, {2} messages",
                outputData.recordsProcessed, outputData.recordsWithErrors, outputData.totalMessages);
            // Run problems are shown in a modal dialog before the summary is loaded.
            if (outputData.errorList.Count > 0)
                new ErrorDlg(outputData.errorList).ShowDialog(this);
            // Without the database there is nothing to summarise or report on, so Report stays
            // disabled.
            if (!File.Exists(DatabasePath))
                return;
            // Each row from GetEditRunSummary becomes one list item whose strings are its columns.
            foreach (List<string> row in RunEdits.GetEditRunSummary(DatabasePath))
                listViewSummary.Items.Add(new ListViewItem(row.ToArray()));
            buttonReport.Enabled = true;
        }

        private void buttonReport_Click(object sender, EventArgs e)
        {
            ReportOptionsDlg dialog = new ReportOptionsDlg();
            dialog.dbpath = DatabasePath;
            dialog.outputData = outputData;
            dialog.recordIdentifiers = runFormData.recordIdentifiers;
            // The sort columns come from runFormData, so they follow the identifiers of the run
            // that filled the database, not the current checks.
            dialog.sortedIdentifiers = SortedIdentifierColumns(runFormData);
            dialog.textBoxErrorRecords.Text = outputData.recordsWithErrors.ToString();
            dialog.textBoxTotalErrors.Text = outputData.totalMessages.ToString();
            // The default range runs from position 1 to the number of records with errors, which
            // covers the whole report; WriteEditsWordReport skips positions outside the range.
            dialog.textBoxReportStart.Text = "1";
            dialog.textBoxReportEnd.Text = outputData.recordsWithErrors.ToString();
            dialog.textBoxReportFileName.Text = textBoxReportFileName.Text;
            dialog.textBoxReportTitle.Text = textBoxReportTitle.Text;
            dialog.textBoxReportSubtitle.Text = textBoxReportSubtitle.Text;
            // Chosen after outputData is set, so that the format's handler runs.
            dialog.comboBoxReportFormat.SelectedItem = "Text";
            dialog.ShowDialog(this);
        }

        private void buttonSaveOptions_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "Options (*.xml)|*.xml";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    SaveOptions(dialog.FileName);
            }
        }

        private void buttonLoadOptions_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Options (*.xml)|*.xml";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    LoadOptions(dialog.FileName);
            }
        }

        public void SaveOptions(string path)
        {
            // A fresh UserOptions at each save, so nothing from an earlier load carries over; the
            // save path is kept as SelectedConfigFile.
            userOptions = new UserOptions();
            userOptions.SelectedConfigFile = path;
            userOptions.SelectedMetafile = textBoxMetafile.Text;
            // With no layout selected, an empty name is saved.
            userOptions.SelectedRecordLayout = (string)comboBoxRecordLayout.SelectedItem ?? "";
            userOptions.SelectedEditSets = CheckedEditSetNames();
            userOptions.GlobalEditSetOptions.skipEmpty = checkBoxSkipEmpty.Checked;
            userOptions.GlobalEditSetOptions.skipFailed = checkBoxSkipFailed.Checked;
            userOptions.GlobalEditSetOptions.suppressWarnings = checkBoxSuppressWarnings.Checked;
            // Only unchecked edits are saved, so on load every other listed edit is checked.
            userOptions.LocalEditSetOptions = UncheckedEditNames();
            userOptions.ReportCountsOnly = checkBoxReportCountsOnly.Checked;
            // The start is saved as shown, 1-based; the data file path is not saved, so loading
            // leaves the open data file as it is.
            userOptions.RecordToEditStartPos = (int)numericUpDownStartRecord.Value;
            userOptions.NumRecordsToEdit = (int)numericUpDownNumRecords.Value;
            userOptions.ReportSelectedFields = CheckedIdentifiers();
            userOptions.ReportSortedFields = checkedListBoxSortFields.CheckedItems.Cast<string>().ToList();
            userOptions.ReportFileName = textBoxReportFileName.Text;
            userOptions.ReportTitle = textBoxReportTitle.Text;
            userOptions.ReportSubtitle = textBoxReportSubtitle.Text;
            // StreamWriter overwrites any existing file at path.
            using (StreamWriter writer = new StreamWriter(path))
                new XmlSerializer(typeof(UserOptions)).Serialize(writer, userOptions);
        }

        /// <summary>
        /// Reads the options and applies each again, in the order the window needs them.
        /// </summary>
        public void LoadOptions(string path)
        {
            // The whole object is replaced, so elements missing from the file keep the values
            // UserOptions is constructed with.
            using (StreamReader reader = new StreamReader(path))
                userOptions = (UserOptions)new XmlSerializer(typeof(UserOptions)).Deserialize(reader);
            userOptions.SelectedConfigFile = path;
            // Opening the metafile first refills the layouts and selects the first one; a failed
            // read keeps the old lists.
            if (!string.IsNullOrEmpty(userOptions.SelectedMetafile))
                OpenMetafile(userOptions.SelectedMetafile);
            // Choosing the saved layout refills the field list when it differs from the first, so
            // field checks can only be applied after this step.
            comboBoxRecordLayout.SelectedItem = userOptions.SelectedRecordLayout;
            // Each SetItemChecked fires checkedListBoxEditSets_ItemCheck, which rebuilds the edit
            // list, so the edit checks are applied only after all the sets.
            for (int i = 0; i < checkedListBoxEditSets.Items.Count; i++)
                checkedListBoxEditSets.SetItemChecked(i, userOptions.SelectedEditSets.Contains((string)checkedListBoxEditSets.Items[i]));
            for (int i = 0; i < checkedListBoxEdits.Items.Count; i++)
                checkedListBoxEdits.SetItemChecked(i, !userOptions.LocalEditSetOptions.Contains((string)checkedListBoxEdits.Items[i]));
            // Checking fields fires listViewFields_ItemChecked, which rebuilds the sort-field
            // list, so the sort checks must come next.
            foreach (ListViewItem item in listViewFields.Items)
                item.Checked = userOptions.ReportSelectedFields.Contains((string)item.Tag);
            for (int i = 0; i < checkedListBoxSortFields.Items.Count; i++)
                checkedListBoxSortFields.SetItemChecked(i, userOptions.ReportSortedFields.Contains((string)checkedListBoxSortFields.Items[i]));
            // The check boxes and number fields depend on no list, so they are set last.
            checkBoxSkipEmpty.Checked = userOptions.GlobalEditSetOptions.skipEmpty;
            checkBoxSkipFailed.Checked = userOptions.GlobalEditSetOptions.skipFailed;
            checkBoxSuppressWarnings.Checked = userOptions.GlobalEditSetOptions.suppressWarnings;
            checkBoxReportCountsOnly.Checked = userOptions.ReportCountsOnly;
            numericUpDownStartRecord.Value = userOptions.RecordToEditStartPos;
            numericUpDownNumRecords.Value = userOptions.NumRecordsToEdit;
            textBoxReportFileName.Text = userOptions.ReportFileName;
            textBoxReportTitle.Text = userOptions.ReportTitle;
            textBoxReportSubtitle.Text = userOptions.ReportSubtitle;
        }
    }
}
