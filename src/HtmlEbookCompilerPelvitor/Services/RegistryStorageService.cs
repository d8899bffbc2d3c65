/*
 * Reads and writes string settings under a fixed key in the current user's registry hive. Both
 * methods open the key with CreateSubKey, so even a read creates it when absent. A missing value
 * yields defaultValue, and a null value is stored as an empty string.
 */
using Microsoft.Win32;

namespace HtmlEbookCompilerPelvitor.Services
{
    public sealed class RegistryStorageService
    {
        private const string KeyPath = @"Software\PelviTor\HtmlEbookCompilerPelvitor";

        public string GetString(string name, string defaultValue)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                return key == null ? defaultValue : (string)key.GetValue(name, defaultValue);
            }
        }

        public void SetString(string name, string value)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                if (key != null)
                {
                    key.SetValue(name, value ?? string.Empty, RegistryValueKind.String);
                }
            }
        }
    }
}
