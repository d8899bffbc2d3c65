/*
 * Holds a compile outcome; LogLines exposes one list created with the object, so callers append to
 * it rather than replacing it.
 */
using System.Collections.Generic;

namespace HtmlEbookCompilerPelvitor.Models
{
    public sealed class CompileResult
    {
        private readonly List<string> _logLines = new List<string>();

        public bool Success { get; set; }

        public string Message { get; set; }

        public string OutputPath { get; set; }

        public List<string> LogLines
        {
            get { return _logLines; }
        }
    }
}
