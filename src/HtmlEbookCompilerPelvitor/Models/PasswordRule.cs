/*
 * Data-contract record for one password: id, label, password text and notes, serialized in the
 * fixed member order one to four.
 */
using System.Runtime.Serialization;

namespace HtmlEbookCompilerPelvitor.Models
{
    [DataContract]
    public sealed class PasswordRule
    {
        [DataMember(Order = 1)]
        public string Id { get; set; }

        [DataMember(Order = 2)]
        public string Label { get; set; }

        [DataMember(Order = 3)]
        public string Password { get; set; }

        [DataMember(Order = 4)]
        public string Notes { get; set; }
    }
}
