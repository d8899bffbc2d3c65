/*
 * Theme colors for the accent, navigation, toolbar and status areas, each held as an HTML-style
 * hex string with a preset default.
 */
using System.Runtime.Serialization;

namespace HtmlEbookCompilerPelvitor.Models
{
    [DataContract]
    public sealed class ThemeSettings
    {
        /// <summary>
        /// Stored as text, so nothing here checks the format.
        /// </summary>
        [DataMember(Order = 1)]
        public string AccentColorHtml { get; set; } = "#0066CC";

        [DataMember(Order = 2)]
        public string NavigationBackColorHtml { get; set; } = "#F4F4F5";

        [DataMember(Order = 3)]
        public string ToolbarBackColorHtml { get; set; } = "#F8F8F9";

        [DataMember(Order = 4)]
        public string StatusBackColorHtml { get; set; } = "#FFFFFF";
    }
}
