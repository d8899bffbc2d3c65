/*
 * Returns the version number stamped on the executing assembly, formatted as text.
 */
using System.Reflection;

namespace HtmlEbookCompilerPelvitor.Services
{
    public static class AppVersionService
    {
        public static string GetCurrentVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
