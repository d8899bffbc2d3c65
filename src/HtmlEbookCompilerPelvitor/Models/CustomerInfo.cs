/*
 * Plain holder of customer name, company, email and purchase date, all kept as strings.
 */
namespace HtmlEbookCompilerPelvitor.Models
{
    public sealed class CustomerInfo
    {
        public string CustomerName { get; set; }

        public string CompanyName { get; set; }

        public string Email { get; set; }

        public string PurchaseDate { get; set; }
    }
}
