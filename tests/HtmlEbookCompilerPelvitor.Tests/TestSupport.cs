/*
 * Shared helpers for the tests. RegistrySnapshot saves and restores chosen registry values,
 * TempFolder gives each test its own disposable directory, and FormAccess reaches private fields,
 * private methods and nested buttons of forms by name. The registry and folder helpers are used in
 * using blocks, so their Dispose runs even when an assertion fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

// Forms and the registry are shared by the tests, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HtmlEbookCompilerPelvitor.Tests
{
    /// <summary>
    /// Keeps the program's registry values as they were before a test and puts them back after it.
    /// </summary>
    internal sealed class RegistrySnapshot : IDisposable
    {
        private const string KeyPath = @"Software\PelviTor\HtmlEbookCompilerPelvitor";
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public RegistrySnapshot(params string[] names)
        {
            // CreateSubKey opens the key or creates it if absent, and GetValue gives null for a
            // value that does not exist, so an absent value is recorded as null.
            using (var key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                foreach (var name in names)
                {
                    _values[name] = key.GetValue(name);
                }
            }
        }

        public void Dispose()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                foreach (var pair in _values)
                {
                    // A value that was absent before the test is deleted again; false keeps
                    // DeleteValue from throwing if the test never created it.
                    if (pair.Value == null)
                    {
                        key.DeleteValue(pair.Key, false);
                    }
                    else
                    {
                        key.SetValue(pair.Key, pair.Value);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A folder of its own for each test, removed afterwards.
    /// </summary>
    internal sealed class TempFolder : IDisposable
    {
        public TempFolder()
        {
            // A GUID in N form (32 hex digits) keeps the folders apart. System.IO.Path is written
            // out in full because the Path property hides it inside this class.
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "pelvitor-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
        }

        public string Path { get; }

        public string Write(string relativePath, string text)
        {
            var path = System.IO.Path.Combine(Path, relativePath);
            // Parent folders are created first, so a nested path such as src/chapters/two.html can
            // be written in one call; the full path is returned.
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        public void Dispose()
        {
            // The recursive delete removes everything the test wrote under the folder.
            Directory.Delete(Path, true);
        }
    }

    internal static class FormAccess
    {
        public static T Field<T>(object owner, string name)
        {
            // Reads a private instance field by name; a wrong name makes GetField return null, so
            // the call throws.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static void Call(object owner, string name)
        {
            owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, null);
        }

        /// <summary>
        /// Searches every nested control, not just the direct children. Single throws unless
        /// exactly one button has this text.
        /// </summary>
        public static Button Button(Control root, string text)
        {
            return All(root).OfType<Button>().Single(b => b.Text == text);
        }

        private static IEnumerable<Control> All(Control root)
        {
            // Depth-first, yielding each control before its own children.
            foreach (Control child in root.Controls)
            {
                yield return child;
                foreach (var nested in All(child))
                {
                    yield return nested;
                }
            }
        }
    }
}
