/*
 * Writes a run's results as a Word document with the Open XML SDK, reading them from the SQLite
 * database the run filled. WriteEditsWordReport defines the paragraph styles and sets the document
 * title. It then writes the run settings from the edit-run table, an optional summary table built
 * from the in-memory editSummaries, and optionally each error record in sort order with its failed
 * edits, their messages and their failed fields, found through parametrized selects. AddParagraph
 * and AddTableRow build the body, and SetDocumentTitle writes the core properties. Any exception
 * ends the report and is added to errorList, and the five table readers are closed in every case.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace RUNEDITS_NET
{
    /// <summary>
    /// Writes the edits report as a Word document. It holds what the text report holds, without
    /// the paging: the title, the run settings, the summary by edit and each failed record.
    /// </summary>
    public static class WordEditsReport
    {
        /// <summary>
        /// Message type codes mapped to words; a code not in this map is printed as it is.
        /// </summary>
        static readonly Dictionary<string, string> messageTypeNames = new Dictionary<string, string>
        {
            { "E", "Error" }, { "W", "Warning" }, { "M", "Message" }
        };

        /// <summary>
        /// Records are read in the text report's order, and only those at positions
        /// startErrorRecord..endErrorRecord (1-based) are written. Failures are added to
        /// errorList, not thrown.
        /// </summary>
        static public void WriteEditsWordReport(
            List<string> sortedIdentifiers,
            string dbpath,
            string reportFileName,
            string reportTitle, string reportSubtitle,
            List<EditSummaryInfo> editSummaries,
            long startErrorRecord, long endErrorRecord,
            bool writeMainReport,
            bool writeSummarySection,
            bool omitZeroCounts,
            BackgroundWorker backgroundWorker,
            ref List<ErrorObject> errorList)
        {
            // Five readers over the run's tables; InitializeEditsDatabaseTables binds them to the
            // connection, and the finally block closes each one.
            EditsDatabaseTable editRunTable = new EditsDatabaseTable();
            EditsDatabaseTable errorRecsTable = new EditsDatabaseTable();
            EditsDatabaseTable editFailuresTable = new EditsDatabaseTable();
            EditsDatabaseTable editErrorsTable = new EditsDatabaseTable();
            EditsDatabaseTable editFieldsTable = new EditsDatabaseTable();
            // Kept for the ErrorObject, so a failure names this method.
            string methodName = MethodBase.GetCurrentMethod().Name;

            try
            {
                // Create replaces any file at reportFileName; the document and the connection are
                // both disposed when the block ends, also on an exception.
                using (WordprocessingDocument doc = WordprocessingDocument.Create(reportFileName, WordprocessingDocumentType.Document))
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + dbpath))
                {
                    MainDocumentPart mainPart = doc.AddMainDocumentPart();
                    mainPart.Document = new Document(new Body());
                    Body body = mainPart.Document.Body;
                    // Each style is added before any paragraph that refers to its id.
                    OpenXMLHelper.AddStyleToDocument(doc, "ReportTitle", "Report Title", true, false, "Arial", "32", "", "", "Normal");
                    OpenXMLHelper.AddStyleToDocument(doc, "ReportSubtitle", "Report Subtitle", false, true, "Arial", "24", "", "", "Normal");
                    OpenXMLHelper.AddStyleToDocument(doc, "ReportHeading", "Report Heading", true, false, "Arial", "22", "", "", "Normal");
                    OpenXMLHelper.AddStyleToDocument(doc, "ReportText", "Report Text", false, false, "Courier New", "20", "", "", "Normal");
                    OpenXMLHelper.AddStyleToDocument(doc, "ReportIndent", "Report Indent", false, false, "Courier New", "20", "", "720", "Normal");
                    SetDocumentTitle(doc, reportTitle);

                    // The title is always written; the subtitle paragraph only when a subtitle is
                    // given.
                    AddParagraph(doc, body, "ReportTitle", reportTitle);
                    if (!string.IsNullOrEmpty(reportSubtitle))
                    {
                        AddParagraph(doc, body, "ReportSubtitle", reportSubtitle);
                    }

                    RunEdits.InitializeEditsDatabaseTables(conn, dbpath, ref editRunTable, ref errorRecsTable,
                        ref editFailuresTable, ref editErrorsTable, ref editFieldsTable);
                    // Opened here only if the initialization left it closed, because opening an
                    // open connection throws.
                    if (conn.State != ConnectionState.Open)
                    {
                        conn.Open();
                    }
                    // The reads run inside one transaction that is committed after the closing
                    // line; an exception skips the Commit.
                    SQLiteTransaction trans = conn.BeginTransaction();

                    List<string> runValues = new List<string>();
                    // An empty clause selects every row of the edit-run table.
                    editRunTable.Select("");
                    while (editRunTable.IterateSelect(ref runValues))
                    {
                        // Each row is written as its first column, a dash and its second; a
                        // one-column row gives "value - ".
                        AddParagraph(doc, body, "ReportText", string.Format("{0} - {1}",
                            runValues[0], runValues.Count > 1 ? runValues[1] : ""));
                    }

                    if (writeSummarySection)
                    {
                        AddParagraph(doc, body, "ReportHeading", reportTitle + " Summary by Edit");
                        Table table = new Table();
                        AddTableRow(table, "Edit", "Errors", "Warnings", "Skips");
                        // Rows are ordered by edit name; with omitZeroCounts, an edit with no
                        // errors, warnings or skips is left out.
                        foreach (EditSummaryInfo editSum in editSummaries.OrderBy(x => x.name))
                        {
                            if (!omitZeroCounts || editSum.errors != 0 || editSum.warns != 0 || editSum.skips != 0)
                            {
                                AddTableRow(table, editSum.name, editSum.errors.ToString(), editSum.warns.ToString(), editSum.skips.ToString());
                            }
                        }
                        // The totals count every edit, also those that omitZeroCounts hides.
                        AddTableRow(table, "Totals", editSummaries.Sum(x => x.errors).ToString(),
                            editSummaries.Sum(x => x.warns).ToString(), editSummaries.Sum(x => x.skips).ToString());
                        // The table is appended only after all its rows are built, so it follows
                        // its heading.
                        body.Append(table);
                    }

                    if (writeMainReport)
                    {
                        // Example: sort columns id2val and id0val give "ORDER BY
                        // id2val,id0val,recnum"; with none it is "ORDER BY recnum", so records
                        // with equal identifiers stay in record order.
                        errorRecsTable.Select("ORDER BY " + string.Concat(sortedIdentifiers.Select(ri => ri + ",")) + "recnum");
                        // Failures are matched by record number, and messages and failed fields by
                        // the failure's id.
                        editFailuresTable.SetupParametrizedSelect("where recnum == @param1", "@param1");
                        editErrorsTable.SetupParametrizedSelect("WHERE failededitid == @param1", "@param1");
                        editFieldsTable.SetupParametrizedSelect("WHERE failededitid == @param1", "@param1");

                        List<List<string>> inputRecordBatch = new List<List<string>>();
                        // position counts every record read, skipped ones included, so it is the
                        // 1-based place in the sort order; count counts only the records written.
                        long position = 0;
                        int count = 0;
                        int idcount = 0;
                        bool hasData = true;
                        while (hasData)
                        {
                            // The batch is processed before the loop tests hasData again, so the
                            // rows of the last batch are still written.
                            hasData = errorRecsTable.BatchIterateSelect(ref inputRecordBatch);
                            foreach (List<string> currentRecord in inputRecordBatch)
                            {
                                position++;
                                // Example: start 3 and end 5 skip positions 1 and 2, write 3 to 5,
                                // and stop at 6.
                                if (position < startErrorRecord)
                                {
                                    continue;
                                }
                                if (position > endErrorRecord)
                                {
                                    // Clearing hasData also ends the outer loop, so no more
                                    // batches are read once the range is passed.
                                    hasData = false;
                                    break;
                                }

                                // As in the text report, the identifiers are the leading
                                // non-empty name/value pairs of the first record written.
                                if (count == 0)
                                {
                                    // Rows hold the record number at index 0 and then name/value
                                    // pairs, and the last two columns are not counted. With 9
                                    // columns, i takes 1, 3 and 5; if the names at 1 and 3 are
                                    // filled and 5 is empty, idcount is 2 and pairs (1,2) and
                                    // (3,4) are written for every record.
                                    for (int i = 1; i < currentRecord.Count - 2; i += 2)
                                    {
                                        if (!string.IsNullOrEmpty(currentRecord[i]))
                                        {
                                            idcount++;
                                        }
                                    }
                                }

                                // currentRecord[0] is the record number, the same value used below
                                // to find the record's failures.
                                AddParagraph(doc, body, "ReportHeading", "Record #" + currentRecord[0]);
                                for (int i = 0; i < idcount; ++i)
                                {
                                    // Trim('"') strips quote characters from both ends of the name
                                    // and of the value.
                                    AddParagraph(doc, body, "ReportText", currentRecord[2 * i + 1].Trim('"') + ": " + currentRecord[2 * i + 2].Trim('"'));
                                }

                                List<List<string>> failedEdits = new List<List<string>>();
                                // failedEdit[0] is the failure's id, used for the two lookups
                                // below, and failedEdit[2] is its edit name.
                                editFailuresTable.ParametrizedSelect("@param1", currentRecord[0], ref failedEdits);
                                foreach (List<string> failedEdit in failedEdits)
                                {
                                    AddParagraph(doc, body, "ReportText", "Edit: " + failedEdit[2].Trim('"'));

                                    List<List<string>> editErrors = new List<List<string>>();
                                    editErrorsTable.ParametrizedSelect("@param1", failedEdit[0], ref editErrors);
                                    foreach (List<string> editError in editErrors)
                                    {
                                        // editError[3] holds the type code and editError[2] the
                                        // message text.
                                        string messageType = editError[3].Trim('"');
                                        string typeName;
                                        if (messageTypeNames.TryGetValue(messageType, out typeName))
                                        {
                                            messageType = typeName;
                                        }
                                        AddParagraph(doc, body, "ReportIndent", string.Format("{0}: {1}", messageType, editError[2].Trim('"')));
                                    }

                                    List<List<string>> editFailedFields = new List<List<string>>();
                                    editFieldsTable.ParametrizedSelect("@param1", failedEdit[0], ref editFailedFields);
                                    foreach (List<string> field in editFailedFields)
                                    {
                                        // The value is written inside single quotes so leading and
                                        // trailing spaces stay visible.
                                        AddParagraph(doc, body, "ReportIndent", string.Format("{0}: '{1}'", field[1].Trim('"'), field[2].Trim('"')));
                                    }
                                }

                                count += 1;
                                // Progress is reported every 1000 written records and again after
                                // each batch, with the written count as its value.
                                if (count % 1000 == 0)
                                {
                                    backgroundWorker.ReportProgress(count);
                                }
                            }
                            backgroundWorker.ReportProgress(count);
                        }
                    }

                    // Written even when no record falls in the range or the main report is turned
                    // off.
                    AddParagraph(doc, body, "ReportText", "*** END OF REPORT ***");
                    // Committed only after the whole body has been built.
                    trans.Commit();
                }
            }
            catch (Exception ex)
            {
                // The exception becomes an ExceptionError entry, so the caller learns of the
                // failure only through errorList.
                string errText = string.Format("An error occurred while writing the report: {0}", ex.Message);
                errorList.Add(new ErrorObject(ErrorType.ExceptionError, "RunEDITS", methodName, errText));
            }
            finally
            {
                // Closed in finally, so each reader is released whether or not the report
                // finished.
                editRunTable.Close();
                errorRecsTable.Close();
                editErrorsTable.Close();
                editFailuresTable.Close();
                editFieldsTable.Close();
            }
        }

        static void AddParagraph(WordprocessingDocument doc, Body body, string styleid, string text)
        {
            // Preserve keeps leading and trailing spaces in the text, which Word otherwise drops,
            // so aligned values in the Courier New styles stay in place.
            Paragraph p = new Paragraph(new Run(new Text(text) { Space = SpaceProcessingModeValues.Preserve }));
            OpenXMLHelper.ApplyStyleToParagraph(doc, styleid, styleid, p);
            body.Append(p);
        }

        /// <summary>
        /// One cell per string, in order, and rows are not padded, so the header and every data row
        /// each pass four cells.
        /// </summary>
        static void AddTableRow(Table table, params string[] cells)
        {
            TableRow row = new TableRow();
            foreach (string cell in cells)
            {
                row.Append(new TableCell(new Paragraph(new Run(new Text(cell)))));
            }
            table.Append(row);
        }

        /// <summary>
        /// Gives the document the report's title in its core properties.
        /// </summary>
        static void SetDocumentTitle(WordprocessingDocument doc, string reportTitle)
        {
            XNamespace cp = "http://schemas.openxmlformats.org/package/2006/metadata/core-properties";
            XNamespace dc = "http://purl.org/dc/elements/1.1/";
            // A new core properties part is added and filled with a coreProperties element that
            // holds only the Dublin Core title.
            CoreFilePropertiesPart corePart = doc.AddCoreFilePropertiesPart();
            XDoc.GetXDocument(corePart).Add(new XElement(cp + "coreProperties",
                new XAttribute(XNamespace.Xmlns + "cp", cp), new XAttribute(XNamespace.Xmlns + "dc", dc),
                new XElement(dc + "title", reportTitle)));
            // The XML built above is written into the part here.
            XDoc.PutXDocument(corePart);
        }
    }
}
