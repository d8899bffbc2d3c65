/*
 * One contents entry with a title, a relative path and an integer Order; that property is item
 * data, unrelated to the DataMember Order arguments.
 */
using System.Runtime.Serialization;

namespace HtmlEbookCompilerPelvitor.Models
{
    [DataContract]
    public sealed class TableOfContentsItem
    {
        [DataMember(Order = 1)]
        public string Title { get; set; }

        [DataMember(Order = 2)]
        public string RelativePath { get; set; }

        [DataMember(Order = 3)]
        public int Order { get; set; }
    }
}
