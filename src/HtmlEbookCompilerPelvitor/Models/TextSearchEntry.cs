/*
 * A text-search record pairing a relative path and title with the PlainText string held for it.
 */
using System.Runtime.Serialization;

namespace HtmlEbookCompilerPelvitor.Models
{
    [DataContract]
    public sealed class TextSearchEntry
    {
        [DataMember(Order = 1)]
        public string RelativePath { get; set; }

        [DataMember(Order = 2)]
        public string Title { get; set; }

        [DataMember(Order = 3)]
        public string PlainText { get; set; }
    }
}
