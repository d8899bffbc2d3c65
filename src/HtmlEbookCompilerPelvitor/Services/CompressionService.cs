/*
 * Packs every file under a folder, subfolders included, into an in-memory zip archive whose
 * entries are named by their path relative to that folder, and returns the archive bytes.
 */
using System.IO;
using System.IO.Compression;
using HtmlEbookCompilerPelvitor.Constants;

namespace HtmlEbookCompilerPelvitor.Services
{
    public sealed class CompressionService
    {
        public byte[] CompressFolder(string folderPath)
        {
            using (var stream = new MemoryStream())
            {
                // The archive leaves the stream open and is disposed before ToArray, since the
                // zip's central directory is only written on dispose.
                using (var archive = new ZipArchive(stream, ZipArchiveMode.Create, true))
                {
                    foreach (var file in Directory.GetFiles(folderPath, AppConstants.Parsing.AllFilesPattern, SearchOption.AllDirectories))
                    {
                        var relative = SourceScanService.GetRelativePath(folderPath, file);
                        archive.CreateEntryFromFile(file, relative, CompressionLevel.Optimal);
                    }
                }
                return stream.ToArray();
            }
        }
    }
}
