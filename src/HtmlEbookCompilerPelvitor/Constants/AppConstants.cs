namespace HtmlEbookCompilerPelvitor.Constants
{
    /// <summary>
    /// Fixed values shared by the compiler and the e-book runtime.
    /// </summary>
    public static class AppConstants
    {
        public static class Runtime
        {
            /// <summary>
            /// The last bytes of a compiled e-book, in ASCII. It must stay 12 characters long,
            /// since CompileService counts a trailer of 12 + 8 + 32 bytes.
            /// </summary>
            public const string PayloadMarkerText = "HECPAYLOAD01";
        }

        public static class Parsing
        {
            /// <summary>
            /// Matches every file, with or without an extension.
            /// </summary>
            public const string AllFilesPattern = "*";
        }

        public static class Verification
        {
            /// <summary>
            /// The LicenseType that a full licence key carries.
            /// </summary>
            public const string FullLicenseType = "FULL";
        }
    }
}
