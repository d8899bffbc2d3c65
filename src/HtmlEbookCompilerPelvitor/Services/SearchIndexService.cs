using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using HtmlEbookCompilerPelvitor.Models;

namespace HtmlEbookCompilerPelvitor.Services
{
    /// <summary>
    /// Builds a plain-text index from HTML files only; other files and paths that no longer exist
    /// are skipped.
    /// </summary>
    public sealed class SearchIndexService
    {
        /// <summary>
        /// Script and style blocks are removed whole first, so their code does not land in the
        /// index once tags are stripped; the backreference pairs each open tag with its own close
        /// tag. Singleline lets a block span several lines.
        /// </summary>
        private static readonly Regex ScriptOrStyleRegex = new Regex(@"<(script|style)[^>]*?>.*?</\1>", RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.Compiled);
        private static readonly Regex TagRegex = new Regex(@"<[^>]+>", RegexOptions.Compiled);
        private static readonly Regex WhitespaceRegex = new Regex(@"\s+", RegexOptions.Compiled);

        public List<TextSearchEntry> BuildIndex(string sourceFolder, IEnumerable<SourceFileEntry> files)
        {
            var entries = new List<TextSearchEntry>();

            foreach (var file in files)
            {
                if (!file.IsHtml || !File.Exists(file.AbsolutePath))
                {
                    continue;
                }

                // Read with the default encoding detection, which falls back to UTF-8 when there
                // is no byte order mark.
                var html = File.ReadAllText(file.AbsolutePath);
                var plainText = ExtractText(html);
                entries.Add(new TextSearchEntry
                {
                    RelativePath = file.RelativePath,
                    Title = Path.GetFileNameWithoutExtension(file.RelativePath),
                    PlainText = plainText
                });
            }

            return entries;
        }

        public static string ExtractText(string html)
        {
            if (string.IsNullOrWhiteSpace(html))
            {
                return string.Empty;
            }

            // Tags are replaced by a space rather than removed so words on either side do not
            // join; decoding happens after stripping so decoded "&lt;" is not taken for a tag.
            var withoutScripts = ScriptOrStyleRegex.Replace(html, " ");
            var withoutTags = TagRegex.Replace(withoutScripts, " ");
            var decoded = WebUtility.HtmlDecode(withoutTags);
            // Collapses all whitespace runs to single spaces, e.g. "a\n\n  b" becomes "a b".
            return WhitespaceRegex.Replace(decoded, " ").Trim();
        }
    }
}
