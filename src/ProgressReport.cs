/*
 * Counters for a run's progress; the constructor zeroes the four integer counts, and timeLeft
 * keeps TimeSpan's default of zero.
 */
using System;

namespace RUNEDITS_NET
{
    public class ProgressReport
    {
        public int totalRecords;
        public int processedRecords;
        public int errors;
        public int errorRecords;
        public TimeSpan timeLeft;

        //constructor
        public ProgressReport()
        {
            totalRecords = processedRecords = errorRecords = errors = 0;
        }
    }
}
