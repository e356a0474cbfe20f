/*
 * Holds the choices for one edit run: the config file, the metafile, the record layout and edit
 * sets, edit set options, which records to edit, and report settings. The constructor sets every
 * string to empty and every list to a new empty list, sets RecordToEditStartPos to 1 and
 * NumRecordsToEdit to 0, and creates a GlobalEditSetOptions whose three flags start false.
 */
using System;
using System.Collections.Generic;

public class UserOptions
{
    public String SelectedConfigFile;
    public String SelectedMetafile;
    public String SelectedRecordLayout;
    public List<string> SelectedEditSets;
    public GlobalEditSetOptions GlobalEditSetOptions;
    public List<String> LocalEditSetOptions;
    public bool ReportCountsOnly;
    public int RecordToEditStartPos;
    public int NumRecordsToEdit;
    public List<String> ReportSelectedFields;
    public List<String> ReportSortedFields;
    public string ReportFileName;
    public string ReportTitle;
    public string ReportSubtitle;

    public UserOptions()
    {
        SelectedConfigFile = "";
        SelectedMetafile = "";
        SelectedRecordLayout = "";
        SelectedEditSets = new List<String>();
        GlobalEditSetOptions = new GlobalEditSetOptions();
        LocalEditSetOptions = new List<string>();
        ReportCountsOnly = false;
        // The start position defaults to 1, unlike Datafile's zero-based record positions.
        RecordToEditStartPos = 1;
        NumRecordsToEdit = 0;
        ReportSelectedFields = new List<string>();
        ReportSortedFields = new List<string>();
        ReportFileName = "";
        ReportTitle = "";
        ReportSubtitle = "";
    }
}

public class GlobalEditSetOptions
{
    public bool skipEmpty;
    public bool skipFailed;
    public bool suppressWarnings;

    public GlobalEditSetOptions()
    {
    }
}
