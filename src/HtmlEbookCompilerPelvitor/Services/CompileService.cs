/*
 * Turns a project into a standalone ebook executable by validating it, scanning its source files
 * and copying a prebuilt runtime executable to the output path. It then stamps the icon on the
 * copy and appends the packaged content followed by a trailer, which is read back as a check.
 * Compile drives every step in order and folds any exception into a failed CompileResult carrying
 * the exception message, so callers check Success rather than catching. The trailer written by
 * AppendPayload is the payload's 32-byte SHA-256 hash, the payload length as an 8-byte integer and
 * a fixed ASCII marker. VerifyPayload reads that trailer back from the end of the file.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using HtmlEbookCompilerPelvitor.Constants;
using HtmlEbookCompilerPelvitor.Models;

namespace HtmlEbookCompilerPelvitor.Services
{
    public sealed class CompileService
    {
        private readonly SourceScanService _sourceScanService;
        private readonly PayloadPackagingService _payloadPackagingService;
        private readonly IconService _iconService;
        private readonly PasswordService _passwordService;

        public CompileService(SourceScanService sourceScanService, PayloadPackagingService payloadPackagingService, IconService iconService, PasswordService passwordService)
        {
            _sourceScanService = sourceScanService;
            _payloadPackagingService = payloadPackagingService;
            _iconService = iconService;
            _passwordService = passwordService;
        }

        /// <summary>
        /// The checks for validation, an empty source scan, a missing runtime and payload building
        /// all run before anything is written to the output path, so a failure there leaves that
        /// path untouched.
        /// </summary>
        public CompileResult Compile(ProjectModel project, bool trialBuild)
        {
            var result = new CompileResult();
            try
            {
                ValidateProject(project);
                var files = _sourceScanService.Scan(project);
                if (!files.Any())
                {
                    throw new InvalidOperationException(UiStrings.SourceNoFilesFound());
                }
                // A project without a table of contents gets a default one built from the scanned
                // files; this changes the caller's project object, so the table is still there
                // after Compile returns.
                if (project.TableOfContents == null || project.TableOfContents.Count == 0)
                {
                    project.TableOfContents = _sourceScanService.BuildDefaultTableOfContents(project, files);
                }

                // ResolveRuntimePath returns null when none of its candidates exists; the check
                // below turns that into a not-found error before anything is copied.
                var runtimePath = ResolveRuntimePath();
                if (string.IsNullOrWhiteSpace(runtimePath) || !File.Exists(runtimePath))
                {
                    throw new FileNotFoundException(UiStrings.RuntimeTemplateNotFound());
                }

                var payload = _payloadPackagingService.BuildPayload(project, files, trialBuild);
                // Path.GetDirectoryName gives an empty string for a bare file name such as
                // "book.exe"; the file then lands in the current directory and no folder is
                // created.
                var outputDirectory = Path.GetDirectoryName(project.OutputExePath);
                if (!string.IsNullOrEmpty(outputDirectory))
                {
                    Directory.CreateDirectory(outputDirectory);
                }
                // Overwrites any existing output file with a fresh copy of the runtime, so data
                // appended by an earlier build is not carried over.
                File.Copy(runtimePath, project.OutputExePath, true);
                // The icon is applied before the payload is appended, so the trailer stays the
                // last bytes of the file, which is where VerifyPayload looks for it.
                _iconService.ApplyIcon(project.OutputExePath, project.IconPath);
                AppendPayload(project.OutputExePath, payload);
                // Reads the just-written trailer back; a mismatch throws and the build is reported
                // as failed, while the written file stays on disk.
                VerifyPayload(project.OutputExePath, payload.Length);

                // The password list is written only when the option is on and an export path is
                // given; a blank path skips the export without an error.
                if (project.GeneratePasswordList && !string.IsNullOrWhiteSpace(project.PasswordListExportPath))
                {
                    File.WriteAllText(project.PasswordListExportPath, _passwordService.ExportPasswordList(project.PasswordRules));
                }

                result.Success = true;
                result.OutputPath = project.OutputExePath;
                result.Message = trialBuild ? UiStrings.TrialBuildCreated() : UiStrings.BuildCreated();
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = ex.Message;
            }
            return result;
        }

        private static void ValidateProject(ProjectModel project)
        {
            if (project == null)
            {
                throw new InvalidOperationException(UiStrings.ProjectIsNull());
            }
            if (string.IsNullOrWhiteSpace(project.ProjectName))
            {
                throw new InvalidOperationException(UiStrings.ProjectNameMissing());
            }
            if (string.IsNullOrWhiteSpace(project.SourceFolder) || !Directory.Exists(project.SourceFolder))
            {
                throw new InvalidOperationException(UiStrings.SourceFolderMissing());
            }
            if (string.IsNullOrWhiteSpace(project.MainPage))
            {
                throw new InvalidOperationException(UiStrings.MainPageMissing());
            }
            if (string.IsNullOrWhiteSpace(project.OutputExePath))
            {
                throw new InvalidOperationException(UiStrings.OutputPathMissing());
            }
        }

        /// <summary>
        /// Tries three locations in order, all relative to the application's base directory: beside
        /// the compiler, then a sibling runtime project's bin\Debug one level up, then its bin
        /// folder two levels up. Returns the first that exists, or null if none does.
        /// </summary>
        private static string ResolveRuntimePath()
        {
            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            return new[]
            {
                Path.Combine(baseDirectory, "HtmlEbookRuntime.exe"),
                Path.GetFullPath(Path.Combine(baseDirectory, "..", "HtmlEbookRuntime", "bin", "Debug", "HtmlEbookRuntime.exe")),
                Path.GetFullPath(Path.Combine(baseDirectory, "..", "..", "HtmlEbookRuntime", "bin", "HtmlEbookRuntime.exe"))
            }.FirstOrDefault(File.Exists);
        }

        /// <summary>
        /// Append mode leaves the runtime's own bytes as they are. BinaryWriter stores the length
        /// as a little-endian 8-byte value; for a 1,000-byte payload the file grows by 1,000 + 32 +
        /// 8 bytes plus the marker length.
        /// </summary>
        private static void AppendPayload(string exePath, byte[] payload)
        {
            using (var stream = new FileStream(exePath, FileMode.Append, FileAccess.Write, FileShare.None))
            using (var writer = new BinaryWriter(stream))
            {
                byte[] hash;
                using (var sha = SHA256.Create())
                {
                    hash = sha.ComputeHash(payload);
                }
                writer.Write(payload);
                writer.Write(hash);
                writer.Write((long)payload.Length);
                writer.Write(Marker);
            }
        }

        /// <summary>
        /// VerifyPayload compares the file's last bytes against this same array, built from the
        /// ASCII encoding of a shared constant.
        /// </summary>
        private static readonly byte[] Marker = Encoding.ASCII.GetBytes(AppConstants.Runtime.PayloadMarkerText);

        /// <summary>
        /// Checks only the marker and the stored length, reading backwards from the end: the marker
        /// fills the last Marker.Length bytes and the length fills the 8 bytes before it.
        /// </summary>
        private static void VerifyPayload(string exePath, int expectedLength)
        {
            using (var stream = new FileStream(exePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var reader = new BinaryReader(stream))
            {
                // Smallest possible trailer for an empty payload: the marker, the 8-byte length
                // and the 32-byte hash.
                var minimumLength = Marker.Length + sizeof(long) + 32;
                if (stream.Length < minimumLength)
                {
                    throw new InvalidOperationException(UiStrings.AppendedPayloadTooSmall());
                }

                stream.Position = stream.Length - Marker.Length;
                var marker = reader.ReadBytes(Marker.Length);
                if (!Marker.SequenceEqual(marker))
                {
                    throw new InvalidOperationException(UiStrings.AppendedPayloadMarkerMissing());
                }

                // Steps back over the marker to the 8-byte length written just before it.
                stream.Position = stream.Length - Marker.Length - sizeof(long);
                var length = reader.ReadInt64();
                if (length != expectedLength)
                {
                    throw new InvalidOperationException(UiStrings.AppendedPayloadLengthMismatch());
                }
            }
        }
    }
}
