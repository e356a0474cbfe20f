using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using RUNEDITS_NET;
using Xunit;

/// <summary>
/// The program's engine calls, run against the engine stand-in built from stubs/EDITS40.
/// </summary>
public class EngineTests
{
    /// <summary>
    /// Both paths are set when the class is first used, so a missing sample stops every test in the
    /// class, not just one.
    /// </summary>
    public static string SampleMetafile = FindSample("sample-metafile.txt");
    public static string SampleData = FindSample("sample-data.txt");

    /// <summary>
    /// Climbs from the test's base directory one parent at a time until stubs/EDITS40/name exists.
    /// If no parent holds it, GetDirectoryName reaches null past the root and Path.Combine throws.
    /// </summary>
    static string FindSample(string name)
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "stubs", "EDITS40", name)))
            dir = Path.GetDirectoryName(dir);
        return Path.Combine(dir, "stubs", "EDITS40", name);
    }

    /// <summary>
    /// Fails at once on a false return or any reported error, so the tests built on this sample
    /// never go on to check counts against a half-read metafile.
    /// </summary>
    public static Metafile ReadSample()
    {
        Metafile metafile = new Metafile();
        List<ErrorObject> errors = new List<ErrorObject>();
        Assert.True(new EditEngineInstance().ReadMetafile(SampleMetafile, metafile, ref errors));
        Assert.Empty(errors);
        return metafile;
    }

    [Fact]
    public void ReadingTheSampleMetafileGivesItsLayoutsFieldsAndSets()
    {
        Metafile metafile = ReadSample();

        Assert.Equal(SampleMetafile, metafile.filePath);
        RecordLayout layout = Assert.Single(metafile.recordLayouts);
        Assert.Equal("Patient Record", layout.name);
        Assert.Equal(30, layout.length);
        // Fields keep the order of the metafile. Each field is placed by a 1-based start column
        // and a width: Patient ID covers 1 to 8, Sex is 9 and County covers 19 to 21, all inside
        // the 30-character record.
        Assert.Equal(new[] { "Patient ID", "Sex", "Birth Year", "Site Code", "Over-ride Site/Sex", "County" }, layout.fields.Keys);
        Assert.Equal(new[] { 1, 9, 10, 14, 18, 19 }, layout.fields.Values.Select(f => f.columnNumber));
        Assert.Equal(new[] { 8, 1, 4, 4, 1, 3 }, layout.fields.Values.Select(f => f.width));
        // Patient ID Required appears in both sets, which is how one record can fail the same edit
        // twice.
        Assert.Equal(new[] { "Patient ID Required", "Sex Code", "Birth Year Numeric" }, metafile.editSets["Demographics"].edits.Select(e => e.name));
        Assert.Equal(new[] { "Patient ID Required", "Site Code", "County Numeric" }, metafile.editSets["Tumor"].edits.Select(e => e.name));
    }

    [Fact]
    public void RepeatedFieldNamesGetTheirOwnKeysAndItemNumbers()
    {
        string path = Path.GetTempFileName();
        // Three fields share the name Code in a 9-character layout, at columns 1, 4 and 7, each 3
        // wide.
        File.WriteAllText(path, "LAYOUT|L|9\nFIELD|Code|1|3\nFIELD|Code|4|3\nFIELD|Code|7|3\n");
        Metafile metafile = new Metafile();
        List<ErrorObject> errors = new List<ErrorObject>();
        // The return value is not checked here; only the keys and item numbers the reader builds
        // are.
        new EditEngineInstance().ReadMetafile(path, metafile, ref errors);

        RecordLayout layout = metafile.recordLayouts[0];
        // The first Code keeps its plain name and later repeats get " [n]", counting from 1.
        // itemNumber counts all three from 0.
        Assert.Equal(new[] { "Code", "Code [1]", "Code [2]" }, layout.fields.Keys);
        Assert.Equal(new[] { 0, 1, 2 }, layout.fields.Values.Select(f => f.itemNumber));
    }

    /// <summary>
    /// Each record is padded to 30 characters and ends with CRLF, so every line takes 32 bytes. A
    /// record longer than 30 characters is kept whole, not cut.
    /// </summary>
    public static string WriteData(params string[] records)
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, string.Concat(records.Select(r => r.PadRight(30) + "\r\n")));
        return path;
    }

    /// <summary>
    /// The record range is 0 to recordCount - 1, which covers the whole file. The three flags come
    /// from bits of globalOptions: SkipEmptyOption | SuppressWarningsOption gives skipEmpty true,
    /// skipFailed false and suppressWarnings true. The worker has WorkerReportsProgress set, so
    /// ReportProgress does not throw InvalidOperationException.
    /// </summary>
    public static OutputRunEDITSData Run(Metafile metafile, string dataPath, string dbPath, string layoutName,
        int globalOptions, Dictionary<string, int> editOptions, params string[] identifiers)
    {
        OutputRunEDITSData output = new OutputRunEDITSData();
        Datafile datafile = new Datafile(dataPath);
        datafile.Open();
        // An unknown name still yields a layout of length 30. This lets the engine itself report
        // the unknown layout rather than the test failing on a null.
        RecordLayout layout = metafile.recordLayouts.FirstOrDefault(l => l.name == layoutName) ?? new RecordLayout { name = layoutName, length = 30 };
        new EditEngineInstance().RunEDITS(datafile, metafile, dbPath, layout,
            new List<string> { "Demographics", "Tumor" }, identifiers.ToList(), new List<string>(), globalOptions, editOptions,
            (globalOptions & MainForm.SkipEmptyOption) != 0, (globalOptions & MainForm.SkipFailedOption) != 0,
            (globalOptions & MainForm.SuppressWarningsOption) != 0,
            0, (int)datafile.recordCount - 1, false, 0, ref output,
            new BackgroundWorker { WorkerReportsProgress = true }, null);
        datafile.Close();
        return output;
    }

    /// <summary>
    /// Opens its own connection and disposes of it, so it sees only what has already been written
    /// to the file. DBNull.ToString() is empty, so NULL values and empty strings look alike in the
    /// result.
    /// </summary>
    public static List<string> Rows(string dbPath, string sql)
    {
        List<string> rows = new List<string>();
        using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + dbPath))
        {
            conn.Open();
            using (SQLiteCommand command = new SQLiteCommand(sql, conn))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                    rows.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(i => reader[i].ToString())));
            }
        }
        return rows;
    }

    static string TempDb()
    {
        // A new GUID name gives each run an empty database, so rows from one test never reach
        // another.
        return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
    }

    [Fact]
    public void RunOverTheSampleStoresTheFailuresAndCounts()
    {
        string db = TempDb();
        // Identifiers are passed as County and then Patient ID, to show that their stored order
        // follows the layout and not the order given here.
        OutputRunEDITSData output = Run(ReadSample(), SampleData, db, "Patient Record", 0, new Dictionary<string, int>(), "County", "Patient ID");

        Assert.Empty(output.errorList);
        // Of 6 records, 3 fail. Their 6 messages split into 3 errors and 3 warnings.
        Assert.Equal(6, output.recordsProcessed);
        Assert.Equal(3, output.recordsWithErrors);
        // Record 4 fails Patient ID Required in both sets, and it is counted once.
        Assert.Equal(6, output.totalMessages);
        Assert.Equal(3, output.totalErrors);
        Assert.Equal(3, output.totalWarnings);
        // Summaries come sorted by name as errors, warnings and skips. Site Code warns twice, once
        // for record 3 and once for record 4.
        Assert.Equal(new[] { "Birth Year Numeric 1 0 0", "County Numeric 0 1 0", "Patient ID Required 1 0 0", "Sex Code 1 0 0", "Site Code 0 2 0" },
            output.editSummaries.Select(s => string.Format("{0} {1} {2} {3}", s.name, s.errors, s.warns, s.skips)));
        // summary.txt holds the same counts as errors,warnings,skips,name.
        Assert.Equal(new[] { "1,0,0,Birth Year Numeric", "0,1,0,County Numeric", "1,0,0,Patient ID Required", "1,0,0,Sex Code", "0,2,0,Site Code" },
            File.ReadAllLines("summary.txt"));

        // Identifiers are stored in column order: Patient ID, then County.
        Assert.Equal(new[] { "2|Patient ID|00000002|County|003", "3|Patient ID|00000003|County|ABC", "4|Patient ID||County|005" },
            Rows(db, "SELECT recnum, id0, trim(id0val), id1, id1val FROM errorrecs ORDER BY recnum"));
        // Columns are failededitid, recnum and edit name. Failure ids run 1 to 6 in record order,
        // and record 4 has two.
        Assert.Equal(new[] { "1|2|Sex Code", "2|3|Birth Year Numeric", "3|3|Site Code", "4|3|County Numeric", "5|4|Patient ID Required", "6|4|Site Code" },
            Rows(db, "SELECT * FROM editfailures ORDER BY failededitid"));
        // Each field title is the field name followed by its start column. Values are the raw
        // fixed-width text, so the blank Patient ID is eight spaces. Sorting field_title DESC puts
        // Sex before Over-ride Site/Sex within failure 1.
        Assert.Equal(new[] { "1|Sex 9|3", "1|Over-ride Site/Sex 18| ", "2|Birth Year 10|19X0", "3|Site Code 14|C999", "4|County 19|ABC", "5|Patient ID 1|        ", "6|Site Code 14|    " },
            Rows(db, "SELECT * FROM editfields ORDER BY failededitid, field_title DESC"));
        // Columns are msgnum, failededitid, message and type, where E is an error and W is a
        // warning.
        Assert.Equal(new[] { "1|1|Sex is not a valid code|E", "2|2|Birth Year is not numeric|E", "3|3|Site Code is not a known site|W",
            "4|4|County is not numeric|W", "5|5|Patient ID is missing|E", "6|6|Site Code is not a known site|W" },
            Rows(db, "SELECT * FROM editerrors ORDER BY msgnum"));
    }

    [Fact]
    public void SkipEmptyAndDontRunOptionsChangeTheResult()
    {
        Metafile metafile = ReadSample();
        OutputRunEDITSData skipEmpty = Run(metafile, SampleData, TempDb(), "Patient Record", MainForm.SkipEmptyOption, new Dictionary<string, int>());
        // Record 4's blank Patient ID and Site Code are skipped, in both sets.
        Assert.Equal(2, skipEmpty.recordsWithErrors);
        // With skip-empty, record 4's only failures, Patient ID Required and Site Code on blank
        // fields, become one skip each. That drops it from the records with errors, so 3 becomes
        // 2.
        Assert.Equal(new[] { "Patient ID Required 1", "Sex Code 0", "Site Code 1" },
            skipEmpty.editSummaries.Where(s => s.name.StartsWith("S") || s.name.StartsWith("P")).Select(s => s.name + " " + s.skips));

        // Not running Birth Year Numeric removes its one error, so 6 messages become 5. The edit
        // is counted as skipped on all 6 records.
        OutputRunEDITSData dontRun = Run(metafile, SampleData, TempDb(), "Patient Record", 0, new Dictionary<string, int> { { "Birth Year Numeric", MainForm.DontRunEditOption } });
        Assert.Equal(5, dontRun.totalMessages);
        Assert.Equal(6, dontRun.editSummaries.Single(s => s.name == "Birth Year Numeric").skips);
    }

    [Fact]
    public void SkipFailedAndSuppressWarningsChangeTheResult()
    {
        // The Over-ride field is no-skip, so skip-empty still runs Sex Code on a blank Sex.
        string data = WriteData("00000001 1950C999 00A");
        OutputRunEDITSData output = Run(ReadSample(), data, TempDb(), "Patient Record", MainForm.SkipEmptyOption | MainForm.SuppressWarningsOption, new Dictionary<string, int>());
        // Suppressed warnings still count in the summaries: County and Site Code each show one.
        Assert.Equal(new[] { "County Numeric 0 1 0", "Sex Code 1 0 0", "Site Code 0 1 0" },
            output.editSummaries.Where(s => s.errors + s.warns > 0).Select(s => string.Format("{0} {1} {2} {3}", s.name, s.errors, s.warns, s.skips)));
        // The two warnings give no message.
        Assert.Equal(1, output.totalMessages);

        string path = Path.GetTempFileName();
        // Layout L has one field A, columns 1 to 2. Demographics runs Numeric and then Known on A,
        // and Tumor runs Known alone.
        File.WriteAllText(path, "LAYOUT|L|30\nFIELD|A|1|2\nEDIT|Numeric|E|NUMERIC|A||not numeric\nEDIT|Known|E|VALUES|A|11 22|not known\nSET|Demographics|Numeric|Known\nSET|Tumor|Known\n");
        Metafile metafile = new Metafile();
        List<ErrorObject> errors = new List<ErrorObject>();
        new EditEngineInstance().ReadMetafile(path, metafile, ref errors);
        // "X1" fails Numeric. With skip-failed, Known adds no message, so the run ends with one
        // message and one skip for Known.
        OutputRunEDITSData skipFailed = Run(metafile, WriteData("X1"), TempDb(), "L", MainForm.SkipFailedOption, new Dictionary<string, int>());
        Assert.Equal(1, skipFailed.totalMessages);
        Assert.Equal(1, skipFailed.editSummaries.Single(s => s.name == "Known").skips);
    }

    [Fact]
    public void BatchInsertKeepsRepeatedRowsAndReportsAFailedBatch()
    {
        string db = TempDb();
        using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + db))
        {
            EditsDatabaseTable table = new EditsDatabaseTable();
            table.Init(conn, db, "editfields", new List<EditsDatabaseColumn> { new EditsDatabaseColumn("failededitid", ColumnType.Int),
                new EditsDatabaseColumn("field_title", ColumnType.String) }, null, null);
            table.CreateTable();
            // The same row is queued twice with false.
            table.BatchInsert(new List<string> { "1", "Sex 9" }, false);
            table.BatchInsert(new List<string> { "1", "Sex 9" }, false);
            // A null row with true writes the queued batch. The check that follows shows both
            // identical rows were kept.
            table.BatchInsert(null, true);
            Assert.Equal(new[] { "1|Sex 9", "1|Sex 9" }, Rows(db, "SELECT * FROM editfields"));

            // An empty Int value leaves a malformed statement, and the caller is told.
            table.BatchInsert(new List<string> { "", "Sex 9" }, false);
            Assert.Throws<SQLiteException>(() => table.BatchInsert(null, true));
            table.Close();
        }
    }

    /// <summary>
    /// A missing file gives code 1. An unrecognised record type gives code 2, and its reason names
    /// the line.
    /// </summary>
    [Theory]
    [InlineData("missing", 1, "the metafile can't be opened")]
    [InlineData("LAYOUT|L|30\nSIZE|L\n", 2, "the metafile has a malformed line: line 2")]
    public void AMetafileThatCannotBeReadLeavesAnError(string content, int code, string reason)
    {
        // A GUID name with no file created makes the "missing" case open a path that doesn't
        // exist.
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        if (content != "missing")
            File.WriteAllText(path, content);
        List<ErrorObject> errors = new List<ErrorObject>();

        Assert.False(new EditEngineInstance().ReadMetafile(path, new Metafile(), ref errors));
        ErrorObject error = Assert.Single(errors);
        Assert.Equal(code, error.errorCode);
        Assert.Contains("Function: EEx_Init", error.errorMessage);
        Assert.Contains("Reason for failure: " + reason, error.errorMessage);
    }

    [Fact]
    public void RunningOnAnUnknownLayoutLeavesAnError()
    {
        // The name is not in the metafile, so Run hands the engine its own 30-character layout.
        OutputRunEDITSData output = Run(ReadSample(), SampleData, TempDb(), "No Such Layout", 0, new Dictionary<string, int>());

        ErrorObject error = Assert.Single(output.errorList);
        Assert.Equal(5, error.errorCode);
        Assert.Contains("Function: EEx_InitRecordLayout", error.errorMessage);
        Assert.Contains("Reason for failure: unknown record layout: No Such Layout", error.errorMessage);
        // The layout error stops the run before any record is processed.
        Assert.Equal(0, output.recordsProcessed);
    }
}
