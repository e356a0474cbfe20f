using System.Collections.Generic;

namespace RUNEDITS_NET
{
    /// <summary>
    /// What a run gives back: its problems, its per-edit totals and its counts.
    /// </summary>
    public class OutputRunEDITSData
    {
        public List<ErrorObject> errorList;
        public List<EditSummaryInfo> editSummaries;
        public int recordsProcessed;
        public int recordsWithErrors;
        public int totalMessages;
        public int totalErrors;
        public int totalWarnings;

        public OutputRunEDITSData()
        {
            errorList = new List<ErrorObject>();
            editSummaries = new List<EditSummaryInfo>();
            recordsProcessed = recordsWithErrors = totalMessages = totalErrors = totalWarnings = 0;
        }
    }
}
