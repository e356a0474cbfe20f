using System.Collections.Generic;
using System.ComponentModel;
using RUNEDITS_NET;

namespace SharedCode
{
    /// <summary>
    /// The data of the main window that a run needs. startRecord and endRecord are zero-based and
    /// inclusive.
    /// </summary>
    public class FormData
    {
        public RecordLayout activeRecordLayout;
        public List<string> editSetNames = new List<string>();
        public List<string> recordIdentifiers = new List<string>();
        public List<string> selectedRecordIdentifiers = new List<string>();
        public int globalEditOptions;
        public Dictionary<string, int> editOptions = new Dictionary<string, int>();
        public bool skipEmpty;
        public bool skipFailed;
        public bool suppressWarnings;
        public int startRecord;
        public int endRecord;
        public bool reportCountsOnly;
        public long errorLimit;
        public BackgroundWorker backgroundWorker;
    }
}
