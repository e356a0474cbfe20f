/*
 * Tests the text, CSV and Word reports and the run summary on a small database built with the
 * program's own table setup. Each report reads the failures sorted by the first identifier's value
 * and keeps to a start and end position in that sorted order, counted from 1. The assembly
 * attribute runs test classes one at a time. They share the working folder, through summary.txt
 * and SetCurrentDirectory, and MainForm.DatabasePath.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using RUNEDITS_NET;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ReportWriterTests
{
    /// <summary>
    /// Sorts every report by the stored value of the first identifier.
    /// </summary>
    static readonly List<string> sortById = new List<string> { "id0val" };

    /// <summary>
    /// A database made by the code's own table setup, with three failed records of two edits
    /// each. Sorted by the first identifier's value, they come as records 7, 2 and 4.
    /// </summary>
    public static string MakeReportDatabase()
    {
        // Each database gets its own folder, so the report files written beside it never clash.
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(dir);
        string dbpath = Path.Combine(dir, "errors.db");
        EditsDatabaseTable run = new EditsDatabaseTable(), recs = new EditsDatabaseTable(),
            failures = new EditsDatabaseTable(), errors = new EditsDatabaseTable(), fields = new EditsDatabaseTable();
        using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + dbpath))
        {
            // All five tables are set up on the one connection and handed back through the ref
            // parameters.
            RunEdits.InitializeEditsDatabaseTables(conn, dbpath, ref run, ref recs, ref failures, ref errors, ref fields);
            // This run-table pair is what the reports print as "Metafile - sample.txt".
            run.Insert(new List<string> { "Metafile", "sample.txt" });
            int failure = 0;
            // Records go in as 4, 2 and 7 with ids ending in 9, 2 and 1. Sorting by id gives 7, 2,
            // 4, an order that matches neither insertion order nor record number.
            foreach (var rec in new[] { Tuple.Create(4, "00000009"), Tuple.Create(2, "00000002"), Tuple.Create(7, "00000001") })
            {
                List<string> row = new List<string> { rec.Item1.ToString(), "Patient ID", rec.Item2 };
                // After the record number and one identifier name and value come 78 empty values,
                // then two more values.
                row.AddRange(Enumerable.Repeat("", 78));
                row.AddRange(new[] { "2", "0" });
                recs.ParametrizedInsert(row);
                foreach (string edit in new[] { "Edit A", "Edit B" })
                {
                    // Failure ids run on across records: record 4 gets 1 and 2, record 2 gets 3
                    // and 4, record 7 gets 5 and 6.
                    failure++;
                    failures.ParametrizedInsert(new List<string> { failure.ToString(), rec.Item1.ToString(), edit });
                    // Each message number equals its failure id. Edit A is always an error and
                    // Edit B always a warning.
                    errors.ParametrizedInsert(new List<string> { failure.ToString(), failure.ToString(), edit + " failed", edit == "Edit A" ? "E" : "W" });
                    fields.ParametrizedInsert(new List<string> { failure.ToString(), "Sex 9", "3" });
                }
            }
            run.Close(); recs.Close(); failures.Close(); errors.Close(); fields.Close();
        }
        return dbpath;
    }

    /// <summary>
    /// The list is out of name order on purpose, and Edit Zero has no counts. This lets the tests
    /// check the sorting and the option to leave out all-zero edits.
    /// </summary>
    public static List<EditSummaryInfo> Summaries()
    {
        return new List<EditSummaryInfo>
        {
            new EditSummaryInfo { name = "Edit B", warns = 3 },
            new EditSummaryInfo { name = "Edit A", errors = 3 },
            new EditSummaryInfo { name = "Edit Zero" }
        };
    }

    static BackgroundWorker Worker()
    {
        return new BackgroundWorker { WorkerReportsProgress = true };
    }

    /// <summary>
    /// Each call builds a new database and writes report.txt beside it.
    /// </summary>
    static string WriteText(bool main, bool summary, bool omitZero, long start, long end, int linesPerPage, List<ErrorObject> errors)
    {
        string dbpath = MakeReportDatabase();
        string report = Path.Combine(Path.GetDirectoryName(dbpath), "report.txt");
        RunEdits.WriteEditsReport(sortById, dbpath, report, "Title", "Subtitle", linesPerPage, Summaries(),
            start, end, main, summary, omitZero, Worker(), ref errors);
        return File.ReadAllText(report);
    }

    /// <summary>
    /// Uses an ordinal search and fails if the text is absent. The returned index lets tests
    /// compare the positions of sections.
    /// </summary>
    static int IndexOf(string text, string value)
    {
        int index = text.IndexOf(value, StringComparison.Ordinal);
        Assert.True(index >= 0, "missing: " + value);
        return index;
    }

    [Fact]
    public void TextReportHoldsSettingsSummaryAndRecordsInSortedOrder()
    {
        List<ErrorObject> errors = new List<ErrorObject>();
        string text = WriteText(true, true, false, 1, 3, 1000, errors);

        Assert.Empty(errors);
        IndexOf(text, "Metafile - sample.txt");
        Assert.True(IndexOf(text, "Edit A - ") < IndexOf(text, "Edit B - "));
        IndexOf(text, "Edit Zero - ");
        // The totals columns are errors, warnings and skips, summed over the summaries: 3, 3 and
        // 0.
        IndexOf(text, "Totals -      3      3      0");
        Assert.True(IndexOf(text, "Record #7") < IndexOf(text, "Record #2"));
        Assert.True(IndexOf(text, "Record #2") < IndexOf(text, "Record #4"));
        IndexOf(text, "Patient ID: 00000001");
        IndexOf(text, "  Edit: Edit A");
        IndexOf(text, "  Error: Edit A failed");
        IndexOf(text, "  Warning: Edit B failed");
        IndexOf(text, "Sex 9: '3'");
        IndexOf(text, "*** END OF REPORT ***");
    }

    [Fact]
    public void TextReportWritesOnlyTheChosenSections()
    {
        string summaryOnly = WriteText(false, true, true, 1, 3, 1000, new List<ErrorObject>());
        IndexOf(summaryOnly, "Edit A - ");
        Assert.DoesNotContain("Edit Zero", summaryOnly);
        IndexOf(summaryOnly, "Totals -      3      3      0");
        Assert.DoesNotContain("Record #", summaryOnly);

        string detailedOnly = WriteText(true, false, false, 1, 3, 1000, new List<ErrorObject>());
        Assert.DoesNotContain("Totals", detailedOnly);
        IndexOf(detailedOnly, "Record #4");
    }

    [Fact]
    public void TextReportKeepsToTheRangeAndPages()
    {
        // Positions 2 to 3 of the sorted order are records 2 and 4, so record 7 is left out.
        string text = WriteText(true, false, false, 2, 3, 20, new List<ErrorObject>());
        Assert.DoesNotContain("Record #7", text);
        Assert.True(IndexOf(text, "Record #2") < IndexOf(text, "Record #4"));
        // Two records of 13 lines and the end line on pages of 20 lines, of which 4 are the header.
        Assert.Equal(2, text.Count(c => c == '\f'));
        // The page header pads the title and ends with the page number.
        IndexOf(text, "Title                                    page 2");
    }

    [Fact]
    public void CsvReportWritesALinePerMessageAndFieldInRange()
    {
        string dbpath = MakeReportDatabase();
        string report = Path.Combine(Path.GetDirectoryName(dbpath), "report.csv");
        List<ErrorObject> errors = new List<ErrorObject>();
        // Positions 1 to 2 are records 7 and 2, giving two edits each after the header line.
        RunEdits.WriteCSVReport(sortById, dbpath, report, 1, 2, Worker(), ref errors);

        Assert.Empty(errors);
        // Edit names and messages are always quoted, while other values are quoted only when
        // needed.
        Assert.Equal(new[]
        {
            "Record Number,Patient ID,Edit Name,Message Type,Reason for Failure,Field Name,Field Value",
            "7,00000001,\"Edit A\",E,\"Edit A failed\",Sex 9,3",
            "7,00000001,\"Edit B\",W,\"Edit B failed\",Sex 9,3",
            "2,00000002,\"Edit A\",E,\"Edit A failed\",Sex 9,3",
            "2,00000002,\"Edit B\",W,\"Edit B failed\",Sex 9,3"
        }, File.ReadAllLines(report));

        // A comma or a quote in a value is quoted, and a bare file name is written in the
        // working folder.
        using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + dbpath))
        {
            conn.Open();
            // Failure and message 5 belong to record 7's Edit A, by the numbering in
            // MakeReportDatabase.
            SQLiteCommand command = new SQLiteCommand("UPDATE errorrecs SET id0val = @id WHERE recnum = 7; " +
                "UPDATE editfields SET field_value = @value WHERE failededitid = 5; UPDATE editerrors SET msg = @msg WHERE msgnum = 5", conn);
            command.Parameters.AddWithValue("@id", "0,1");
            command.Parameters.AddWithValue("@value", "a \"b\", c");
            command.Parameters.AddWithValue("@msg", "Edit \"A\" failed");
            command.ExecuteNonQuery();
        }
        string workingFolder = Directory.GetCurrentDirectory();
        // The current folder is moved to the database's folder so the bare name lands there. The
        // finally block puts it back even if writing throws, so later tests use the usual folder.
        Directory.SetCurrentDirectory(Path.GetDirectoryName(dbpath));
        try
        {
            RunEdits.WriteCSVReport(sortById, dbpath, "bare.csv", 1, 1, Worker(), ref errors);
        }
        finally
        {
            Directory.SetCurrentDirectory(workingFolder);
        }
        Assert.Empty(errors);
        // Quotes inside a value are doubled, and a value holding a comma or quote is wrapped in
        // quotes.
        Assert.Equal("7,\"0,1\",\"Edit A\",E,\"Edit \"\"A\"\" failed\",Sex 9,\"a \"\"b\"\", c\"",
            File.ReadAllLines(Path.Combine(Path.GetDirectoryName(dbpath), "bare.csv"))[1]);
    }

    static string WriteWord(bool main, bool summary, bool omitZero, long start, long end)
    {
        string dbpath = MakeReportDatabase();
        string report = Path.Combine(Path.GetDirectoryName(dbpath), "report.docx");
        List<ErrorObject> errors = new List<ErrorObject>();
        // Only the body's top-level elements are read, each as its inner text joined by newlines.
        // A table therefore reads as one run-together line, such as "EditErrorsWarningsSkips…".
        WordEditsReport.WriteEditsWordReport(sortById, dbpath, report, "Title", "Subtitle", Summaries(),
            start, end, main, summary, omitZero, Worker(), ref errors);
        Assert.Empty(errors);
        using (WordprocessingDocument doc = WordprocessingDocument.Open(report, false))
        {
            Assert.Equal("Title", doc.PackageProperties.Title);
            return string.Join("\n", doc.MainDocumentPart.Document.Body.Elements().Select(e => e.InnerText));
        }
    }

    [Fact]
    public void WordReportHoldsWhatTheTextReportHolds()
    {
        string text = WriteWord(true, true, false, 1, 3);

        Assert.StartsWith("Title\nSubtitle\nMetafile - sample.txt\nTitle Summary by Edit\n", text);
        IndexOf(text, "EditErrorsWarningsSkipsEdit A300Edit B030Edit Zero000Totals330");
        Assert.True(IndexOf(text, "Record #7") < IndexOf(text, "Record #2"));
        Assert.True(IndexOf(text, "Record #2") < IndexOf(text, "Record #4"));
        IndexOf(text, "Record #7\nPatient ID: 00000001\nEdit: Edit A\nError: Edit A failed\nSex 9: '3'\nEdit: Edit B\nWarning: Edit B failed");
        Assert.EndsWith("*** END OF REPORT ***", text);
    }

    [Fact]
    public void WordReportWritesOnlyTheChosenSectionsAndRange()
    {
        string summaryOnly = WriteWord(false, true, true, 1, 3);
        // Leaving out zero rows drops Edit Zero, but the totals stay 3, 3, 0.
        IndexOf(summaryOnly, "Edit A300Edit B030Totals330");
        Assert.DoesNotContain("Record #", summaryOnly);

        string detailedOnly = WriteWord(true, false, false, 2, 3);
        Assert.DoesNotContain("Summary by Edit", detailedOnly);
        Assert.DoesNotContain("Record #7", detailedOnly);
        IndexOf(detailedOnly, "Record #4");
    }

    [Fact]
    public void AReportThatCannotBeWrittenLeavesAnError()
    {
        string dbpath = MakeReportDatabase();
        // The report's path is a folder, so no writer can create the file.
        string report = Path.GetDirectoryName(dbpath);
        List<ErrorObject> errors = new List<ErrorObject>();
        // All three writers add to the same error list, one entry each, which gives the count of
        // 3.
        RunEdits.WriteEditsReport(sortById, dbpath, report, "T", "", 52, Summaries(), 1, 3, true, true, false, Worker(), ref errors);
        RunEdits.WriteCSVReport(sortById, dbpath, report, 1, 3, Worker(), ref errors);
        WordEditsReport.WriteEditsWordReport(sortById, dbpath, report, "T", "", Summaries(), 1, 3, true, true, false, Worker(), ref errors);

        Assert.Equal(3, errors.Count);
        Assert.All(errors, error => Assert.Equal(ErrorType.ExceptionError, error.errorType));
        Assert.All(errors, error => Assert.StartsWith("An error occurred while writing the report", error.errorMessage));
    }

    [Fact]
    public void RunSummaryIsWrittenAndReadBack()
    {
        OutputRunEDITSData output = new OutputRunEDITSData();
        output.editSummaries = Summaries();
        // Edit Zero gets no line, and the other edits come sorted by name.
        RunEdits.WriteEditsSummary(output, true);
        Assert.Equal(new[] { "3,0,0,Edit A", "0,3,0,Edit B" }, File.ReadAllLines("summary.txt"));

        // Reads the run table back as one list of values per row.
        List<List<string>> rows = RunEdits.GetEditRunSummary(MakeReportDatabase());
        Assert.Equal(new List<string> { "Metafile", "sample.txt" }, Assert.Single(rows));
    }
}
