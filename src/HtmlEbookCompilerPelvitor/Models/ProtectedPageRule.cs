/*
 * Data-contract record marking one page, by relative path and section id, as protected;
 * PasswordIds holds string ids and starts as an empty list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace HtmlEbookCompilerPelvitor.Models
{
    [DataContract]
    public sealed class ProtectedPageRule
    {
        [DataMember(Order = 1)]
        public string RelativePath { get; set; }

        [DataMember(Order = 2)]
        public string SectionId { get; set; }

        [DataMember(Order = 3)]
        public string DisplayName { get; set; }

        [DataMember(Order = 4)]
        public List<string> PasswordIds { get; set; } = new List<string>();
    }
}
