/*
 * Tests MainForm's own logic on the sample files. OpenSample builds the window and opens the
 * sample metafile and data file. Check then sets every edit set, identifier and sort field at
 * once. The tests read the choices back as FormData, save options to a file and load them into a
 * second form, and call the background work method directly so the run happens on the test thread.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RUNEDITS_NET;
using SharedCode;
using Xunit;

/// <summary>
/// The main window's own logic, on the sample files and the engine stand-in.
/// </summary>
public class MainFormTests
{
    static MainForm OpenSample()
    {
        MainForm form = new MainForm();
        // The control is created before any file is opened, in the same order the second form
        // follows in the options test.
        form.CreateControl();
        form.OpenMetafile(EngineTests.SampleMetafile);
        form.OpenDatafile(EngineTests.SampleData);
        return form;
    }

    /// <summary>
    /// Any item not named is unchecked, so one call sets the whole selection. Identifier items are
    /// matched by their Tag, not by the text on show.
    /// </summary>
    static void Check(MainForm form, string[] sets, string[] identifiers, string[] sortFields)
    {
        for (int i = 0; i < form.checkedListBoxEditSets.Items.Count; i++)
            form.checkedListBoxEditSets.SetItemChecked(i, sets.Contains(form.checkedListBoxEditSets.Items[i]));
        foreach (ListViewItem item in form.listViewFields.Items)
            item.Checked = identifiers.Contains((string)item.Tag);
        for (int i = 0; i < form.checkedListBoxSortFields.Items.Count; i++)
            form.checkedListBoxSortFields.SetItemChecked(i, sortFields.Contains(form.checkedListBoxSortFields.Items[i]));
    }

    [Fact]
    public void FormDataComesFromTheWindowsChoices()
    {
        MainForm form = OpenSample();
        // A record length of 32 is 30 characters plus CRLF.
        Assert.Equal("32", form.textBoxRecordLength.Text);
        Assert.Equal("6", form.textBoxRecordCount.Text);
        Check(form, new[] { "Tumor" }, new[] { "County", "Patient ID" }, new[] { "County" });
        // Unchecking an edit in this list is what later shows up as DontRunEditOption for that
        // edit.
        form.checkedListBoxEdits.SetItemChecked(form.checkedListBoxEdits.Items.IndexOf("Site Code"), false);
        form.checkBoxSkipEmpty.Checked = true;
        form.checkBoxSuppressWarnings.Checked = true;
        // The window counts records from 1 and FormData from 0. A start of 2 and a count of 3 give
        // startRecord 1 and endRecord 1 + 3 - 1 = 3.
        form.numericUpDownStartRecord.Value = 2;
        form.numericUpDownNumRecords.Value = 3;

        FormData formData = form.BuildFormData();
        Assert.Equal("Patient Record", formData.activeRecordLayout.name);
        Assert.Equal(new[] { "Tumor" }, formData.editSetNames);
        // recordIdentifiers follows the layout's field order, not the order given to Check, while
        // selectedRecordIdentifiers holds only the sort choice.
        Assert.Equal(new[] { "Patient ID", "County" }, formData.recordIdentifiers);
        Assert.Equal(new[] { "County" }, formData.selectedRecordIdentifiers);
        Assert.Equal(MainForm.SkipEmptyOption | MainForm.SuppressWarningsOption, formData.globalEditOptions);
        Assert.True(formData.skipEmpty && formData.suppressWarnings && !formData.skipFailed);
        Assert.Equal(new Dictionary<string, int> { { "Site Code", MainForm.DontRunEditOption } }, formData.editOptions);
        Assert.Equal(1, formData.startRecord);
        Assert.Equal(3, formData.endRecord);
        // County starts after Patient ID, so the run stores it in the second identifier slot.
        Assert.Equal(new[] { "id1val" }, MainForm.SortedIdentifierColumns(formData));

        // No count means to the end, and the range is kept within the file.
        form.numericUpDownNumRecords.Value = 0;
        // With 6 records, the last zero-based record is 5.
        Assert.Equal(5, form.BuildFormData().endRecord);
        form.numericUpDownStartRecord.Value = 50;
        form.numericUpDownNumRecords.Value = 10;
        // A start of 50 is past the last record, so both ends are pulled back to 5.
        Assert.Equal(new[] { 5, 5 }, new[] { form.BuildFormData().startRecord, form.BuildFormData().endRecord });

        // The same records with LF line ends are one byte shorter each.
        string lf = Path.GetTempFileName();
        File.WriteAllText(lf, File.ReadAllText(EngineTests.SampleData).Replace("\r\n", "\n"));
        form.OpenDatafile(lf);
        Assert.Equal(new[] { "31", "6" }, new[] { form.textBoxRecordLength.Text, form.textBoxRecordCount.Text });
    }

    [Fact]
    public void OptionsAreSavedAndLoadedAgain()
    {
        MainForm form = OpenSample();
        Check(form, new[] { "Demographics", "Tumor" }, new[] { "Sex", "Patient ID" }, new[] { "Sex" });
        form.checkedListBoxEdits.SetItemChecked(form.checkedListBoxEdits.Items.IndexOf("Sex Code"), false);
        form.checkBoxSkipFailed.Checked = true;
        form.checkBoxReportCountsOnly.Checked = true;
        form.numericUpDownStartRecord.Value = 3;
        form.numericUpDownNumRecords.Value = 2;
        form.textBoxReportFileName.Text = "/tmp/report.txt";
        form.textBoxReportTitle.Text = "Title";
        form.textBoxReportSubtitle.Text = "Subtitle";
        string path = Path.GetTempFileName();
        // Saves the window's current choices to the temporary file.
        form.SaveOptions(path);

        MainForm loaded = new MainForm();
        loaded.CreateControl();
        // Only the data file is opened here. The metafile path comes back from the options file,
        // as the next checks show.
        loaded.OpenDatafile(EngineTests.SampleData);
        loaded.LoadOptions(path);
        Assert.Equal(path, loaded.userOptions.SelectedConfigFile);
        Assert.Equal(EngineTests.SampleMetafile, loaded.textBoxMetafile.Text);
        FormData expected = form.BuildFormData(), actual = loaded.BuildFormData();
        Assert.Equal(expected.activeRecordLayout.name, actual.activeRecordLayout.name);
        Assert.Equal(expected.editSetNames, actual.editSetNames);
        Assert.Equal(new Dictionary<string, int> { { "Sex Code", MainForm.DontRunEditOption } }, actual.editOptions);
        Assert.Equal(expected.recordIdentifiers, actual.recordIdentifiers);
        Assert.Equal(new[] { "Sex" }, actual.selectedRecordIdentifiers);
        Assert.Equal(MainForm.SkipFailedOption, actual.globalEditOptions);
        Assert.True(actual.reportCountsOnly);
        // A start of 3 and a count of 2 come back as the zero-based range 2 to 3.
        Assert.Equal(new[] { 2, 3 }, new[] { actual.startRecord, actual.endRecord });
        Assert.Equal(new[] { "/tmp/report.txt", "Title", "Subtitle" },
            new[] { loaded.textBoxReportFileName.Text, loaded.textBoxReportTitle.Text, loaded.textBoxReportSubtitle.Text });
    }

    [Fact]
    public void TheWindowsRunWritesTheErrorRecords()
    {
        MainForm form = OpenSample();
        Check(form, new[] { "Demographics", "Tumor" }, new[] { "Patient ID" }, new string[0]);
        // The folder of DatabasePath is created first, so the run has somewhere to write its
        // database.
        Directory.CreateDirectory(Path.GetDirectoryName(MainForm.DatabasePath));
        // DoWork fills form.outputData, so it must be set before the call.
        form.outputData = new OutputRunEDITSData();

        // FormData goes in as the work argument, and the call returns once the run is done.
        form.backgroundWorker_DoWork(form.backgroundWorker, new DoWorkEventArgs(form.BuildFormData()));

        Assert.Empty(form.outputData.errorList);
        Assert.Equal(new[] { 6, 3, 6 }, new[] { form.outputData.recordsProcessed, form.outputData.recordsWithErrors, form.outputData.totalMessages });
        // id0val keeps the raw field text, so record 4's blank Patient ID reads as eight spaces.
        Assert.Equal(new[] { "2|00000002", "3|00000003", "4|        " },
            EngineTests.Rows(MainForm.DatabasePath, "SELECT recnum, id0val FROM errorrecs ORDER BY recnum"));
    }
}
