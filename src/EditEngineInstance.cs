using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Data.SQLite;
using System.Runtime.InteropServices;
using System.Reflection;

namespace RUNEDITS_NET
{
    public class EditEngineInstance
    {
        /// <summary>
        /// Has no body, so nothing needs to be called before RunEDITS or ReadMetafile.
        /// </summary>
        public void Init()
        {
            // not in use
        }

        /// <summary>
        /// Results and problems come back through outputData: engine and file failures are added to
        /// outputData.errorList and the method returns early, so the caller must check that list
        /// rather than rely on an exception. startRecordIndex and endRecordIndex are zero-based and
        /// inclusive, and backgroundWorker is polled for cancellation after every record.
        /// </summary>
        public void RunEDITS(Datafile datafile, Metafile metafile, string dbPath, RecordLayout activeRecordLayout, List<string> selectedEditSetNames, List<string> recordIdentifiers, List<string> sortedRecordIdentifiers, int globalEditOptions, Dictionary<string, Int32> editOptions, bool skipEmpty, bool skipFailed, bool suppressWarnings, int startRecordIndex, int endRecordIndex, bool reportCountsOnly, long errorLimit, ref OutputRunEDITSData outputData, BackgroundWorker backgroundWorker, DoWorkEventArgs e)
        {
            // Class and method names are captured once and passed into every ErrorObject built in
            // this method, so error reports name RunEDITS as their source.
            string classNameRunEDITS = this.GetType().Name;
            string functionNameRunEDITS = MethodBase.GetCurrentMethod().Name;
            DateTime startTime = DateTime.Now;
            DateTime endTime = DateTime.Now;
            // Only a starting value; each later use reassigns elapsedTime from a fresh pair of
            // timestamps before adding it to a total.
            TimeSpan elapsedTime = startTime - endTime;
            // runBatchTime collects time spent inside EEx_RunBatchPtr only; the other TimeSpans
            // split the remaining engine calls and the three kinds of database inserts, and all of
            // them are written at the end of the performance log.
            TimeSpan runBatchTime = new TimeSpan(0);
            TimeSpan otherEngineTimes = new TimeSpan(0);
            TimeSpan otherDBTimesFailures = new TimeSpan(0);
            TimeSpan otherDBTimesMessages = new TimeSpan(0);
            TimeSpan otherDBTimesFieldInserts = new TimeSpan(0);
            // These four space-filled ANSI buffers are the output areas the engine writes names,
            // message types, message text and info strings into. They are allocated once, reused
            // for every call in the record loop, and freed in the finally block; the lengths
            // passed to the engine (2000 for the message, 255 for info) stay within their sizes.
            IntPtr pEditName = Marshal.StringToHGlobalAnsi(new string(' ', 100));
            IntPtr pEditMessageType = Marshal.StringToHGlobalAnsi(new string(' ', 8));
            IntPtr pEditMessage = Marshal.StringToHGlobalAnsi(new string(' ', 2000));
            IntPtr pEditInfoString = Marshal.StringToHGlobalAnsi(new string(' ', 256));
            // The five table objects are filled by RunEdits.InitializeEditsDatabaseTables through
            // ref, and each is closed in the finally block whether the run completes, returns
            // early or throws.
            EditsDatabaseTable summaryRunTable = new EditsDatabaseTable();
            EditsDatabaseTable summaryErrorsTable = new EditsDatabaseTable();
            EditsDatabaseTable summaryFailsTable = new EditsDatabaseTable();
            EditsDatabaseTable summaryFieldsTable = new EditsDatabaseTable();
            EditsDatabaseTable summaryMessagesTable = new EditsDatabaseTable();
            // processedRecords counts loop iterations, recordsWithErrors counts records for which
            // at least one edit set returned messages, errorMessages numbers the stored message
            // rows across the whole run, and totalMessages counts messages after the per-record
            // de-duplication by edit name.
            Int32 processedRecords = 0;
            Int32 recordsWithErrors = 0;
            Int32 errorMessages = 0;
            Int32 totalMessages = 0;
            // These three are reset to zero before the summary pass and then filled by
            // EEx_GetEditCounts for each edit, so their values during the record loop do not reach
            // the summary.
            int failCount = 0;
            int errorCount = 0;
            int warnCount = 0;
            int editEngineStatus;
            UInt32 editsHandle;
            Int32 recordMainHandle;
            int messageEditIndex = 0;
            int editSetResult;
            int messageCount = 0;
            EditSet editset = null;
            int messageEditSetHandle = 0;
            int messageNumber = 0;
            List<string> failureRow = new List<string>();
            List<string> errorRecordRow = new List<string>();
            List<string> fieldRow = new List<string>();
            List<string> messageRow = new List<string>();
            // failedEditId is a run-wide counter, starting at 0 and incremented before each
            // failure row, so the first stored failure gets id 1.
            Int32 failedEditId = 0;
            StreamWriter streamWriter = null;
            // performanceWriteTimer marks the last progress line written to the log;
            // performanceRunStart marks the start of the method and is used for the summary's
            // start time and elapsed time.
            DateTime performanceWriteTimer = DateTime.Now;
            DateTime performanceWriteTime = DateTime.Now;
            DateTime performanceRunStart = DateTime.Now;
            try
            {
                // The SQLite database file at dbPath is used as given.
                string connectionString = "Data Source=" + dbPath;
                // The using block disposes the connection on every exit from it, including the
                // early returns inside the loops.
                using (SQLiteConnection connection = new SQLiteConnection(connectionString))
                {
                    // initialize edits database
                    RunEdits.InitializeEditsDatabaseTables(connection, dbPath, ref summaryRunTable, ref summaryErrorsTable, ref summaryFailsTable, ref summaryMessagesTable, ref summaryFieldsTable);
                    // open edits database
                    if (connection.State != ConnectionState.Open)
                        connection.Open();
                    
                    // start transaction for database inserts
                    SQLiteTransaction transaction = connection.BeginTransaction();

                    // The performance log sits next to the executable with a fixed name;
                    // StreamWriter with a path replaces any existing file, so each run starts a
                    // new log.
                    string streamWriterFileLocation = Path.GetDirectoryName(Application.ExecutablePath);
                    streamWriterFileLocation = Path.Combine(streamWriterFileLocation, @"performance_tests_net.txt");
                    streamWriter = new StreamWriter(streamWriterFileLocation);
                    // Columns are left-aligned to widths 10 and 25, and the same format string is
                    // reused for each progress line so the columns line up.
                    streamWriter.WriteLine("{0, -10}" + " " + "{1, -25}" + " " + "{2}", "Record #", "Time", "Time Since Last Write");

                    // init edit-engine
                    int metafileId = -1;
                    // The path is copied to unmanaged memory only for the duration of the init
                    // call; the engine hands back the metafile id through the ref parameter.
                    IntPtr pMetafilePath = Marshal.StringToHGlobalAnsi(metafile.filePath);
                    // A status of 0 means success here and in every other engine call in this
                    // file; any other value is passed to GetEditEngineError for a readable
                    // message.
                    editEngineStatus = EDITSInterop.EEx_InitPtr(ref metafileId, pMetafilePath, new IntPtr(), new IntPtr(), new IntPtr());
                    Marshal.FreeHGlobal(pMetafilePath);
                    if (editEngineStatus != 0)
                    {
                        // The engine error is recorded first, then the thrown exception lands in
                        // the catch below, which adds a second, ExceptionError entry, so this
                        // failure produces two entries in the error list.
                        outputData.errorList.Add(GetEditEngineError(editEngineStatus, classNameRunEDITS, functionNameRunEDITS));
                        throw new Exception("Unable to initialize EditEngine.");
                    }

                    // Every later engine call in this method identifies the loaded metafile by
                    // this id.
                    metafile.id = metafileId;
                    // open datafile for record retrieval
                    datafile.Open();

                    // The interval for progress lines in the performance log grows with the file
                    // size; files under 10000 records keep 0, which turns those lines off. For
                    // 250000 records the interval is 10000, so lines are written after records
                    // 10000, 20000, and so on.
                    int performanceLogInterval = 0;
                    // Progress is reported to the background worker every 50 records; the value is
                    // assigned again just before the record loop.
                    int nRecordsPerMessage = 50;
                    if (datafile.recordCount >= 10000 && datafile.recordCount < 100000)
                    {
                        performanceLogInterval = 5000;
                    }
                    else if (datafile.recordCount >= 100000 && datafile.recordCount < 1000000)
                    {
                        performanceLogInterval = 10000;
                    }
                    else if (datafile.recordCount >= 1000000)
                    {
                        performanceLogInterval = 50000;
                    }

                    // The engine allocates a record of the active layout's length and returns its
                    // handle; the same handle receives every record later through
                    // EEx_UpdateRecordPtr.
                    recordMainHandle = 0;
                    // allocate record using edit-engine
                    editEngineStatus = EDITSInterop.EEx_AllocRecordPtr(metafile.id, activeRecordLayout.length, ref recordMainHandle);
                    if (editEngineStatus != 0)
                    {
                        outputData.errorList.Add(GetEditEngineError(editEngineStatus, classNameRunEDITS, functionNameRunEDITS));
                        // Returning here still runs the finally block, which closes the tables,
                        // frees the buffers and closes the log, which then holds only its header
                        // line.
                        return;
                    }

                    // initialize record layout
                    IntPtr pRecordLayoutName = Marshal.StringToHGlobalAnsi(activeRecordLayout.name);
                    // Binds the active layout to the allocated record so the engine can find
                    // fields inside each record buffer by the layout's positions.
                    editEngineStatus = EDITSInterop.EEx_InitRecordLayoutPtr(metafile.id, recordMainHandle, pRecordLayoutName);
                    Marshal.FreeHGlobal(pRecordLayoutName);
                    if (editEngineStatus != 0)
                    {
                        outputData.errorList.Add(GetEditEngineError(editEngineStatus, classNameRunEDITS, functionNameRunEDITS));
                        return;
                    }

                    // Errors from marking override fields are appended to the same list but do not
                    // stop the run.
                    SetOverrideFieldsToNoSkip(metafile, activeRecordLayout, ref outputData.errorList);

                    // Maps each selected edit-set name to the handle returned by the engine; the
                    // record loop and the summary pass look handles up here by name.
                    Dictionary<string, uint> metafileEditSetNameToHandle = new Dictionary<string, uint>();

                    // load edit sets
                    foreach (string editSetName in selectedEditSetNames)
                    {
                        // Both outputs are reset before each load because they are passed by ref
                        // and the engine writes into them.
                        editsHandle = 0;
                        editSetResult = 0;
                        IntPtr pEditSetName = Marshal.StringToHGlobalAnsi(editSetName);
                        editEngineStatus = EDITSInterop.EEx_LoadEditSetPtr(metafile.id, ref editsHandle, pEditSetName, ref editSetResult, 1);
                        if (editEngineStatus != 0)
                        {
                            outputData.errorList.Add(GetEditEngineError(editEngineStatus, classNameRunEDITS, functionNameRunEDITS));
                            return;
                        }

                        // Only load results 0 and 5 put the set in the map; for any other result
                        // the later TryGetValue calls find nothing and leave editsHandle at 0.
                        if (editSetResult == 0 || editSetResult == 5)
                        {
                            // Dictionary.Add throws on a duplicate key, so a name listed twice in
                            // selectedEditSetNames ends the run through the catch block.
                            metafileEditSetNameToHandle.Add(editSetName, editsHandle);
                        }

                        editset = null;
                        // The managed edit set from the metafile gives the edit count, and its
                        // edit indexes are used as the engine's edit indexes for this handle.
                        metafile.editSets.TryGetValue(editSetName, out editset);
                        Int32 numberEdits = editset.numEdits();
                        int intValueDefaultToNone = 0;
                        for (Int32 editIndex = 0; editIndex < numberEdits; editIndex++)
                        {
                            // set individual edit options
                            editEngineStatus = EDITSInterop.EEx_GetEditName(metafile.id, (Int32)editsHandle, editIndex, pEditName);
                            // A failed name lookup is recorded but the loop goes on, and the name
                            // read next is whatever the shared buffer still holds.
                            if (editEngineStatus != 0)
                            {
                                outputData.errorList.Add(GetEditEngineError(editEngineStatus, classNameRunEDITS, functionNameRunEDITS));
                            }

                            string editName = Marshal.PtrToStringAnsi(pEditName);

                            // Only edits named in editOptions get EEx_EditOptions; edits not
                            // listed keep the options they already have in the engine. On a miss
                            // TryGetValue sets intValueDefaultToNone to 0, but that value is not
                            // used.
                            if (editOptions.TryGetValue(editName, out intValueDefaultToNone))
                            {
                                int editOption = intValueDefaultToNone;
                                // The option value is passed by ref, so a copy is made first to
                                // keep the dictionary value separate from whatever the engine
                                // writes back.
                                editEngineStatus = EDITSInterop.EEx_EditOptions(metafile.id, editsHandle, editIndex, ref editOption);
                                if (editEngineStatus != 0)
                                {
                                    outputData.errorList.Add(GetEditEngineError(editEngineStatus, classNameRunEDITS, functionNameRunEDITS));
                                }
                            }
                        }
                    }

                    // Builds the list of identifier fields copied into each error-record row;
                    // names not found in the active layout are dropped without an error.
                    List<RecordLayoutField> sortedRecordLayoutFields = new List<RecordLayoutField>();
                    // generate and sort record identifier list
                    foreach (string recordIdentifier in recordIdentifiers)
                    {
                        RecordLayoutField field = null;
                        activeRecordLayout.fields.TryGetValue(recordIdentifier, out field);
                        if (field != null)
                            sortedRecordLayoutFields.Add(field);
                    }
                    // Sorting by columnNumber puts identifier values in the order they appear in
                    // the record, not the order they were selected. For example, fields at columns
                    // 40, 5 and 12 are written as 5, 12, 40.
                    sortedRecordLayoutFields.Sort((x, y) => x.columnNumber.CompareTo(y.columnNumber));

                    // batchTime marks the start of the record loop; it drives the time-left
                    // estimate and the Total runtime line in the log.
                    DateTime batchTime = DateTime.Now;

                    // loop through each record in datafile
                    Int64 i = 0;

                    // recordNumber is the one-based number used in every error message and
                    // database row for the record.
                    Int64 recordNumber = 0;
                    nRecordsPerMessage = 50;
                    // The range is inclusive at both ends. i is declared outside the loop so its
                    // value after the loop can give the last record actually processed.
                    for (i = startRecordIndex; i <= endRecordIndex; i++)
                    {
                        recordNumber = i + 1;
                        processedRecords++;
                        // Reset for each record so that at most one error-record row is stored per
                        // record, even when several edit sets return messages for it.
                        bool firstFailRecordInBatch = false;
                        // MoveToRecord positions the data file and fills datafile.recordBuffer,
                        // which is read both by the engine call below and by the identifier-field
                        // extraction.
                        if (!datafile.MoveToRecord(i))
                        {
                            ErrorObject errorObject = new ErrorObject(ErrorType.FileAccessError, classNameRunEDITS, functionNameRunEDITS, string.Format("Unable to move to record {0}.", recordNumber));
                            outputData.errorList.Add(errorObject);
                            return;
                        }

                        // get record
                        // The engine copies the record into its own buffer, so the native copy is
                        // freed straight after the call.
                        IntPtr pRecord = Marshal.StringToHGlobalAnsi(datafile.recordBuffer);
                        // The record handle keeps the same allocation for the whole run; only its
                        // contents change for each record.
                        editEngineStatus = EDITSInterop.EEx_UpdateRecordPtr(metafile.id, recordMainHandle, pRecord);
                        Marshal.FreeHGlobal(pRecord);
                        if (editEngineStatus != 0)
                        {
                            ErrorObject errorObject = GetEditEngineError(editEngineStatus, classNameRunEDITS, functionNameRunEDITS);
                            errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Record #: {0}", recordNumber.ToString());
                            outputData.errorList.Add(errorObject);
                            return;
                        }

                        // Set when any edit set returns messages for this record; it decides
                        // whether the record counts toward recordsWithErrors.
                        bool gotEditEngineErrors = false;
                        // Per-record list of edit names already reported, so the same edit is not
                        // counted twice for one record when it appears in several selected sets.
                        List<string> reportedEditNames = new List<string>();

                        // loop edit sets
                        foreach (string editSetName in selectedEditSetNames)
                        {
                            // setEditNames collects the names seen in this edit set and is merged
                            // into reportedEditNames only after the set's messages are handled, so
                            // several messages from the same edit within one set are each counted
                            // and stored.
                            List<string> setEditNames = new List<string>();
                            messageCount = 0;
                            editset = null;
                            editsHandle = 0;
                            // A set that failed to load maps to no handle, and TryGetValue then
                            // leaves editsHandle at 0.
                            metafileEditSetNameToHandle.TryGetValue(editSetName, out editsHandle);
                            metafile.editSets.TryGetValue(editSetName, out editset);
                            startTime = DateTime.Now;
                            // Runs every edit of the set against the current record with the
                            // global options and returns how many messages it raised in
                            // messageCount.
                            editEngineStatus = EDITSInterop.EEx_RunBatchPtr(metafile.id, editsHandle, globalEditOptions, ref messageCount, new IntPtr(), new IntPtr());
                            if (editEngineStatus != 0)
                            {
                                ErrorObject errorObject = GetEditEngineError(editEngineStatus, classNameRunEDITS, functionNameRunEDITS);
                                errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Record #: {0}", recordNumber.ToString());
                                errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Edit Set: {0}", editSetName);
                                outputData.errorList.Add(errorObject);
                                return;
                            }
                            // Only the RunBatch call itself is timed into runBatchTime; the work
                            // on the messages goes into the other timers.
                            endTime = DateTime.Now;
                            elapsedTime = endTime - startTime;
                            runBatchTime += elapsedTime;

                            // A nonzero count marks the record as failing even if every message
                            // later turns out to belong to an edit name already reported for this
                            // record.
                            if (messageCount != 0)
                            {
                                gotEditEngineErrors = true;
                                Int32 engineMessageCount = 0;
                                performanceWriteTime = DateTime.Now;
                                // The message loop below uses the count from
                                // EEx_GetMessageCountPtr rather than messageCount from RunBatch.
                                editEngineStatus = EDITSInterop.EEx_GetMessageCountPtr(metafile.id, ref engineMessageCount);
                                if (editEngineStatus != 0)
                                {
                                    ErrorObject errorObject = GetEditEngineError(editEngineStatus, classNameRunEDITS, functionNameRunEDITS);
                                    errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Record #: {0}", recordNumber.ToString());
                                    errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Edit Set: {0}", editSetName);
                                    outputData.errorList.Add(errorObject);
                                    return;
                                }
                                endTime = DateTime.Now;
                                otherEngineTimes += endTime - performanceWriteTime;

                                // In counts-only mode messages are de-duplicated and counted but
                                // no database rows are written. The flag can also be switched on
                                // during the run once errorLimit is reached.
                                if (reportCountsOnly)
                                {
                                    // Messages are numbered from 1 up to and including
                                    // engineMessageCount.
                                    for (messageNumber = 1; messageNumber <= engineMessageCount; messageNumber++)
                                    {
                                        messageEditSetHandle = 0;
                                        messageEditIndex = 0;
                                        // For each message, this gets the handle of the edit set
                                        // and the index of the edit that raised it. Both are
                                        // needed to look up the edit name and details.
                                        editEngineStatus = EDITSInterop.EEx_GetEditSetHandle(metafile.id, messageNumber, ref messageEditSetHandle, ref messageEditIndex);
                                        if (editEngineStatus != 0)
                                        {
                                            ErrorObject errorObject = GetEditEngineError(editEngineStatus, classNameRunEDITS, functionNameRunEDITS);
                                            errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Record #: {0}", recordNumber.ToString());
                                            errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Edit Set: {0}", editSetName);
                                            errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Message #: {0}", messageNumber.ToString());
                                            outputData.errorList.Add(errorObject);
                                            return;
                                        }
                                        editEngineStatus = EDITSInterop.EEx_GetEditName(metafile.id, messageEditSetHandle, messageEditIndex, pEditName);
                                        if (editEngineStatus != 0)
                                        {
                                            ErrorObject errorObject = GetEditEngineError(editEngineStatus, classNameRunEDITS, functionNameRunEDITS);
                                            errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Record #: {0}", recordNumber.ToString());
                                            errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Edit Set: {0}", editSetName);
                                            errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Message #: {0}", messageNumber.ToString());
                                            errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Edit #: {0}", messageEditIndex);
                                            outputData.errorList.Add(errorObject);
                                            return;
                                        }

                                        string editName = Marshal.PtrToStringAnsi(pEditName);
                                        // reportedEditNames holds the edit names already
                                        // reported for this record by earlier edit sets. An edit
                                        // that also belongs to a later set is not counted or
                                        // stored a second time for the same record.
                                        if (!reportedEditNames.Contains(editName))
                                        {
                                            if (!setEditNames.Contains(editName))
                                            {
                                                setEditNames.Add(editName);
                                            }
                                            totalMessages++;
                                        }
                                    }
                                }
                                else
                                {
                                    // insertTime is reassigned before each insert it times, so
                                    // this first value is not used for timing.
                                    DateTime insertTime = DateTime.Now;
                                    if (firstFailRecordInBatch == false)
                                    {
                                        // update database with failing record
                                        errorRecordRow.Clear();
                                        // The error-record row begins with the record number and
                                        // then holds name and value pairs for each identifier
                                        // field.
                                        errorRecordRow.Add(recordNumber.ToString());
                                        for (int j = 0; j < sortedRecordLayoutFields.Count; j++)
                                        {
                                            string value = "";
                                            int streamLength = 0;
                                            // columnNumber is one-based. A field that starts past
                                            // the end of the buffer is stored with an empty value,
                                            // and one running past the end is cut short: with a
                                            // 100-character buffer, a field at column 95 of width
                                            // 10 gives a 6-character value taken from index 94.
                                            if ((sortedRecordLayoutFields[j].columnNumber - 1) < datafile.recordBuffer.Length)
                                            {
                                                streamLength = Math.Min(sortedRecordLayoutFields[j].width, datafile.recordBuffer.Length - (sortedRecordLayoutFields[j].columnNumber - 1));
                                                value = datafile.recordBuffer.Substring(sortedRecordLayoutFields[j].columnNumber - 1, streamLength);
                                            }
                                            errorRecordRow.Add(sortedRecordLayoutFields[j].fieldName);
                                            errorRecordRow.Add(value);
                                        }
                                        // Pads the row to 40 name and value pairs, so with 3
                                        // identifiers it holds 1 + 80 + 2 = 83 values; with more
                                        // than 40 identifiers no padding is added and the row is
                                        // longer.
                                        for (int j = sortedRecordLayoutFields.Count; j < 40; j++)
                                        {
                                            errorRecordRow.Add("");
                                            errorRecordRow.Add("");
                                        }
                                        // The stored message count is that of the first edit set
                                        // that failed for this record, since the row is written
                                        // only once per record.
                                        errorRecordRow.Add(engineMessageCount.ToString());
                                        errorRecordRow.Add("0");
                                        summaryErrorsTable.ParametrizedInsert(errorRecordRow);
                                        // end update database with failing record
                                        firstFailRecordInBatch = true;
                                    }

                                    // lastEditIndex lets consecutive messages from the same edit
                                    // index share one failure row and one set of field rows; it
                                    // restarts at -1 for each edit set.
                                    int lastEditIndex = -1;
                                    // FP get error information
                                    for (messageNumber = 1; messageNumber <= engineMessageCount; messageNumber++)
                                    {
                                        messageEditSetHandle = 0;
                                        messageEditIndex = 0;
                                        DateTime tempTime = DateTime.Now;
                                        editEngineStatus = EDITSInterop.EEx_GetEditSetHandle(metafile.id, messageNumber, ref messageEditSetHandle, ref messageEditIndex);
                                        if (editEngineStatus != 0)
                                        {
                                            ErrorObject errorObject = GetEditEngineError(editEngineStatus, classNameRunEDITS, functionNameRunEDITS);
                                            errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Record #: {0}", recordNumber.ToString());
                                            errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Edit Set: {0}", editSetName);
                                            errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Message #: {0}", messageNumber.ToString());
                                            outputData.errorList.Add(errorObject);
                                            return;
                                        }
                                        tempTime = DateTime.Now;
                                        editEngineStatus = EDITSInterop.EEx_GetEditName(metafile.id, messageEditSetHandle, messageEditIndex, pEditName);
                                        if (editEngineStatus != 0)
                                        {
                                            ErrorObject errorObject = GetEditEngineError(editEngineStatus, classNameRunEDITS, functionNameRunEDITS);
                                            errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Record #: {0}", recordNumber.ToString());
                                            errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Edit Set: {0}", editSetName);
                                            errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Message #: {0}", messageNumber.ToString());
                                            errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Edit #: {0}", messageEditIndex);
                                            outputData.errorList.Add(errorObject);
                                            return;
                                        }
                                        elapsedTime = DateTime.Now - tempTime;
                                        otherEngineTimes += elapsedTime;
                                        string editName = Marshal.PtrToStringAnsi(pEditName);
                                        // The same per-record de-duplication as in counts-only
                                        // mode decides whether the message is counted and stored
                                        // at all.
                                        if (!reportedEditNames.Contains(editName))
                                        {
                                            if (!setEditNames.Contains(editName))
                                            {
                                                setEditNames.Add(editName);
                                            }
                                            // errorMessages increases for each stored message and
                                            // becomes that message row's number, so the numbers
                                            // run through the whole run rather than restarting per
                                            // record.
                                            errorMessages++;
                                            totalMessages++;
                                            elapsedTime = DateTime.Now - tempTime;
                                            otherEngineTimes += elapsedTime;

                                            // store field name with associated failing record
                                            if (lastEditIndex != messageEditIndex)
                                            {
                                                // failedEditId is the running key that links
                                                // a failure row to its field rows and message rows.
                                                // It must be incremented before any of them are
                                                // inserted.
                                                failedEditId = failedEditId + 1;
                                                // The failure row holds the new failedEditId, the
                                                // record number and the edit name; the field and
                                                // message rows that follow refer to it by that id.
                                                failureRow.Clear();
                                                failureRow.Add(failedEditId.ToString());
                                                failureRow.Add(recordNumber.ToString());
                                                failureRow.Add(editName);
                                                insertTime = DateTime.Now;

                                                summaryFailsTable.ParametrizedInsert(failureRow);
                                                otherDBTimesFailures += (DateTime.Now - insertTime);
                                                int editFieldCount = 0;
                                                int editErrorCount = 0;
                                                int editWarningCount = 0;
                                                int editSkipCount = 0;

                                                tempTime = DateTime.Now;
                                                // Of the four counts returned, only editFieldCount
                                                // is used here, as the number of fields to query for
                                                // this edit.
                                                editEngineStatus = EDITSInterop.EEx_GetEditCounts(metafile.id, messageEditSetHandle, messageEditIndex, ref editFieldCount, ref editErrorCount, ref editWarningCount, ref editSkipCount);
                                                if (editEngineStatus != 0)
                                                {
                                                    ErrorObject errorObject = GetEditEngineError(editEngineStatus, classNameRunEDITS, functionNameRunEDITS);
                                                    errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Record #: {0}", recordNumber.ToString());
                                                    errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Edit Set: {0}", editSetName);
                                                    errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Message #: {0}", messageNumber.ToString());
                                                    errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Edit #: {0}", messageEditIndex);
                                                    outputData.errorList.Add(errorObject);
                                                    return;
                                                }
                                                elapsedTime = DateTime.Now - tempTime;
                                                otherEngineTimes += elapsedTime;

                                                // The edit's fields are numbered from 1; each field
                                                // takes two EEx_GetEditInfo calls, one for its title
                                                // and one for its value.
                                                for (int failingFieldIndex = 1; failingFieldIndex <= editFieldCount; failingFieldIndex++)
                                                {
                                                    // The query text is built from the field index, so
                                                    // for field 2 it is "%S2 %C2"; the engine's answer
                                                    // is stored as the field title.
                                                    string fieldQuery = string.Format("%S{0} %C{1}", failingFieldIndex, failingFieldIndex);
                                                    IntPtr pFieldQuery = Marshal.StringToHGlobalAnsi(fieldQuery);
                                                    tempTime = DateTime.Now;
                                                    // The answer goes into the shared 256-character info
                                                    // buffer with a limit of 255, leaving room for the
                                                    // terminating null.
                                                    editEngineStatus = EDITSInterop.EEx_GetEditInfo(metafile.id, messageEditSetHandle, messageEditIndex, pFieldQuery, pEditInfoString, 255);
                                                    Marshal.FreeHGlobal(pFieldQuery);
                                                    if (editEngineStatus != 0)
                                                    {
                                                        ErrorObject errorObject = GetEditEngineError(editEngineStatus, classNameRunEDITS, functionNameRunEDITS);
                                                        errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Record #: {0}", recordNumber.ToString());
                                                        errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Edit Set: {0}", editSetName);
                                                        errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Message #: {0}", messageNumber.ToString());
                                                        errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Edit #: {0}", messageEditIndex);
                                                        errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Field #: {0}", failingFieldIndex);
                                                        errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Could not retrieve edit field name.");
                                                        outputData.errorList.Add(errorObject);
                                                        return;
                                                    }

                                                    elapsedTime = DateTime.Now - tempTime;
                                                    otherEngineTimes += elapsedTime;
                                                    string fieldTitle = Marshal.PtrToStringAnsi(pEditInfoString);

                                                    // The second query, "%V2" for field 2, returns the
                                                    // text stored as the field's value.
                                                    fieldQuery = string.Format("%V{0}", failingFieldIndex);
                                                    pFieldQuery = Marshal.StringToHGlobalAnsi(fieldQuery);

                                                    tempTime = DateTime.Now;
                                                    editEngineStatus = EDITSInterop.EEx_GetEditInfo(metafile.id, messageEditSetHandle, messageEditIndex, pFieldQuery, pEditInfoString, 255);
                                                    Marshal.FreeHGlobal(pFieldQuery);
                                                    if (editEngineStatus != 0)
                                                    {
                                                        ErrorObject errorObject = GetEditEngineError(editEngineStatus, classNameRunEDITS, functionNameRunEDITS);
                                                        errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Record #: {0}", recordNumber.ToString());
                                                        errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Edit Set: {0}", editSetName);
                                                        errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Message #: {0}", messageNumber.ToString());
                                                        errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Edit #: {0}", messageEditIndex);
                                                        errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Field #: {0}", failingFieldIndex);
                                                        errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Could not retrieve edit field value.");
                                                        outputData.errorList.Add(errorObject);
                                                        return;
                                                    }

                                                    elapsedTime = DateTime.Now - tempTime;
                                                    otherEngineTimes += elapsedTime;

                                                    string fieldValue = Marshal.PtrToStringAnsi(pEditInfoString);

                                                    // Each field row holds failedEditId, the field title
                                                    // and the field value, linking it to the failure row
                                                    // inserted above.
                                                    fieldRow.Clear();
                                                    fieldRow.Add(failedEditId.ToString());
                                                    fieldRow.Add(fieldTitle);
                                                    fieldRow.Add(fieldValue);
                                                    insertTime = DateTime.Now;
                                                    summaryFieldsTable.ParametrizedInsert(fieldRow);
                                                    otherDBTimesFieldInserts += (DateTime.Now - insertTime);
                                                    errorCount = errorCount + 1;
                                                }
                                                // Updated only after a new failure row, so later
                                                // messages from the same edit index reuse it.
                                                lastEditIndex = messageEditIndex;
                                            }

                                            tempTime = DateTime.Now;
                                            // The message type and message text are fetched by
                                            // message number into the shared 8- and 2000-character
                                            // buffers.
                                            editEngineStatus = EDITSInterop.EEx_GetMessageTextPtr(metafile.id, pEditMessageType, messageNumber, pEditMessage, 2000);
                                            if (editEngineStatus != 0)
                                            {
                                                ErrorObject errorObject = GetEditEngineError(editEngineStatus, classNameRunEDITS, functionNameRunEDITS);
                                                errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Record #: {0}", recordNumber.ToString());
                                                errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Edit Set: {0}", editSetName);
                                                errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Message #: {0}", messageNumber.ToString());
                                                outputData.errorList.Add(errorObject);
                                                return;
                                            }
                                            elapsedTime = DateTime.Now - tempTime;
                                            otherEngineTimes += elapsedTime;

                                            string eventType = Marshal.PtrToStringAnsi(pEditMessageType);
                                            string message = Marshal.PtrToStringAnsi(pEditMessage);
                                            // The message row holds its run-wide number, the
                                            // failedEditId of the most recent failure row, the
                                            // message text and its type.
                                            messageRow.Clear();
                                            messageRow.Add(errorMessages.ToString());
                                            messageRow.Add(failedEditId.ToString());
                                            messageRow.Add(message);
                                            messageRow.Add(eventType);
                                            insertTime = DateTime.Now;
                                            summaryMessagesTable.ParametrizedInsert(messageRow);
                                            otherDBTimesMessages += (DateTime.Now - insertTime);
                                        }
                                    }
                                }

                                // Merging after the set finishes means a later edit set in the
                                // same record skips any edit name this set reported.
                                foreach (string setEditName in setEditNames)
                                {
                                    if (!reportedEditNames.Contains(setEditName))
                                    {
                                        reportedEditNames.Add(setEditName);
                                    }
                                }
                            }
                        } // end of edit sets

                        if (gotEditEngineErrors == true)
                        {
                            recordsWithErrors++;
                        }

                        // report progress
                        if (performanceLogInterval > 0)
                        {
                            // With an interval of 5000, lines are written after 5000, 10000, 15000
                            // processed records; the third column is the time since the previous
                            // line, printed as hours, minutes and seconds only.
                            if (processedRecords % performanceLogInterval == 0)
                            {
                                TimeSpan report_time = DateTime.Now - performanceWriteTimer;
                                streamWriter.WriteLine("{0, -10}" + " " + "{1, -25}" + " " + "{2}", processedRecords, DateTime.Now.ToString("G"), String.Format("{0:00}:{1:00}:{2:00}", report_time.Hours, report_time.Minutes, report_time.Seconds));
                                streamWriter.Flush();
                                performanceWriteTimer = DateTime.Now;
                            }
                        }
                        // The count is taken relative to startRecordIndex, so reports come after
                        // every 50 records of the range wherever it starts, and also at once when
                        // cancellation is pending.
                        if (backgroundWorker.CancellationPending || ((i - startRecordIndex + 1) % nRecordsPerMessage == 0))
                        {
                            ProgressReport progressReport = new ProgressReport();
                            progressReport.errorRecords = recordsWithErrors;
                            progressReport.processedRecords = processedRecords;
                            progressReport.totalRecords = endRecordIndex - startRecordIndex + 1;
                            progressReport.errors = totalMessages;
                            TimeSpan runTime = DateTime.Now - batchTime;
                            // Time left is elapsed loop time scaled by the records still to do
                            // over those done. For example, 100 records done in 20 seconds of a
                            // 1000-record range give 20 * 900 / 100 = 180 seconds.
                            long timeRemainingInTicks = (long)((runTime.Ticks * (progressReport.totalRecords - progressReport.processedRecords)) / (float)progressReport.processedRecords);
                            progressReport.timeLeft = TimeSpan.FromTicks(timeRemainingInTicks);
                            // The first argument is the number of records done in the range, not a
                            // percentage, so the progress handler has to read it as a count.
                            backgroundWorker.ReportProgress((int)(i - startRecordIndex + 1), progressReport);
                            if (backgroundWorker.CancellationPending)
                            {
                                // Breaking out still flushes the tables, writes the summary and
                                // commits, and the summary then carries a cancellation note.
                                break;
                            }
                        }

                        // Once the number of error records reaches a positive errorLimit, the
                        // remaining records are only counted. For example, with errorLimit 100,
                        // records after the hundredth error record add to the totals but store no
                        // rows. reportCountsOnly is a value parameter, so the caller's flag is not
                        // changed.
                        if (errorLimit > 0 && recordsWithErrors >= errorLimit)
                        {
                            reportCountsOnly = true;
                        }
                    } // end of data file records

                    // Calling BatchInsert with null and true writes out any rows still held by
                    // each table before the summary is built.
                    summaryErrorsTable.BatchInsert(null, true);
                    summaryFailsTable.BatchInsert(null, true);
                    summaryFieldsTable.BatchInsert(null, true);
                    summaryMessagesTable.BatchInsert(null, true);

                    DateTime batchEndTime = DateTime.Now;
                    TimeSpan batchTimeSpan = batchEndTime - batchTime;
                    DateTime runEndTime = DateTime.Now;

                    //Prepare data for summary report.
                    int rangeStartRecordNumber = startRecordIndex + 1;
                    // After a full pass i is endRecordIndex + 1, so Math.Min gives the last index
                    // of the range; after a cancel, i is the record at which the loop broke. For
                    // start 0 and end 999 the range is "1 - 1000", and a cancel at i = 49 gives "1
                    // - 50".
                    int rangeEndRecordNumber = (int)Math.Min(i, endRecordIndex) + 1;
                    string rangeProcessed = string.Format("{0} - {1}", rangeStartRecordNumber, rangeEndRecordNumber);

                    outputData.recordsProcessed = processedRecords;
                    outputData.recordsWithErrors = recordsWithErrors;
                    outputData.totalMessages = totalMessages;
                    // An edit that appears in several selected sets is summarized once, with the
                    // counts read through the first set that contains it.
                    List<string> summarizedEditNames = new List<string>();
                    failCount = 0;
                    errorCount = 0;
                    warnCount = 0;
                    int skipCount = 0;

                    for (int y = 0; y < selectedEditSetNames.Count; y++)
                    {
                        editset = null;
                        editsHandle = 0;
                        metafileEditSetNameToHandle.TryGetValue(selectedEditSetNames[y], out editsHandle);
                        metafile.editSets.TryGetValue(selectedEditSetNames[y], out editset);

                        // The managed edit position j is used as the engine edit index for this
                        // set's handle, the same link used when options were set.
                        for (int j = 0; j < editset.numEdits(); j++)
                        {
                            if (!summarizedEditNames.Contains(editset.edits[j].name))
                            {
                                summarizedEditNames.Add(editset.edits[j].name);

                                // The fourth count is reported as skips. errorCount and warnCount
                                // are overwritten here, so the totals depend only on these engine
                                // counts.
                                editEngineStatus = EDITSInterop.EEx_GetEditCounts(metafile.id, (int)editsHandle, j, ref failCount, ref errorCount, ref warnCount, ref skipCount);
                                if (editEngineStatus != 0)
                                {
                                    ErrorObject errorObject = GetEditEngineError(editEngineStatus, classNameRunEDITS, functionNameRunEDITS);
                                    errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Edit Set: {0}", selectedEditSetNames[y]);
                                    outputData.errorList.Add(errorObject);
                                    return;
                                }

                                EditSummaryInfo editSummaryInfo = new EditSummaryInfo();
                                editSummaryInfo.name = editset.edits[j].name;
                                editSummaryInfo.errors = errorCount;
                                editSummaryInfo.warns = warnCount;
                                editSummaryInfo.skips = skipCount;
                                // Each edit's counts are added to the totals exactly once because
                                // of the summarizedEditNames check above.
                                outputData.editSummaries.Add(editSummaryInfo);
                                outputData.totalErrors = outputData.totalErrors + errorCount;
                                outputData.totalWarnings = outputData.totalWarnings + warnCount;
                            }
                        }                        
                    }
                    // The summary is written from outputData, which now holds the record totals,
                    // the message totals and the per-edit summaries.
                    RunEdits.WriteEditsSummary(outputData, true);

                    // Total run time is measured from the start of the method, so it includes
                    // setup; the log's Total runtime line instead covers only the record loop.
                    TimeSpan totalRunTime = runEndTime - performanceRunStart;
                    string totalRunTimeString = "";
                    // Days are shown only when the run took at least a day; otherwise the format
                    // is hours, minutes and seconds.
                    if (totalRunTime.Days > 0)
                        totalRunTimeString = string.Format("{0}:{1:00}:{2:00}:{3:00}", totalRunTime.Days, totalRunTime.Hours, totalRunTime.Minutes, totalRunTime.Seconds);
                    else
                        totalRunTimeString = string.Format("{0:00}:{1:00}:{2:00}", totalRunTime.Hours, totalRunTime.Minutes, totalRunTime.Seconds);
                    
                    streamWriter.WriteLine("------------------------------------------------------------------------");
                    streamWriter.WriteLine(string.Format("{0,25} - {1}", "Start of run", performanceRunStart.ToString()));
                    // Each summary entry is written both to the log and to the run table as a
                    // label and value pair.
                    summaryRunTable.Insert(new List<string> { "Start of run", performanceRunStart.ToString() });
                    streamWriter.WriteLine(string.Format("{0,25} - {1}", "End of run", runEndTime.ToString()));
                    summaryRunTable.Insert(new List<string> { "End of run", runEndTime.ToString() });
                    streamWriter.WriteLine(string.Format("{0, 25} - {1}", "Elapsed time", totalRunTimeString));
                    summaryRunTable.Insert(new List<string> { "Elapsed time", totalRunTimeString });
                    streamWriter.WriteLine(string.Format("{0, 25} - {1}", "GenEDITS Version", GenEDITSVersion.GetVersion()));
                    summaryRunTable.Insert(new List<string> { "GenEDITS Version", GenEDITSVersion.GetVersion() });
                    // A 17-character buffer with a limit of 16 leaves room for the terminating
                    // null of the version string.
                    IntPtr pEditEngineVersion = Marshal.StringToHGlobalAnsi(new string(' ', 17));
                    editEngineStatus = EDITSInterop.EEx_GetVersion(pEditEngineVersion, 16);
                    string editEngineVersion = Marshal.PtrToStringAnsi(pEditEngineVersion);
                    Marshal.FreeHGlobal(pEditEngineVersion);
                    streamWriter.WriteLine(string.Format("{0, 25} - {1}", "Edit Engine Version", editEngineVersion));
                    summaryRunTable.Insert(new List<string> { "Edit Engine Version", editEngineVersion });
                    streamWriter.WriteLine(string.Format("{0,25} - {1}", "Data File", datafile.filePath));
                    summaryRunTable.Insert(new List<string> { "Data File", datafile.filePath });
                    streamWriter.WriteLine(string.Format("{0,25} - {1}", "Records in File", datafile.recordCount));
                    summaryRunTable.Insert(new List<string> { "Records in File", datafile.recordCount.ToString() });
                    streamWriter.WriteLine(string.Format("{0,25} - {1}", "Range processed", rangeProcessed));
                    summaryRunTable.Insert(new List<string> { "Range processed", rangeProcessed });
                    streamWriter.WriteLine(string.Format("{0,25} - {1}", "Metafile", metafile.filePath));
                    summaryRunTable.Insert(new List<string> { "Metafile", metafile.filePath });
                    streamWriter.WriteLine(string.Format("{0,25} - {1}", "Record Layout", activeRecordLayout.name));
                    summaryRunTable.Insert(new List<string> { "Record Layout", activeRecordLayout.name });
                    int count = 0;
                    foreach (string selectedEditSetName in selectedEditSetNames)
                    {
                        count++;
                        // Edit sets are labelled "Edit Set1", "Edit Set2" and so on, in the order
                        // they were selected.
                        streamWriter.WriteLine(string.Format("{0,25} - {1}", "Edit Set" + count.ToString(), selectedEditSetName));
                        summaryRunTable.Insert(new List<string> { "Edit Set" + count.ToString(), selectedEditSetName });
                    }
                    streamWriter.WriteLine(string.Format("{0,25} - {1}", "Processed Records", processedRecords));
                    summaryRunTable.Insert(new List<string> { "Processed Records", processedRecords.ToString() });
                    streamWriter.WriteLine(string.Format("{0,25} - {1}", "Total Error Records", recordsWithErrors));
                    summaryRunTable.Insert(new List<string> { "Total Error Records", recordsWithErrors.ToString() });
                    streamWriter.WriteLine(string.Format("{0,25} - {1}", "Total Messages", outputData.totalMessages));
                    summaryRunTable.Insert(new List<string> { "Total Messages", outputData.totalMessages.ToString() });
                    streamWriter.WriteLine(string.Format("{0,25} - {1}", "Total Error Messages", outputData.totalErrors));
                    summaryRunTable.Insert(new List<string> { "Total Error Messages", outputData.totalErrors.ToString() });
                    streamWriter.WriteLine(string.Format("{0,25} - {1}", "Total Warning Messages", outputData.totalWarnings));
                    summaryRunTable.Insert(new List<string> { "Total Warning Messages", outputData.totalWarnings.ToString() });
                    // The limit appears only when one was set; zero or a negative value means no
                    // limit in the check inside the record loop.
                    if (errorLimit > 0)
                    {
                        streamWriter.WriteLine(string.Format("{0, 25} - {1}", "Detailed Error Limit", errorLimit));
                        summaryRunTable.Insert(new List<string> { "Detailed Error Limit", errorLimit.ToString() });
                    }
                    // In this method the three flags are only written to the summary; what is
                    // passed to the engine is globalEditOptions.
                    if (skipEmpty)
                    {
                        streamWriter.WriteLine(string.Format("{0,25} - {1}", "Global Option:", "Skip Empty"));
                        summaryRunTable.Insert(new List<string> { "Global Option", "Skip Empty" });
                    }
                    if (skipFailed)
                    {
                        streamWriter.WriteLine(string.Format("{0,25} - {1}", "Global Option:", "Skip Failed"));
                        summaryRunTable.Insert(new List<string> { "Global Option", "Skip Failed" });
                    }
                    if (suppressWarnings)
                    {
                        streamWriter.WriteLine(string.Format("{0,25} - {1}", "Global Option:", "Suppress Warnings"));
                        summaryRunTable.Insert(new List<string> { "Global Option", "Suppress Warnings" });
                    }

                    // Checking the worker again lets a run that stopped on cancellation be marked
                    // as holding partial results.
                    if (backgroundWorker.CancellationPending)
                    {
                        streamWriter.WriteLine(string.Format("{0, 25} - {1}", "NOTE: RUN CANCELLED", "PARTIAL RESULTS"));
                        summaryRunTable.Insert(new List<string> { "NOTE: RUN CANCELLED", "PARTIAL RESULTS" });
                    }

                    streamWriter.WriteLine("---------------------------------------------------------------------------------");
                    // The timing breakdown goes to the log only, not to the run table.
                    streamWriter.WriteLine(string.Format("RunBatch time: {0}", runBatchTime.ToString()));
                    streamWriter.WriteLine(string.Format("Other EditEngine calls: {0}", otherEngineTimes.ToString()));
                    streamWriter.WriteLine(string.Format("Store Edit Errors time: {0}", otherDBTimesMessages.ToString()));
                    streamWriter.WriteLine(string.Format("Store Edit Failures time: {0}", otherDBTimesFailures.ToString()));
                    streamWriter.WriteLine(string.Format("Store Edit Fields time: {0}", otherDBTimesFieldInserts.ToString()));
                    streamWriter.WriteLine(string.Format("Total Database time: {0}", (otherDBTimesMessages+otherDBTimesFailures+otherDBTimesFieldInserts).ToString()));
                    streamWriter.WriteLine(string.Format("Total runtime: {0}", batchTimeSpan.ToString()));

                    // The commit is the last step in the using block, so every row of the run,
                    // including the summary rows, is committed together.
                    transaction.Commit();
                } // end of using
            }
            catch (Exception exception)
            {
                // Exceptions, including the one thrown when engine initialization fails, are
                // turned into one ExceptionError entry instead of reaching the caller.
                string errorMessage = "An exception was thrown while running edits: " + Environment.NewLine + exception.Message;
                ErrorObject errorObj = new ErrorObject(ErrorType.ExceptionError,
                                                       classNameRunEDITS,
                                                       functionNameRunEDITS,
                                                       errorMessage);
                outputData.errorList.Add(errorObj);
            }
            finally
            {
                // Runs on every exit path, including the early returns, so the tables are closed
                // and the native buffers freed whatever happened.
                summaryRunTable.Close();
                summaryErrorsTable.Close();
                summaryFailsTable.Close();
                summaryFieldsTable.Close();
                summaryMessagesTable.Close();
                Marshal.FreeHGlobal(pEditName);
                Marshal.FreeHGlobal(pEditMessageType);
                Marshal.FreeHGlobal(pEditMessage);
                Marshal.FreeHGlobal(pEditInfoString);
                // The writer is null when the method failed before the log file was created.
                if (streamWriter != null)
                    streamWriter.Close();
            }
        }

