/*
 * Carries an activation attempt's outcome flag and the message to show.
 */
namespace HtmlEbookCompilerPelvitor.Services
{
    public sealed class ActivationResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
