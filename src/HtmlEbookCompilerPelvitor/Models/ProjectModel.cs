/*
 * Serializable description of one ebook project: source folder and main page, output executable,
 * icon and splash options, search and compression switches, password protection data, table of
 * contents, and nested UI and rebranding settings. Each member carries an explicit DataMember
 * order, so serialized element order follows those numbers rather than declaration order.
 * Collections and nested settings start non-null on a new instance, so code can add to them
 * without null checks.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace HtmlEbookCompilerPelvitor.Models
{
    [DataContract]
    public sealed class ProjectModel
    {
        /// <summary>
        /// Defaults to "1.0" on a new instance and is written out with the rest of the project.
        /// </summary>
        [DataMember(Order = 1)]
        public string SchemaVersion { get; set; } = "1.0";

        [DataMember(Order = 2)]
        public string ProjectName { get; set; }

        [DataMember(Order = 3)]
        public string Title { get; set; }

        [DataMember(Order = 4)]
        public string SourceFolder { get; set; }

        [DataMember(Order = 5)]
        public string MainPage { get; set; }

        [DataMember(Order = 6)]
        public string OutputExePath { get; set; }

        [DataMember(Order = 7)]
        public string IconPath { get; set; }

        [DataMember(Order = 8)]
        public string SplashScreenPath { get; set; }

        [DataMember(Order = 9)]
        public string StartupMessage { get; set; }

        /// <summary>
        /// Search, compression and trial watermark default to true on a new instance; the other
        /// boolean switches start false.
        /// </summary>
        [DataMember(Order = 10)]
        public bool SearchEnabled { get; set; } = true;

        [DataMember(Order = 11)]
        public bool CompressionEnabled { get; set; } = true;

        [DataMember(Order = 12)]
        public bool GeneratePasswordList { get; set; }

        [DataMember(Order = 13)]
        public bool EnablePasswordProtection { get; set; }

        [DataMember(Order = 14)]
        public string PasswordListExportPath { get; set; }

        [DataMember(Order = 15)]
        public RuntimeUiSettings RuntimeUi { get; set; } = new RuntimeUiSettings();

        [DataMember(Order = 16)]
        public RebrandingSettings Rebranding { get; set; } = new RebrandingSettings();

        [DataMember(Order = 17)]
        public List<PasswordRule> PasswordRules { get; set; } = new List<PasswordRule>();

        [DataMember(Order = 18)]
        public List<ProtectedPageRule> ProtectedPages { get; set; } = new List<ProtectedPageRule>();

        [DataMember(Order = 19)]
        public List<TableOfContentsItem> TableOfContents { get; set; } = new List<TableOfContentsItem>();

        [DataMember(Order = 20)]
        public bool IncludeSplashScreen { get; set; }

        [DataMember(Order = 21)]
        public bool TrialWatermarkEnabled { get; set; } = true;

        [DataMember(Order = 22)]
        public string LastProjectFilePath { get; set; }
    }
}