        /// <summary>
        /// Asks the engine for the active layout's fields and sets field options on each field
        /// whose name starts with "Over-ride"; problems are appended to errorList and do not stop
        /// the caller.
        /// </summary>
        public void SetOverrideFieldsToNoSkip(Metafile metafile, RecordLayout activeRecordLayout, ref List<ErrorObject> errorList)
        {
            // Output buffers for the engine's field name, type, local name and title, reused for
            // every field and freed in finally.
            IntPtr pFieldName = Marshal.StringToHGlobalAnsi(new string(' ', 100));
            IntPtr pType = Marshal.StringToHGlobalAnsi(new string(' ', 100));
            IntPtr pLocalName = Marshal.StringToHGlobalAnsi(new string(' ', 100));
            IntPtr pTitle = Marshal.StringToHGlobalAnsi(new string(' ', 100));

            try
            {
                int editEngineStatus = 0;

                Int32 nRecordLayoutFields = 0;
                IntPtr pRecordLayoutName = Marshal.StringToHGlobalAnsi(activeRecordLayout.name);

                // Starting the layout walk is what lets each EEx_GetRecordLayoutField call below
                // return the next field in turn, since no field index is passed.
                editEngineStatus = EDITSInterop.EEx_GetRecordLayoutInit(metafile.id, pRecordLayoutName, ref nRecordLayoutFields);
                Marshal.FreeHGlobal(pRecordLayoutName);
                if (editEngineStatus != 0)
                {
                    errorList.Add(GetEditEngineError(editEngineStatus, "RunEDITS", "SetOverrideFieldsToNoSkip"));
                    return;
                }

                // The same value is passed by ref to EEx_FieldOptions for every matching field.
                int NoSkip = 4;
                // The loop bound comes from the managed layout's field count, not from
                // nRecordLayoutFields returned by the engine.
                for (Int32 recordLayoutFieldIndex = 0; recordLayoutFieldIndex < activeRecordLayout.numFields(); recordLayoutFieldIndex++)
                {
                    Int32 startPosition = 0;
                    Int32 fieldNumber = 0;
                    Int32 length = 0;
                    Int32 fieldHandle = 0;
                    editEngineStatus = EDITSInterop.EEx_GetRecordLayoutField(metafile.id, ref startPosition, ref fieldNumber, pFieldName, pLocalName, pType, pTitle, ref length, ref fieldHandle);
                    // A failed field read is recorded and the loop goes on, so the name checked
                    // next is whatever the shared buffer still holds.
                    if (editEngineStatus != 0)
                    {
                        ErrorObject errorObject = GetEditEngineError(editEngineStatus, "RunEDITS", "SetOverrideFieldsToNoSkip");
                        errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Field #: {0}", recordLayoutFieldIndex);
                        errorList.Add(errorObject);
                    }

                    string fieldName = Marshal.PtrToStringAnsi(pFieldName);
                    // The match is on the name prefix and case-sensitive, as StartsWith with a
                    // single string argument uses the current culture.
                    if (fieldName.StartsWith("Over-ride"))
                    {
                        editEngineStatus = EDITSInterop.EEx_FieldOptions(metafile.id, fieldHandle, ref NoSkip);
                        if (editEngineStatus != 0)
                        {
                            ErrorObject errorObject = GetEditEngineError(editEngineStatus, "RunEDITS", "SetOverrideFieldsToNoSkip");
                            errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Field #: {0}", recordLayoutFieldIndex);
                            errorObject.errorMessage = errorObject.errorMessage + Environment.NewLine + string.Format("Field name: {0}", fieldName);
                            errorList.Add(errorObject);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Any exception becomes one ExceptionError entry, so the caller of this method
                // never sees it thrown.
                errorList.Add(new ErrorObject(ErrorType.ExceptionError, "RunEDITS", "SetOverrideFieldsToNoSkip", exception.Message));
            }
            finally
            {
                Marshal.FreeHGlobal(pFieldName);
                Marshal.FreeHGlobal(pType);
                Marshal.FreeHGlobal(pLocalName);
                Marshal.FreeHGlobal(pTitle);
            }
        }

        public void Close()
        {
        }

        /// <summary>
        /// Fills metafile with the record layouts and edit sets that the engine reads from path.
        /// Problems are added to errorList; the result is false when the engine failed.
        /// </summary>
        public bool ReadMetafile(string path, Metafile metafile, ref List<ErrorObject> errorList)
        {
            string className = this.GetType().Name;
            string functionName = MethodBase.GetCurrentMethod().Name;
            // Shared output buffers for names, local names, types and titles, used for both
            // layouts and edit sets and freed in finally.
            IntPtr pName = Marshal.StringToHGlobalAnsi(new string(' ', 100));
            IntPtr pLocalName = Marshal.StringToHGlobalAnsi(new string(' ', 100));
            IntPtr pType = Marshal.StringToHGlobalAnsi(new string(' ', 100));
            IntPtr pTitle = Marshal.StringToHGlobalAnsi(new string(' ', 100));
            IntPtr pPath = Marshal.StringToHGlobalAnsi(path);
            int metafileId = -1;
            // A separate engine session is opened for this read and its id stays local; it is
            // ended by EEx_Exit once reading is done.
            int status = EDITSInterop.EEx_InitPtr(ref metafileId, pPath, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            Marshal.FreeHGlobal(pPath);
            try
            {
                // When initialization fails, metafile is left unchanged and false is returned; the
                // finally block still frees the buffers.
                if (status != 0)
                {
                    errorList.Add(GetEditEngineError(status, className, functionName));
                    return false;
                }
                metafile.filePath = path;
                // Both collections are cleared before filling, so a read that fails part way
                // leaves the metafile with only what was read up to the failure.
                metafile.recordLayouts.Clear();
                metafile.editSets.Clear();

                int layoutCount = 0;
                status = EDITSInterop.EEx_GetRecordLayoutCount(metafileId, ref layoutCount);
                // Each loop checks status, so the first nonzero engine status stops all further
                // reading; that status is reported once below.
                for (int i = 0; status == 0 && i < layoutCount; i++)
                {
                    RecordLayout layout = new RecordLayout();
                    // The layout's record length is written straight into layout.length through
                    // ref.
                    status = EDITSInterop.EEx_GetRecordLayoutName(metafileId, i, pName, ref layout.length);
                    if (status != 0)
                        break;
                    layout.name = Marshal.PtrToStringAnsi(pName);
                    IntPtr pLayoutName = Marshal.StringToHGlobalAnsi(layout.name);
                    int fieldCount = 0;
                    // Starting the walk for this layout lets each following
                    // EEx_GetRecordLayoutField call return the next field.
                    status = EDITSInterop.EEx_GetRecordLayoutInit(metafileId, pLayoutName, ref fieldCount);
                    for (int k = 0; status == 0 && k < fieldCount; k++)
                    {
                        int startPosition = 0, fieldNumber = 0, width = 0, fieldHandle = 0;
                        status = EDITSInterop.EEx_GetRecordLayoutField(metafileId, ref startPosition, ref fieldNumber, pName, pLocalName, pType, pTitle, ref width, ref fieldHandle);
                        if (status != 0)
                            break;
                        RecordLayoutField field = new RecordLayoutField();
                        field.fieldName = Marshal.PtrToStringAnsi(pName);
                        field.columnNumber = startPosition;
                        field.width = width;
                        // itemNumber is increased once for each earlier field with the same name,
                        // so three fields named "X" get keys "X", "X [1]" and "X [2]", keeping the
                        // dictionary keys distinct.
                        foreach (RecordLayoutField earlier in layout.fields.Values)
                        {
                            if (earlier.fieldName == field.fieldName)
                                field.itemNumber++;
                        }
                        layout.fields.Add(field.itemNumber == 0 ? field.fieldName : string.Format("{0} [{1}]", field.fieldName, field.itemNumber), field);
                    }
                    // The engine's copy of the layout is freed only when all its fields were read
                    // without error.
                    if (status == 0)
                        status = EDITSInterop.EEx_FreeRecordLayout(metafileId, pLayoutName);
                    Marshal.FreeHGlobal(pLayoutName);
                    // A layout is added even when its field walk stopped early, so it can hold
                    // fewer fields than the engine reported.
                    metafile.recordLayouts.Add(layout);
                }

                int setCount = 0;
                // Edit sets are read only when every layout was read without error.
                if (status == 0)
                    status = EDITSInterop.EEx_GetEditSetCount(metafileId, ref setCount);
                for (int i = 0; status == 0 && i < setCount; i++)
                {
                    EditSet editSet = new EditSet();
                    status = EDITSInterop.EEx_GetEditSetName(metafileId, i, pName);
                    if (status != 0)
                        break;
                    editSet.name = Marshal.PtrToStringAnsi(pName);
                    uint setHandle = 0;
                    int loadStatus = 0;
                    int editCount = 0;
                    IntPtr pSetName = Marshal.StringToHGlobalAnsi(editSet.name);
                    // Loading the set is needed to get the handle that the size and edit-name
                    // calls below take.
                    status = EDITSInterop.EEx_LoadEditSetPtr(metafileId, ref setHandle, pSetName, ref loadStatus, 1);
                    Marshal.FreeHGlobal(pSetName);
                    if (status == 0)
                        status = EDITSInterop.EEx_GetEditSetSize(metafileId, (int)setHandle, ref editCount);
                    for (int k = 0; status == 0 && k < editCount; k++)
                    {
                        status = EDITSInterop.EEx_GetEditName(metafileId, (int)setHandle, k, pName);
                        // A failed name lookup adds no edit and, through status, ends both loops.
                        if (status == 0)
                            editSet.edits.Add(new Edit { name = Marshal.PtrToStringAnsi(pName) });
                    }
                    // The indexer is used, so a later edit set with the same name replaces the
                    // earlier one instead of throwing.
                    metafile.editSets[editSet.name] = editSet;
                }

                // At most one error is added, for the status that stopped reading.
                if (status != 0)
                    errorList.Add(GetEditEngineError(status, className, functionName));
                // The engine session is ended here whether reading succeeded or not, once
                // initialization had succeeded.
                EDITSInterop.EEx_Exit(metafileId);
                return status == 0;
            }
            finally
            {
                Marshal.FreeHGlobal(pName);
                Marshal.FreeHGlobal(pLocalName);
                Marshal.FreeHGlobal(pType);
                Marshal.FreeHGlobal(pTitle);
            }
        }

        /// <summary>
        /// Returns an ErrorObject that describes the logical reason
        /// </summary>
        public ErrorObject GetEditEngineError(int error_code, string className, string functionName)
        {
            try
            {
                // Output buffers of 100 and 50 characters, matching the limits passed to
                // EEerr_GetEngineErrorMessage.
                IntPtr pReason = Marshal.StringToHGlobalAnsi(new string(' ', 100));
                IntPtr pFunction = Marshal.StringToHGlobalAnsi(new string(' ', 50));

                // rval of 0 means the engine could describe the code, giving both a reason and the
                // name of the engine function that failed.
                int rval = EDITSInterop.EEerr_GetEngineErrorMessage(error_code, pReason, 100, pFunction, 50);
                string reason = Marshal.PtrToStringAnsi(pReason);
                string function = Marshal.PtrToStringAnsi(pFunction);
                Marshal.FreeHGlobal(pReason);
                Marshal.FreeHGlobal(pFunction);

                if (rval == 0)
                {
                    string errorMessage = "An error occurred in the Edit Engine.  Edits functionality may be affected." + Environment.NewLine +
                                          "EditEngine Code: " + error_code + Environment.NewLine +
                                          "Function: " + function + Environment.NewLine +
                                          "Reason for failure: " + reason;
                    // In this case the engine's own status code is used for the ErrorObject rather
                    // than an ErrorType value.
                    return new ErrorObject(error_code, className, functionName, errorMessage);
                }
                else
                {
                    string errorMessage = "An error message occurred in the Edit Engine.  The exact reason for failure could not be determined." + Environment.NewLine +
                                          "EditEngine Code: " + error_code;
                    // A code the engine cannot describe is reported with only its number, under
                    // EditEngineInvalidCodeError.
                    return new ErrorObject(ErrorType.EditEngineInvalidCodeError, className, functionName, errorMessage);
                }
            }
            catch (Exception)
            {
                // If the lookup itself throws, an EditEngine error naming the code is returned
                // instead, so callers always get an ErrorObject to add to their list.
                string errorMessage = "An exception was thrown while calling Edit Engine function EEerr_GetEngineErrorMessage() for code " + error_code + ".";
                return new ErrorObject(ErrorType.EditEngine, className, functionName, errorMessage);
            }
        }

    }
}
