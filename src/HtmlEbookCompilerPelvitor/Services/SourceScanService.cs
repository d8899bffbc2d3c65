/*
 * Lists every file under a project's source folder and derives a default table of contents from
 * its HTML files. Scan recurses, sorts by full path ignoring case, and its ordered list feeds
 * BuildDefaultTableOfContents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HtmlEbookCompilerPelvitor.Models;

namespace HtmlEbookCompilerPelvitor.Services
{
    public sealed class SourceScanService
    {
        private static readonly string[] HtmlExtensions = { ".html", ".htm" };

        public List<SourceFileEntry> Scan(ProjectModel project)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            // A blank or missing source folder yields an empty list rather than throwing.
            if (string.IsNullOrWhiteSpace(project.SourceFolder) || !Directory.Exists(project.SourceFolder))
            {
                return new List<SourceFileEntry>();
            }

            return Directory.GetFiles(project.SourceFolder, "*.*", SearchOption.AllDirectories)
                .Select(path => new FileInfo(path))
                .OrderBy(info => info.FullName, StringComparer.OrdinalIgnoreCase)
                .Select(info => new SourceFileEntry
                {
                    AbsolutePath = info.FullName,
                    RelativePath = GetRelativePath(project.SourceFolder, info.FullName),
                    IsHtml = HtmlExtensions.Contains(info.Extension, StringComparer.OrdinalIgnoreCase),
                    Length = info.Length
                })
                .ToList();
        }

        public List<TableOfContentsItem> BuildDefaultTableOfContents(ProjectModel project, IEnumerable<SourceFileEntry> files)
        {
            // Numbering counts only HTML files and keeps the incoming order: for a.css,
            // intro.html, ch1.htm it gives intro order 1 and ch1 order 2, each titled by its file
            // name without extension.
            return files
                .Where(file => file.IsHtml)
                .Select((file, index) => new TableOfContentsItem
                {
                    Order = index + 1,
                    RelativePath = file.RelativePath,
                    Title = Path.GetFileNameWithoutExtension(file.RelativePath)
                })
                .ToList();
        }

        public static string GetRelativePath(string rootFolder, string fullPath)
        {
            // The trailing separator makes Uri treat the root as a folder; without it
            // MakeRelativeUri would keep the root's last segment, giving src/x.html instead of
            // x.html.
            string normalizedRoot = EnsureTrailingSeparator(Path.GetFullPath(rootFolder));
            string normalizedPath = Path.GetFullPath(fullPath);
            Uri rootUri = new Uri(normalizedRoot);
            Uri pathUri = new Uri(normalizedPath);
            // Unescaping turns %20 back into spaces, and the two Replace calls leave forward
            // slashes on any platform, so C:\src\a b\x.html under C:\src becomes a b/x.html.
            return Uri.UnescapeDataString(rootUri.MakeRelativeUri(pathUri).ToString())
                .Replace('/', Path.DirectorySeparatorChar)
                .Replace('\\', '/');
        }

        private static string EnsureTrailingSeparator(string value)
        {
            if (value.EndsWith(Path.DirectorySeparatorChar.ToString()) || value.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                return value;
            }

            return value + Path.DirectorySeparatorChar;
        }
    }
}
