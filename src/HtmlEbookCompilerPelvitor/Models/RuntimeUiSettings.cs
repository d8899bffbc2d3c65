/*
 * Serializable settings for the runtime window: which bars and panes start visible, its starting
 * size and placement, and a nested theme.
 */
using System.Runtime.Serialization;

namespace HtmlEbookCompilerPelvitor.Models
{
    [DataContract]
    public sealed class RuntimeUiSettings
    {
        [DataMember(Order = 1)]
        public bool ShowToolbar { get; set; } = true;

        [DataMember(Order = 2)]
        public bool ShowStatusBar { get; set; } = true;

        [DataMember(Order = 3)]
        public bool ShowNavigationPane { get; set; } = true;

        [DataMember(Order = 4)]
        public bool ShowSearchPane { get; set; } = true;

        [DataMember(Order = 5)]
        public int InitialWindowWidth { get; set; } = 1200;

        [DataMember(Order = 6)]
        public int InitialWindowHeight { get; set; } = 760;

        /// <summary>
        /// Kept as a plain string, so any value passes through unchecked here.
        /// </summary>
        [DataMember(Order = 7)]
        public string InitialWindowPosition { get; set; } = "CenterScreen";

        /// <summary>
        /// Starts as a fresh instance, so Theme is non-null unless a caller sets it to null.
        /// </summary>
        [DataMember(Order = 8)]
        public ThemeSettings Theme { get; set; } = new ThemeSettings();
    }
}
