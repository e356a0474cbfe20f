using System.Reflection;

namespace RUNEDITS_NET
{
    public static class GenEDITSVersion
    {
        /// <summary>
        /// This program's own version, from its assembly.
        /// </summary>
        public static string GetVersion()
        {
            return typeof(GenEDITSVersion).Assembly.GetName().Version.ToString();
        }
    }
}
