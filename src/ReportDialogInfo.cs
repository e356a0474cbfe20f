using System.ComponentModel;

namespace RUNEDITS_NET
{
    /// <summary>
    /// The report dialog's choices, handed to its background worker.
    /// </summary>
    public class ReportDialogInfo
    {
        public bool writeMainReport;
        public bool writeSummary;
        public string reportMode;
        public string reportFilename;
        public string reportTitle;
        public string reportSubtitle;
        public int linesPerPage;
        public bool omitZeroCounts;
        public BackgroundWorker backgroundWorker;
    }
}
