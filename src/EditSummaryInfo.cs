namespace RUNEDITS_NET
{
    /// <summary>
    /// The run's totals for one edit.
    /// </summary>
    public class EditSummaryInfo
    {
        public string name;
        public int errors;
        public int warns;
        public int skips;

        public EditSummaryInfo()
        {
            name = "";
            errors = warns = skips = 0;
        }
    }
}
