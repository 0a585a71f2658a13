// Stand-in for IAStorUtil.SystemReportProvider (outside helper assembly): the running program's version.
using System.Reflection;

namespace IAStorUtil
{
    public static class SystemReportProvider
    {
        /// <summary>
        /// Version of the program that runs (the entry assembly), or of this assembly when there is none.
        /// </summary>
        public static string AssemblyVersion
        {
            get
            {
                Assembly assembly = Assembly.GetEntryAssembly() ?? typeof(SystemReportProvider).Assembly;
                return assembly.GetName().Version?.ToString() ?? string.Empty;
            }
        }
    }
}
