/*
 * Runs an edit engine over a data file and turns the SQLite error database it fills into reports.
 * RunEDITS keeps up to five earlier databases in a query folder beside the executable by shifting
 * their names, then hands the form's settings and the fresh database path to the engine.
 * InitializeEditsDatabaseTables defines the five tables, and both report writers call it before
 * reading, so they depend on its column order for positional indexing. WriteEditsReport and
 * WriteCSVReport walk the error records in identifier order. For each record they fetch its failed
 * edits by record number, then each edit's messages and fields by failed edit id; the text report
 * pages its output through two helpers. WriteEditsSummary and GetEditRunSummary give smaller
 * views: a comma-separated summary file and the stored run settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data;
using System.Data.OleDb;
using System.Windows;
using System.Windows.Forms;
using System.ComponentModel;
using SharedCode;
using System.Reflection;
using System.Data.SQLite;

namespace RUNEDITS_NET
{
    /// <summary>
    /// All members are static, so the class keeps no state between calls, and each report method
    /// opens its own connection from the path it is given.
    /// </summary>
    public class RunEdits
    {   
        /// <summary>
        /// Builds the database path, rotates the older databases out of the way, and passes dbpath
        /// and the form's settings to a new EditEngineInstance. outputData goes on by ref so the
        /// engine's counts and collected problems reach the caller, and e goes on with the
        /// background worker.
        /// </summary>
        static public void RunEDITS(FormData formData, Datafile dfile, Metafile metafile, DoWorkEventArgs e, ref OutputRunEDITSData outputData)
        {
            // The query folder is found relative to the executable rather than the working
            // directory, so every run uses the same databases wherever it is started from.
            string queryDir = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "query");
            string dbpath = Path.Combine(queryDir, "sqlite_errors.db");

            // All the moves share one try block, so the first failure, such as a locked file,
            // skips the moves after it and the run goes on with whatever files are left.
            try
            {
                // Rotation runs from the oldest name down so each move lands on a name just freed:
                // errors5_prev is removed, 4 becomes 5, 3 becomes 4 and so on, and last run's
                // sqlite_errors.db ends as errors1_prev. In the other order File.Move would find
                // each target still present and throw.
                if (File.Exists(Path.Combine(queryDir, "errors5_prev.db")))
                {
                    File.Delete(Path.Combine(queryDir, "errors5_prev.db"));
                }
                if (File.Exists(Path.Combine(queryDir, "errors4_prev.db")))
                {
                    File.Move(Path.Combine(queryDir, "errors4_prev.db"), Path.Combine(queryDir, "errors5_prev.db"));
                }
                if (File.Exists(Path.Combine(queryDir, "errors3_prev.db")))
                {
                    File.Move(Path.Combine(queryDir, "errors3_prev.db"), Path.Combine(queryDir, "errors4_prev.db"));
                }
                if (File.Exists(Path.Combine(queryDir, "errors2_prev.db")))
                {
                    File.Move(Path.Combine(queryDir, "errors2_prev.db"), Path.Combine(queryDir, "errors3_prev.db"));
                }
                if (File.Exists(Path.Combine(queryDir, "errors1_prev.db")))
                {
                    File.Move(Path.Combine(queryDir, "errors1_prev.db"), Path.Combine(queryDir, "errors2_prev.db"));
                }
                if (File.Exists(Path.Combine(queryDir, "sqlite_errors.db")))
                {
                    File.Move(Path.Combine(queryDir, "sqlite_errors.db"), Path.Combine(queryDir, "errors1_prev.db"));
                }
            }
            catch
            {
                // just pass if this fails for some reason.
            }

            try
            {
                EditEngineInstance editEngine = new EditEngineInstance();

                // dbpath names the file the rotation just moved away, so unless the rotation
                // stopped early there is no file at that path when the engine starts.
                editEngine.RunEDITS(dfile, metafile,
					dbpath,
                    formData.activeRecordLayout,
                    formData.editSetNames,
                    formData.recordIdentifiers,
                    formData.selectedRecordIdentifiers,
                    formData.globalEditOptions,
                    formData.editOptions,
                    formData.skipEmpty,
                    formData.skipFailed,
                    formData.suppressWarnings,
                    formData.startRecord,
                    formData.endRecord,
                    formData.reportCountsOnly,
                    formData.errorLimit,
                    ref outputData,
                    formData.backgroundWorker,
                    e);

                // Problems the engine collected stay in outputData.errorList. The main window
                // shows them in a modal dialog on the UI thread once the run has completed.
            }
            catch (Exception ex)
            {
                // Any exception from the engine is shown in a message box and the method returns
                // normally, so the caller sees no exception.
                MessageBox.Show(ex.Message);
                return;
            }
        }

        /// <summary>
        /// Gives each of the five tables passed by ref its name, columns and optional index on the
        /// given connection, then calls CreateTable on it. The readers below index rows by
        /// position, so inserting or reordering a column here shifts every index they use.
        /// </summary>
        static public void InitializeEditsDatabaseTables(SQLiteConnection conn, string dbpath,
            ref EditsDatabaseTable editRunTable,
            ref EditsDatabaseTable errorRecsTable,
            ref EditsDatabaseTable editFailuresTable,
            ref EditsDatabaseTable editErrorsTable,
            ref EditsDatabaseTable editFieldsTable)
        {
			// table cols

            List<EditsDatabaseColumn> cols = new List<EditsDatabaseColumn>();

            cols.Clear();
            cols.Add(new EditsDatabaseColumn("key", ColumnType.String));
            cols.Add(new EditsDatabaseColumn("value", ColumnType.String));
            // editrun holds the run's settings as key/value text pairs; WriteEditsReport prints
            // them at the top of the report and GetEditRunSummary returns them.
            editRunTable.Init(conn, dbpath, "editrun", cols, null, null);
            editRunTable.CreateTable();

            cols.Clear();
            // errorrecs rows hold recnum at position 0, then 40 name/value pairs with the name of
            // pair i at 2i+1 and its value at 2i+2, then errcount and warncount at 81 and 82, for
            // 83 columns. Example: pair 0 is id0 at 1 and id0val at 2; pair 39 is id39 at 79 and
            // id39val at 80.
            cols.Add(new EditsDatabaseColumn("recnum", ColumnType.Int));
            for (int i = 0; i < 40; i++)
            {
                cols.Add(new EditsDatabaseColumn(string.Format("id{0}", i.ToString()), ColumnType.String));
                cols.Add(new EditsDatabaseColumn(string.Format("id{0}val", i.ToString()), ColumnType.String));
            }
            cols.Add(new EditsDatabaseColumn("errcount", ColumnType.Int));
            cols.Add(new EditsDatabaseColumn("warncount", ColumnType.Int));
            errorRecsTable.Init(conn, dbpath, "errorrecs", cols, null, null);
            errorRecsTable.CreateTable();

            cols.Clear();
            // editfailures has one row per failed edit of a record; failededitid is the key the
            // message and field tables refer to, and the index on recnum serves the per-record
            // lookup both report writers run for every record.
            cols.Add(new EditsDatabaseColumn("failededitid", ColumnType.Int));
            cols.Add(new EditsDatabaseColumn("recnum", ColumnType.Int));
            cols.Add(new EditsDatabaseColumn("editname", ColumnType.String));
			editFailuresTable.Init(conn, dbpath,
				"editfailures", cols,
				IndexName:"editfailidx",
				IndexCol: "recnum"
			);
            editFailuresTable.CreateTable();

            cols.Clear();
            cols.Add(new EditsDatabaseColumn("failededitid", ColumnType.Int));
            // editfields lists the field titles and values behind a failed edit; both readers look
            // them up by failededitid and read title at position 1 and value at 2.
            cols.Add(new EditsDatabaseColumn("field_title", ColumnType.String));
            cols.Add(new EditsDatabaseColumn("field_value", ColumnType.String));
            editFieldsTable.Init(conn, dbpath,
				"editfields", cols,
				IndexName:"fieldidx",
				IndexCol: "failededitid"
			);
            editFieldsTable.CreateTable();

            cols.Clear();
            // editerrors keeps a failed edit's messages; both report writers read msg at position
            // 2 and msg_type at 3.
            cols.Add(new EditsDatabaseColumn("msgnum", ColumnType.Int));
            cols.Add(new EditsDatabaseColumn("failededitid", ColumnType.Int));
            cols.Add(new EditsDatabaseColumn("msg", ColumnType.String));
            cols.Add(new EditsDatabaseColumn("msg_type", ColumnType.String));
            editErrorsTable.Init(conn, dbpath,
				"editerrors", cols,
				IndexName:"erroridx",
				IndexCol: "failededitid"
			);
            editErrorsTable.CreateTable();
        }

		/// <summary>
		/// Writes a paged text report: a line naming the file, the run settings, an optional
		/// summary by edit, and, when writeMainReport is set, every error record in the start/end
		/// range with its failed edits, messages and fields. Exceptions inside the main try go to
		/// errorList instead of the caller. sortedIdentifiers are joined into the ORDER BY clause
		/// as given, so each must name an errorrecs column.
		/// </summary>
		static public void WriteEditsReport(
            List<string> sortedIdentifiers,
            string dbpath,
            string reportFileName,
            string reportTitle, string reportSubtitle,
            int linesPerPage,
            List<EditSummaryInfo> editSummaries,
            long startErrorRecord, long endErrorRecord,
            bool writeMainReport,
            bool writeSummarySection,
            bool omitZeroCounts,
            BackgroundWorker backgroundWorker,
            ref List<ErrorObject> errorList
        )
        {
            // i and k are shared by several loops below, and each loop sets them before use.
            int i = 0;
            int k = 0;
            int failedFieldCount = 0;
            List<string> failedEdit = null;
            List<string> failedField = null;
            List<string> editError = null;


            // lineNumber and pageNumber are the only paging state; they are passed by ref to the
            // page helpers, which advance them.
            int lineNumber = 1;
            int pageNumber = 1;
            // One timestamp is taken up front so every page header shows the same date and time.
            string dateStr = DateTime.Now.ToString();
            // idcount is set once, from the first record written, and then used for every later
            // record.
            int idcount = 0;
            string settingValue = "";
            string settingName = "";

			EditsDatabaseTable editRunTable = new EditsDatabaseTable();
			EditsDatabaseTable errorRecsTable = new EditsDatabaseTable();
			EditsDatabaseTable editFailuresTable = new EditsDatabaseTable();
			EditsDatabaseTable editErrorsTable = new EditsDatabaseTable();
			EditsDatabaseTable editFieldsTable = new EditsDatabaseTable();

            string methodContext = "RunEDITS";
            string methodName = MethodBase.GetCurrentMethod().Name;

			// make sure output directory exists
            try // catch permissions errors or whatnot
            {
                // A bare file name resolves to the working directory. Any failure here is only
                // recorded, and the method goes on to try opening the report file.
                if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(reportFileName))))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(reportFileName)));
                }
            }
            catch (Exception directoryEx)
            {
                string errorText = directoryEx.Message + Environment.NewLine + string.Format(
                    "Could not create the directory for report file {0}.",
                    reportFileName);
                ErrorObject error = new ErrorObject(ErrorType.FileAccessError, methodContext, methodName, errorText);
				errorList.Add(error);
            }

            try
            {
                // The writer is opened even if the directory step failed; if the folder is still
                // missing the constructor throws and the catch below records it.
                using (StreamWriter sw = new StreamWriter(reportFileName))
                {
                    string connString = "Data Source=" + dbpath;

                    using (SQLiteConnection conn = new SQLiteConnection(connString))
                    {
                        // Here the tables are set up before the connection is opened, unlike in
                        // WriteCSVReport, and the state check below opens it only if it is still
                        // closed.
                        InitializeEditsDatabaseTables(conn,
                            dbpath,
                            ref editRunTable,
                            ref errorRecsTable,
                            ref editFailuresTable,
                            ref editErrorsTable,
                            ref editFieldsTable);

                        // wrap the report write in a transaction. The reads should be much faster.
                        if (conn.State != ConnectionState.Open)
                        {
                            conn.Open();
                        }
                        // trans is committed only after the end marker is written.
                        SQLiteTransaction trans = conn.BeginTransaction();

                        // {0, 25} right-aligns the label in 25 characters, the same width as the
                        // settings lines below, so the dashes line up.
                        sw.WriteLine(string.Format("{0, 25} - {1}", "Report File", reportFileName));

                        // output the report globals: variables etc
                        List<string> reportGlobals = new List<string>();
                        // editRunTable is pointed at the opened connection before its select.
                        editRunTable.conn = conn;
                        editRunTable.Select("");
                        // Each row arrives as strings in column order, key first; a row with fewer
                        // than two columns prints an empty name or value instead of throwing.
                        while (editRunTable.IterateSelect(ref reportGlobals))
                        {
                            settingName = settingValue = "";

                            if (reportGlobals.Count > 0)
                            {
                                settingName = reportGlobals[0];
                            }
                            if (reportGlobals.Count > 1)
                            {
                                settingValue = reportGlobals[1];
                            }

                            sw.WriteLine(string.Format("{0,25} - {1}", settingName, settingValue));													
                        }

                        // Write the summary sections, if requested
                        if (writeSummarySection)
                        {
                            string summaryLine = "";

                            // The summary starts on its own page; the header resets lineNumber and
                            // advances pageNumber.
                            WritePageHeaderToTextReport(sw,
                                reportTitle, reportSubtitle, dateStr, ref pageNumber, ref lineNumber);

                            // Sort by editname before we output this list
                            editSummaries = editSummaries.OrderBy(x => x.name).ToList();

                            // Names are right-aligned in 50 characters and each count in 6, so
                            // counts 3, 0 and 12 print as five spaces and 3, five spaces and 0,
                            // four spaces and 12. This heading passes empty titles for a page
                            // break, while the edit lines below pass the title with " Summary by
                            // Edit".
                            WriteLineToTextReport(sw, string.Format(
                                "{0,50} - {1,6} {2,6} {3,6}",
                                "Edit", "Errors", "Warnings", "Skips"), "", "", dateStr,
                                linesPerPage, ref pageNumber, ref lineNumber);

                            foreach (EditSummaryInfo editSum in editSummaries)
                            {
                                // With omitZeroCounts set, an edit is left out only when all three
                                // counts are zero; any single non-zero count keeps it.
                                if (!omitZeroCounts || editSum.errors != 0
                                    || editSum.warns != 0 || editSum.skips != 0)
                                {
                                    summaryLine = string.Format("{0,50} - {1,6} {2,6} {3,6}",
                                        editSum.name, editSum.errors, editSum.warns, editSum.skips);

                                    WriteLineToTextReport(sw, summaryLine,
                                        reportTitle + " Summary by Edit", "", dateStr,
                                        linesPerPage, ref pageNumber, ref lineNumber);
                                }
                            }

                            // Totals add every summary, omitted ones included, which changes
                            // nothing because an omitted edit has only zero counts. Example: 3 and
                            // 5 errors on two edits give a total of 8.
                            int errors = 0;
                            int warns = 0;
                            int skips = 0;
                            foreach (EditSummaryInfo editSum in editSummaries)
                            {
                                errors += editSum.errors;
                                warns += editSum.warns;
                                skips += editSum.skips;
                            }

                            WriteLineToTextReport(sw, "", "", "", dateStr,
                                linesPerPage, ref pageNumber, ref lineNumber);

                            WriteLineToTextReport(sw, string.Format(
                                "{0,50} - {1,6} {2,6} {3,6}",
                                "Totals", errors, warns, skips), "", "", dateStr,
                                linesPerPage, ref pageNumber, ref lineNumber);

                            // intentionally omiting the summaries by record. It takes too long and doesn't
                            // convey much information.
                        }

                        // Without the main report the method returns here: the using blocks close
                        // the writer and connection and the finally block closes the tables, but
                        // trans.Commit is not reached.
                        if (!writeMainReport)
                        {
                            return;
                        }

                        //
                        // main report
                        // first read and write the report definitions from the database
                        // 
                        pageNumber = 1;
                        // pageNumber was set back to 1 just above, so the main report numbers its
                        // pages from 1 again and its first header gets no leading newline.
                        WritePageHeaderToTextReport(sw,
                            reportTitle, reportSubtitle, dateStr, ref pageNumber, ref lineNumber);

                        bool hasData = true;
                        List<List<string>> inputRecordBatch = new List<List<string>>();
                        // Identifier columns come in the given order with recnum last as the
                        // tiebreaker. Example: id0 and id3 give "ORDER BY id0,id3,recnum"; with
                        // none it is "ORDER BY recnum".
                        string orderBy = "ORDER BY ";
                        foreach (string ri in sortedIdentifiers)
                        {
                            orderBy += ri + ",";
                        }

                        orderBy += "recnum";
                        errorRecsTable.Select(orderBy);

                        string identifierName = "";
                        string identifierValue = "";
                        // The three lookups are prepared once with @param1 and bound per call
                        // below, linking errorrecs.recnum to editfailures.recnum and each
                        // failededitid to its messages and fields.
                        editFailuresTable.SetupParametrizedSelect("where recnum == @param1", "@param1");
                        editErrorsTable.SetupParametrizedSelect("WHERE failededitid == @param1", "@param1");
                        editFieldsTable.SetupParametrizedSelect("WHERE failededitid == @param1", "@param1");

                        int hasDataRecordCount = 0;
                        int count = 0;
                        // The loop ends when the batch select reports no more rows or when the end
                        // of the range is passed. The returned flag only decides whether another
                        // pass follows; whatever the call put in inputRecordBatch is walked either
                        // way.
                        while (hasData)
                        {
                            hasData = errorRecsTable.BatchIterateSelect(ref inputRecordBatch);
                            for (int batchSize = inputRecordBatch.Count, batchIndex = 0; batchIndex < batchSize; ++batchIndex)
                            {
                                // hasDataRecordCount is the 1-based position in sorted order and
                                // advances before the range checks, so skipped rows count too.
                                // Example: start 11 and end 20 skip positions 1 to 10, write 11 to
                                // 20 and stop on reaching position 21.
                                hasDataRecordCount += 1;
                                if (hasDataRecordCount < startErrorRecord)
                                {
                                    continue;
                                }
                                if (hasDataRecordCount > endErrorRecord)
                                {
                                    hasData = false;
                                    break;
                                }

                                List<string> currentRecord = inputRecordBatch[batchIndex];
                                Int64 recordNumber = Convert.ToInt64(currentRecord[0]);

                                // count advances only for written records, so this branch runs on
                                // the first record inside the range, not on the first row read.
                                if (count == 0)
                                {
                                    // With 83 columns, Count - 2 is 81, so i runs 1, 3, ..., 79
                                    // over all 40 name positions and stops short of errcount and
                                    // warncount. A non-empty name is counted wherever it sits
                                    // among the pairs.
                                    for (i = 1; i < currentRecord.Count - 2; i += 2)
                                    {
                                        // count the non-empty identifiers
                                        if (!string.IsNullOrEmpty(currentRecord[i]))
                                        {
                                            idcount++;
                                        }
                                    }
                                }

                                WriteLineToTextReport(sw, "",
                                    reportTitle, reportSubtitle, dateStr,
                                    linesPerPage, ref pageNumber, ref lineNumber);

                                WriteLineToTextReport(sw, "------------------------------------------------------------------------",
                                    reportTitle, reportSubtitle, dateStr,
                                    linesPerPage, ref pageNumber, ref lineNumber);

                                WriteLineToTextReport(sw, "Record #" + recordNumber.ToString(),
                                    reportTitle, reportSubtitle, dateStr,
                                    linesPerPage, ref pageNumber, ref lineNumber);

                                // Only the first idcount pairs are printed, which matches the
                                // counted names when they fill pairs from id0 upward. Example:
                                // idcount 2 prints positions 1 and 2, then 3 and 4. Surrounding
                                // double quotes are trimmed from names and values.
                                for (i = 0; i < idcount; ++i)
                                {
                                    identifierName = currentRecord[2 * i + 1];
                                    identifierName = identifierName.Trim('"');
                                    identifierValue = currentRecord[2 * i + 2];
                                    identifierValue = identifierValue.Trim('"');

                                    WriteLineToTextReport(sw, identifierName + ": " + identifierValue,
                                        reportTitle, reportSubtitle, dateStr,
                                        linesPerPage, ref pageNumber, ref lineNumber);
                                }

                                WriteLineToTextReport(sw, "------------------------------------------------------------------------",
                                    reportTitle, reportSubtitle, dateStr,
                                    linesPerPage, ref pageNumber, ref lineNumber);

                                List<List<string>> failedEdits = new List<List<string>>();
                                // The record number is bound as text; each returned row reads
                                // failededitid at 0 and editname at 2.
                                editFailuresTable.ParametrizedSelect("@param1", recordNumber.ToString(), ref failedEdits);

                                for (int failedEditCount = failedEdits.Count, failedEditIndex = 0; failedEditIndex < failedEditCount; ++failedEditIndex)
                                {
                                    failedEdit = failedEdits[failedEditIndex];
                                    int failedEditId = Convert.ToInt32(failedEdit[0]);
                                    string editName = failedEdit[2].Trim('"');

                                    WriteLineToTextReport(sw, "  Edit: " + editName,
                                        reportTitle, reportSubtitle, dateStr,
                                        linesPerPage, ref pageNumber, ref lineNumber);

                                    List<List<string>> editErrors = new List<List<string>>();
                                    editErrorsTable.ParametrizedSelect("@param1",
                                        failedEditId.ToString(), ref editErrors);

                                    int editErrorCount = editErrors.Count;
                                    string messageType = "";
                                    // msg_type codes E, W and M become Error, Warning and Message;
                                    // any other code is printed as stored.
                                    for (k = 0; k < editErrorCount; ++k)
                                    {
                                        editError = editErrors[k];
                                        messageType = editError[3].Trim('"');
                                        if (messageType == "E")
                                        {
                                            messageType = "Error";
                                        }
                                        else if (messageType == "W")
                                        {
                                            messageType = "Warning";
                                        }
                                        else if (messageType == "M")
                                        {
                                            messageType = "Message";
                                        }

                                        WriteLineToTextReport(sw, string.Format(
                                            "  {0}: {1}", messageType, editError[2].Trim('"')), reportTitle, reportSubtitle, dateStr,
                                            linesPerPage, ref pageNumber, ref lineNumber);
                                    }

                                    List<List<string>> editFailedFields = new List<List<string>>();
                                    editFieldsTable.ParametrizedSelect("@param1",
                                        failedEditId.ToString(), ref editFailedFields);
                                    failedFieldCount = editFailedFields.Count;
                                    for (i = 0; i < failedFieldCount; ++i)
                                    {
                                        failedField = editFailedFields[i];

                                        // Field titles are right-aligned in 38 characters and
                                        // values wrapped in single quotes, so title Age with value
                                        // 45 prints as 35 spaces, then Age: '45'.
                                        WriteLineToTextReport(sw, string.Format("{0,38}: '{1}'",
                                            failedField[1].Trim('"'), failedField[2].Trim('"')),
                                            reportTitle, reportSubtitle, dateStr,
                                            linesPerPage, ref pageNumber, ref lineNumber);
                                    }
                                    // A 72-dash rule closes each failed edit, matching the width
                                    // of the page header underline.
                                    WriteLineToTextReport(sw, new string('-', 72),
                                        reportTitle, reportSubtitle, dateStr,
                                        linesPerPage, ref pageNumber, ref lineNumber);
                                }

                                count += 1;
                                // Progress is reported every 1000 written records and again after
                                // each batch; the value passed is the running record count, not a
                                // percentage.
                                if (count % 1000 == 0)
                                {
                                    backgroundWorker.ReportProgress(count);
                                }
                            }
                            backgroundWorker.ReportProgress(count);
                        }

                        // The end marker goes through the pager like any other line, so it can
                        // start a new page.
                        WriteLineToTextReport(sw, "*** END OF REPORT ***", reportTitle, reportSubtitle, dateStr,
                            linesPerPage, ref pageNumber, ref lineNumber);

                        trans.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including from opening the report file or the database, becomes
                // one ExceptionError in errorList, and whatever was written before it stays in the
                // file.
                string errText = string.Format("An error occurred while writing the report: {0}", ex.Message);
                ErrorObject exceptionDescriptor = new ErrorObject(ErrorType.ExceptionError, methodContext, methodName, errText);
                errorList.Add(exceptionDescriptor);
            }
            finally
            {
                // The tables are closed whether the report succeeded, failed or returned early
                // without the main report.
                editRunTable.Close();
                errorRecsTable.Close();
                editErrorsTable.Close();
                editFailuresTable.Close();
                editFieldsTable.Close();
            }
        }

        // Writes a line to the output file.  This function is responsible for knowing what the max number
        // of lines per page is, and will call WritePageHeaderToTextReport() appropriately if we have reached it.      
        static void WriteLineToTextReport(StreamWriter sw, string line, string reportTitle, string reportSubtitle, string dateStr, 
            int linesPerPage, ref int pagenumber, ref int linenumber)
        {                 
            if (linenumber > linesPerPage)
            {
                WritePageHeaderToTextReport(sw, reportTitle, reportSubtitle, dateStr, ref pagenumber, ref linenumber);
            }

            sw.WriteLine(line);
            
            linenumber = linenumber + 1;
        }

        // Writes the header to the report file.  This is called when we are done with a page and need to start
        // a new page.
        static void WritePageHeaderToTextReport(StreamWriter sw, string reportTitle, string reportSubtitle, string dateStr, ref int pagenumber, ref int linenumber)
        {
            string outputline = "";

            // Pages after the first start with an extra newline ahead of the form feed; the first
            // page starts with the form feed itself.
            if (pagenumber > 1)
            {
                outputline += Environment.NewLine;
            }

            // form feed char
            outputline += (char)12;
            // linenumber is reset to 1 and then moved on by 4 for the header, so body lines on
            // every page start at 5, whether or not a subtitle is printed.
            linenumber = 1;
            // The title is left-aligned in 40 characters, and pagenumber++ prints the current
            // number before advancing it, so page 1 prints "page 1" and leaves pagenumber at 2.
            outputline = outputline + string.Format("{0, -40} page {1}    {2}" + Environment.NewLine, reportTitle, pagenumber++, dateStr);

            if (!string.IsNullOrEmpty(reportSubtitle))
            {
                outputline = outputline + reportSubtitle + Environment.NewLine;
            }
            
            outputline = outputline + new string('_', 72) + Environment.NewLine;

            linenumber = linenumber + 4;

            // WriteLine adds one more line break after the underline's own, which leaves a blank
            // line under the header.
            sw.WriteLine(outputline);
        }

        #region CSV dump
        /// <summary>
        /// Writes the same error records as the main text report, in the same order and range, as
        /// CSV with one row per message and failed field of each failed edit. The header row is
        /// written with the first record in range, so no records in range means an empty file.
        /// Exceptions inside the try go to errorList.
        /// </summary>
        static public void WriteCSVReport(
            List<string> sortedIdentifiers,
            string dbpath,
            string reportFileName,
            long startErrorRecord, long endErrorRecord,
            BackgroundWorker backgroundWorker,
            ref List<ErrorObject> errorList)
        {
            int i = 0;
            int k = 0;
            int failedFieldCount = 0;
            List<string> failedEdit = null;
            List<string> failedField = null;
            List<string> editError = null;
            int columnCount = 0;

            EditsDatabaseTable editRunTable = new EditsDatabaseTable();
            EditsDatabaseTable errorRecsTable = new EditsDatabaseTable();
            EditsDatabaseTable editFailuresTable = new EditsDatabaseTable();
            EditsDatabaseTable editErrorsTable = new EditsDatabaseTable();
            EditsDatabaseTable editFieldsTable = new EditsDatabaseTable();

            string methodContext = "RunEDITS";
            string methodName = MethodBase.GetCurrentMethod().Name;

            // make sure output directory exists; a bare file name resolves to the working directory
            if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(reportFileName))))
            {
                // Unlike WriteEditsReport, a failure to create the folder is not caught and leaves
                // this method as an exception before any table is set up.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(reportFileName)));
            }

            // main report implementation
            try
            {
                using (StreamWriter sw = new StreamWriter(reportFileName))
                {
                    string connString = "Data Source=" + dbpath;

                    using (SQLiteConnection conn = new SQLiteConnection(connString))
                    {
                        // The connection is opened and the transaction started before the tables
                        // are set up, so the setup runs inside the transaction.
                        conn.Open();

                        SQLiteTransaction trans = conn.BeginTransaction();

                        InitializeEditsDatabaseTables(conn,
                            dbpath,
                            ref editRunTable,
                            ref errorRecsTable,
                            ref editFailuresTable,
                            ref editErrorsTable,
                            ref editFieldsTable);

                        bool hasData = true;
                        List<List<string>> inputRecordBatch = new List<List<string>>();
                        // Same ordering as the text report: identifiers in the given order, recnum
                        // last.
                        string orderBy = "ORDER BY ";

                        foreach (string ri in sortedIdentifiers)
                        {
                            orderBy += ri + ",";
                        }

                        orderBy += "recnum";
                        errorRecsTable.Select(orderBy);

                        editFailuresTable.SetupParametrizedSelect("where recnum == @param1", "@param1");
                        editErrorsTable.SetupParametrizedSelect("WHERE failededitid == @param1", "@param1");
                        editFieldsTable.SetupParametrizedSelect("WHERE failededitid == @param1", "@param1");

						// headers is built once and written with the first record in range;
						// identifierValues is rebuilt for every record.
						string headers = "Record Number,";
						string identifierValues = "";
                        int hasDataRecordCount = 0;
                        int count = 0;
                        while (hasData)
                        {
                            hasData = errorRecsTable.BatchIterateSelect(ref inputRecordBatch);
                            for (int batchSize = inputRecordBatch.Count, batchIndex = 0; batchIndex < batchSize; ++batchIndex)
                            {
                                hasDataRecordCount += 1;
                                if (hasDataRecordCount < startErrorRecord)
                                {
                                    continue;
                                }
                                if (hasDataRecordCount > endErrorRecord)
                                {
                                    hasData = false;
                                    break;
                                }

                                List<string> currentRecord = inputRecordBatch[batchIndex];
                                Int64 recordNumber = Convert.ToInt64(currentRecord[0]);

								identifierValues = "";
                                if (count == 0)
                                {
                                    // i runs 1, 3, ..., 19, so only the names of the first ten
                                    // pairs, id0 to id9, are checked, and columnCount counts the
                                    // non-empty ones. Example: names only in id0 and id1 give
                                    // columnCount 2 and a header of Record Number, those two
                                    // names, then the fixed columns.
                                    for (i = 1; i < 21; i += 2)
                                    {
                                        // collect the non-empty identifier names
                                        if (!string.IsNullOrEmpty(currentRecord[i]))
                                        {
											headers = headers + CsvValue(currentRecord[i]) + ",";
											columnCount += 1;
                                        }
                                    }

									// The five fixed columns follow the identifier names in the
									// same order as the values written in each row below.
									headers += "Edit Name,Message Type,Reason for Failure,Field Name,Field Value";
									sw.WriteLine(headers);
                                }
								// Values sit at 2i+2, after each name. Surrounding quotes are
								// stripped, and the values are quoted where CSV needs it and
								// joined with commas with no trailing one.
								for (i = 0; i < columnCount; ++i)
								{
									identifierValues += CsvValue(currentRecord[2*i+2].Trim('"'));
									if (i < columnCount-1)
									{
										identifierValues += ",";
									}
								}

                                // Each editfailures row for this record holds failededitid at 0
                                // and editname at 2.
                                List<List<string>> failedEdits = new List<List<string>>();
                                editFailuresTable.ParametrizedSelect("@param1", recordNumber.ToString(), ref failedEdits);

								// These four lists are reused for every failed edit and cleared at
								// its start, so nothing from one edit carries into the next.
								List<string> messageTypes = new List<string>();
								List<string> messageTexts = new List<string>();
								List<string> failedFieldNames = new List<string>();
								List<string> failedFieldValues = new List<string>();

                                for (int failedEditCount = failedEdits.Count, failedEditIndex = 0; failedEditIndex < failedEditCount; ++failedEditIndex)
                                {
                                    messageTypes.Clear();
                                    messageTexts.Clear();
                                    failedFieldNames.Clear();
                                    failedFieldValues.Clear();

                                    failedEdit = failedEdits[failedEditIndex];
                                    int failedEditId = Convert.ToInt32(failedEdit[0]);
                                    string editName = failedEdit[2].Trim('"');

                                    List<List<string>> editErrors = new List<List<string>>();
                                    editErrorsTable.ParametrizedSelect("@param1", failedEditId.ToString(), ref editErrors);
									
                                    int editErrorCount = editErrors.Count;
                                    for (k = 0; k < editErrorCount; k++)
                                    {
                                        editError = editErrors[k];
                                        // editerrors row: [2] msg, [3] msg_type. Output follows
                                        // the header order: Message Type, then Reason for Failure.
                                        messageTypes.Add(editError[3].Trim('"'));
                                        messageTexts.Add(editError[2].Trim('"'));
                                    }

                                    List<List<string>> editFailedFields = new List<List<string>>();
                                    editFieldsTable.ParametrizedSelect("@param1", failedEditId.ToString(), ref editFailedFields);

									failedFieldCount = editFailedFields.Count;
									for (i = 0; i < failedFieldCount; ++i)
									{
										failedField = editFailedFields[i];
										failedFieldNames.Add(failedField[1].Trim('"'));
										failedFieldValues.Add(failedField[2].Trim('"'));
									}

									// One row is written for every pairing of a message with a
									// failed field of the edit. Example: two messages and three
									// fields give six rows; an edit with no fields, or no
									// messages, writes no rows.
									for (i = 0; i < messageTypes.Count; ++i )
									{
										for (k = 0; k < failedFieldNames.Count; ++k)
										{	
											// With no identifier columns the identifier field is
											// dropped from the row, so rows keep the header's
											// field count instead of carrying an empty column.
											// Message types are written as stored, without the
											// wording the text report uses.
											if (columnCount > 0)
											{
												// The edit name and the message text are wrapped in
												// double quotes, with their own quotes doubled. The
												// other values are quoted only where CSV needs it.
												sw.WriteLine(string.Format(
													"{0},{1},\"{2}\",{3},\"{4}\",{5},{6}",
													recordNumber,
													identifierValues,
													editName.Replace("\"", "\"\""),
													messageTypes[i],
													messageTexts[i].Replace("\"", "\"\""),
													CsvValue(failedFieldNames[k]),
													CsvValue(failedFieldValues[k])));
											}
											else 
											{
												sw.WriteLine(string.Format(
													"{0},\"{1}\",{2},\"{3}\",{4},{5}",
													recordNumber,
													editName.Replace("\"", "\"\""),
													messageTypes[i],
													messageTexts[i].Replace("\"", "\"\""),
													CsvValue(failedFieldNames[k]),
													CsvValue(failedFieldValues[k])));
											}
										}
									}
                                }

                                count += 1;
                                // Progress is reported every 1000 written records and once more
                                // after the commit with the final count.
                                if (count % 1000 == 0)
                                {
                                    backgroundWorker.ReportProgress(count);
                                }
                            }
                        }

                        trans.Commit();
                        backgroundWorker.ReportProgress(count);
                    }
                }
            }
            catch (Exception ex)
            {
                string errText = string.Format("An error occurred while writing the report: {0}", ex.Message);
                ErrorObject exceptionDescriptor = new ErrorObject(ErrorType.ExceptionError, methodContext, methodName, errText);
                errorList.Add(exceptionDescriptor);
            }
            finally
            {
                editRunTable.Close();
                errorRecsTable.Close();
                editErrorsTable.Close();
                editFailuresTable.Close();
                editFieldsTable.Close();
            }
        }

        // Quotes a CSV value that holds a comma, a double quote or a line break, doubling its
        // quotes, and leaves any other value as it is.
        static string CsvValue(string value)
        {
            // Example: a,b becomes "a,b" in quotes, and say "hi" becomes "say ""hi""" in quotes. A
            // null value throws at IndexOfAny.
            if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
            {
                return value;
            }
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }
        #endregion CSV dump

        /// <summary>
        /// Writes one line per edit to summary.txt in the working directory as
        /// errors,warns,skips,name, with the name last and unquoted. The list in outputData is
        /// sorted by name in place, so the caller sees the new order afterwards.
        /// </summary>
        static public void WriteEditsSummary(OutputRunEDITSData outputData, bool omitZeroCounts)
        {
            using (StreamWriter sw = new StreamWriter("summary.txt"))
            {
                outputData.editSummaries.Sort( (x,y) => x.name.CompareTo(y.name) );

                foreach (EditSummaryInfo esInfo in outputData.editSummaries)
                {
                    // Same filter as the text summary: with omitZeroCounts set, an edit is left
                    // out only when all three counts are zero.
                    if (!omitZeroCounts || esInfo.errors != 0 || esInfo.warns != 0 || esInfo.skips != 0)
                    {
                        sw.WriteLine(string.Format("{0},{1},{2},{3}", esInfo.errors, esInfo.warns, esInfo.skips, esInfo.name));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the editrun key/value rows of the database at dbPath as lists of strings, key
        /// first. Only the editrun table is set up, on a connection of its own.
        /// </summary>
        static public List<List<string>> GetEditRunSummary(string dbPath)
        {
            List<List<string>> outList = new List<List<string>>();

            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + dbPath))
            {
                conn.Open();

                EditsDatabaseTable editRunTable = new EditsDatabaseTable();
                List<EditsDatabaseColumn> cols = new List<EditsDatabaseColumn>();

                cols.Add(new EditsDatabaseColumn("key", ColumnType.String));
                cols.Add(new EditsDatabaseColumn("value", ColumnType.String));
                editRunTable.Init(conn, dbPath, "editrun", cols, null, null);
                editRunTable.CreateTable();
                editRunTable.Select("");
                List<string> kvpairs = new List<string>();
                while (editRunTable.IterateSelect(ref kvpairs))
                {
                    // kvpairs is the same variable passed on every call, so each row is copied
                    // before it is kept; without the copy every entry could end up as one list if
                    // the call refills it in place.
                    List<string> copy = new List<string>(kvpairs);
                    outList.Add(copy);
                }
				editRunTable.Close();
            }
            return outList;
        }
    }
}
