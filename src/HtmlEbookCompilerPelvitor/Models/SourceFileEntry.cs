/*
 * Describes one source file by a relative and an absolute path, a flag for HTML content and a
 * length stored as a long.
 */
using System.Runtime.Serialization;

namespace HtmlEbookCompilerPelvitor.Models
{
    [DataContract]
    public sealed class SourceFileEntry
    {
        [DataMember(Order = 1)]
        public string RelativePath { get; set; }

        [DataMember(Order = 2)]
        public string AbsolutePath { get; set; }

        [DataMember(Order = 3)]
        public bool IsHtml { get; set; }

        [DataMember(Order = 4)]
        public long Length { get; set; }
    }
}
