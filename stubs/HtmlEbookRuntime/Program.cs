// Stand-in for the e-book runtime, HtmlEbookRuntime.exe: the real reader, with its window, contents,
// search and passwords, is a separate program that is not in this source. CompileService copies
// this template and appends the zipped payload, its SHA-256, its length and the marker. Started as
// a compiled e-book, this stand-in checks that trailer, unzips the payload into a folder beside the
// book, and prints the book's title and the full path of its start page.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Web.Script.Serialization;
using HtmlEbookCompilerPelvitor.Constants;

namespace HtmlEbookRuntime
{
    internal static class Program
    {
        private const int HashLength = 32;

        private static int Main()
        {
            var bookPath = Assembly.GetEntryAssembly().Location;
            byte[] payload;
            var error = ReadPayload(bookPath, out payload);
            if (error != null)
            {
                Console.Error.WriteLine(error);
                return 1;
            }

            var folder = Path.Combine(Path.GetDirectoryName(bookPath), Path.GetFileNameWithoutExtension(bookPath) + "_files");
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
            using (var archive = new ZipArchive(new MemoryStream(payload), ZipArchiveMode.Read))
            {
                archive.ExtractToDirectory(folder);
            }

            var manifest = new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.Deserialize<Dictionary<string, object>>(File.ReadAllText(Path.Combine(folder, "manifest.json"), Encoding.UTF8));
            Console.WriteLine(manifest["Title"]);
            Console.WriteLine(Path.Combine(folder, "content", Convert.ToString(manifest["MainPage"]).Replace('/', Path.DirectorySeparatorChar)));
            return 0;
        }

        /// <summary>
        /// Works backwards from the end of the file: marker, payload length, then the payload's
        /// hash. Returns the reason when any part is missing or does not match.
        /// </summary>
        private static string ReadPayload(string path, out byte[] payload)
        {
            payload = null;
            var marker = Encoding.ASCII.GetBytes(AppConstants.Runtime.PayloadMarkerText);
            var trailerLength = marker.Length + sizeof(long) + HashLength;
            using (var stream = File.OpenRead(path))
            using (var reader = new BinaryReader(stream))
            {
                if (stream.Length < trailerLength)
                {
                    return "No e-book content is attached to " + path + ".";
                }
                stream.Position = stream.Length - marker.Length;
                if (!reader.ReadBytes(marker.Length).SequenceEqual(marker))
                {
                    return "No e-book content is attached to " + path + ".";
                }

                stream.Position = stream.Length - marker.Length - sizeof(long);
                var length = reader.ReadInt64();
                if (length <= 0 || length > stream.Length - trailerLength)
                {
                    return "The e-book content is damaged: its length does not fit the file.";
                }

                stream.Position = stream.Length - trailerLength - length;
                var data = reader.ReadBytes((int)length);
                var hash = reader.ReadBytes(HashLength);
                using (var sha = SHA256.Create())
                {
                    if (!sha.ComputeHash(data).SequenceEqual(hash))
                    {
                        return "The e-book content is damaged: its hash does not match.";
                    }
                }
                payload = data;
                return null;
            }
        }
    }
}
