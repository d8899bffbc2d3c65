namespace HtmlEbookCompilerPelvitor.Licensing
{
    /// <summary>
    /// Names of the values that LicensingService keeps under the program's registry key.
    /// </summary>
    public static class RegistryValueNames
    {
        public const string LicenseKey = "LicenseKey";
        public const string LastLicenseStatus = "LastLicenseStatus";
        public const string CustomerName = "CustomerName";
        public const string CompanyName = "CompanyName";
        public const string Email = "Email";
        public const string PurchaseDate = "PurchaseDate";
    }
}
