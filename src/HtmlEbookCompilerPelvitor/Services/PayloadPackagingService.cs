/*
 * Packs a project's source files, optional splash image and a JSON manifest into one compressed
 * byte array. BuildPayload stages everything in a fresh temporary folder, with sources under
 * content and the splash under splash. It writes manifest.json at the folder root, hands the
 * folder to CompressionService and deletes it afterward. CreateRuntimeManifest builds the
 * manifest, using SearchIndexService for page text and PasswordService for hashes, and fills null
 * settings and lists on the passed project itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Web.Script.Serialization;
using HtmlEbookCompilerPelvitor.Models;

namespace HtmlEbookCompilerPelvitor.Services
{
    public sealed class PayloadPackagingService
    {
        public const string ManifestFileName = "manifest.json";
        private readonly SearchIndexService _searchIndexService;
        private readonly PasswordService _passwordService;
        private readonly CompressionService _compressionService;

        public PayloadPackagingService(SearchIndexService searchIndexService, PasswordService passwordService, CompressionService compressionService)
        {
            _searchIndexService = searchIndexService;
            _passwordService = passwordService;
            _compressionService = compressionService;
        }

        public byte[] BuildPayload(ProjectModel project, List<SourceFileEntry> files, bool trialBuild)
        {
            // The GUID in "N" form (32 hex digits, no hyphens) gives each build its own staging
            // folder, so builds running at once do not share files.
            var tempRoot = Path.Combine(Path.GetTempPath(), "PelviTorCompiler", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(tempRoot);

            var contentRoot = Path.Combine(tempRoot, "content");
            Directory.CreateDirectory(contentRoot);

            try
            {
                foreach (var file in files)
                {
                    // Relative paths use forward slashes and are turned into the platform
                    // separator here, so "css/site.css" lands at content\css\site.css on Windows.
                    // Copies overwrite, so two entries with the same relative path leave the later
                    // file in place.
                    var target = Path.Combine(contentRoot, file.RelativePath.Replace('/', Path.DirectorySeparatorChar));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file.AbsolutePath, target, true);
                }

                // A splash path that is blank or names no existing file is skipped without error.
                // CreateRuntimeManifest repeats this test, so the manifest's splash entry matches
                // what is copied here. Only the file name is kept: C:\art\cover.png is staged as
                // splash\cover.png and listed as splash/cover.png.
                if (!string.IsNullOrWhiteSpace(project.SplashScreenPath) && File.Exists(project.SplashScreenPath))
                {
                    var splashTarget = Path.Combine(tempRoot, "splash", Path.GetFileName(project.SplashScreenPath));
                    Directory.CreateDirectory(Path.GetDirectoryName(splashTarget));
                    File.Copy(project.SplashScreenPath, splashTarget, true);
                }

                var runtimeManifest = CreateRuntimeManifest(project, files, trialBuild);
                WriteJson(Path.Combine(tempRoot, ManifestFileName), runtimeManifest);

                // Compression runs inside the try, so the finally removes the staging folder only
                // after the bytes exist. If a copy or write throws, the exception still reaches
                // the caller and the folder is still deleted.
                return _compressionService.CompressFolder(tempRoot);
            }
            finally
            {
                if (Directory.Exists(tempRoot))
                {
                    Directory.Delete(tempRoot, true);
                }
            }
        }

        /// <summary>
        /// Null RuntimeUi, Theme, Rebranding and lists are replaced on the caller's project object,
        /// not on a copy, so those members stay non-null after a build. The manifest then shares
        /// the RuntimeUi and Rebranding objects with the project.
        /// </summary>
        private RuntimePackageManifest CreateRuntimeManifest(ProjectModel project, List<SourceFileEntry> files, bool trialBuild)
        {
            project.RuntimeUi = project.RuntimeUi ?? new RuntimeUiSettings();
            project.RuntimeUi.Theme = project.RuntimeUi.Theme ?? new ThemeSettings();
            project.Rebranding = project.Rebranding ?? new RebrandingSettings();
            project.PasswordRules = project.PasswordRules ?? new List<PasswordRule>();
            project.ProtectedPages = project.ProtectedPages ?? new List<ProtectedPageRule>();
            project.TableOfContents = project.TableOfContents ?? new List<TableOfContentsItem>();

            // With search off, the manifest still gets an empty list rather than null, and no
            // source file is read.
            var searchEntries = project.SearchEnabled
                ? _searchIndexService.BuildIndex(project.SourceFolder, files)
                : new List<TextSearchEntry>();

            // Rules with a blank Id are dropped. Each kept rule carries only the hash into the
            // manifest; the plain Password is not written.
            var passwords = project.PasswordRules
                .Where(p => !string.IsNullOrWhiteSpace(p.Id))
                .Select(p => new RuntimePasswordEntry
                {
                    Id = p.Id,
                    Label = p.Label,
                    PasswordHash = _passwordService.HashPassword(p.Password)
                })
                .ToList();

            // Pages with a blank path are dropped, and backslashes become forward slashes, so
            // ch1\intro.html is written as ch1/intro.html. A blank DisplayName falls back to the
            // path as entered, before that conversion. A null SectionId or PasswordIds becomes an
            // empty value.
            var protectedEntries = project.ProtectedPages
                .Where(p => !string.IsNullOrWhiteSpace(p.RelativePath))
                .Select(p => new RuntimeProtectedEntry
                {
                    RelativePath = p.RelativePath.Replace('\\', '/'),
                    SectionId = p.SectionId ?? string.Empty,
                    DisplayName = string.IsNullOrWhiteSpace(p.DisplayName) ? p.RelativePath : p.DisplayName,
                    PasswordIds = p.PasswordIds ?? new List<string>()
                })
                .ToList();

            var splashScreenRelativePath = string.IsNullOrWhiteSpace(project.SplashScreenPath) || !File.Exists(project.SplashScreenPath)
                ? string.Empty
                : "splash/" + Path.GetFileName(project.SplashScreenPath);

            // Title falls back to ProjectName when blank, and a null MainPage becomes an empty
            // string. The trial banner text and link are written on every build, whatever
            // trialBuild is. OrderBy is a stable sort, so contents items with equal Order keep
            // their list order, and the project's own list stays unsorted.
            return new RuntimePackageManifest
            {
                SchemaVersion = "3.1",
                Title = string.IsNullOrWhiteSpace(project.Title) ? project.ProjectName : project.Title,
                MainPage = (project.MainPage ?? string.Empty).Replace('\\', '/'),
                StartupMessage = project.StartupMessage ?? string.Empty,
                SplashScreenRelativePath = splashScreenRelativePath.Replace('\\', '/'),
                SearchEnabled = project.SearchEnabled,
                TrialBuild = trialBuild,
                TrialBannerText = "Trial Version Download From www.pelvitor21.blogspot.com Get Full Version",
                TrialBannerLink = "http://www.pelvitor21.blogspot.com",
                RuntimeUi = project.RuntimeUi,
                Rebranding = project.Rebranding,
                TableOfContents = project.TableOfContents.OrderBy(t => t.Order).ToList(),
                SearchEntries = searchEntries,
                Passwords = passwords,
                ProtectedEntries = protectedEntries
            };
        }

        /// <summary>
        /// Writes UTF-8 without a byte order mark. JavaScriptSerializer ignores the DataMember
        /// orders, so field order in the file follows its own rules. Its length limit is lifted,
        /// so a large search index does not fail the build.
        /// </summary>
        private static void WriteJson<T>(string filePath, T value)
        {
            var serializer = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
            var json = serializer.Serialize(value);
            File.WriteAllText(filePath, json, new UTF8Encoding(false));
        }

        /// <summary>
        /// Shape of manifest.json: WriteJson turns each public property into a JSON key with the
        /// same name.
        /// </summary>
        [DataContract]
        public sealed class RuntimePackageManifest
        {
            [DataMember(Order = 1)]
            public string SchemaVersion { get; set; }

            [DataMember(Order = 2)]
            public string Title { get; set; }

            [DataMember(Order = 3)]
            public string MainPage { get; set; }

            [DataMember(Order = 4)]
            public string StartupMessage { get; set; }

            [DataMember(Order = 5)]
            public string SplashScreenRelativePath { get; set; }

            [DataMember(Order = 6)]
            public bool SearchEnabled { get; set; }

            [DataMember(Order = 7)]
            public bool TrialBuild { get; set; }

            [DataMember(Order = 8)]
            public string TrialBannerText { get; set; }

            [DataMember(Order = 9)]
            public string TrialBannerLink { get; set; }

            [DataMember(Order = 10)]
            public RuntimeUiSettings RuntimeUi { get; set; }

            [DataMember(Order = 11)]
            public RebrandingSettings Rebranding { get; set; }

            [DataMember(Order = 12)]
            public List<TableOfContentsItem> TableOfContents { get; set; }

            [DataMember(Order = 13)]
            public List<TextSearchEntry> SearchEntries { get; set; }

            [DataMember(Order = 14)]
            public List<RuntimePasswordEntry> Passwords { get; set; }

            [DataMember(Order = 15)]
            public List<RuntimeProtectedEntry> ProtectedEntries { get; set; }
        }

        /// <summary>
        /// One entry per password rule with a non-blank Id, holding the hash in place of the
        /// password.
        /// </summary>
        [DataContract]
        public sealed class RuntimePasswordEntry
        {
            [DataMember(Order = 1)]
            public string Id { get; set; }

            [DataMember(Order = 2)]
            public string Label { get; set; }

            [DataMember(Order = 3)]
            public string PasswordHash { get; set; }
        }

        /// <summary>
        /// One entry per protected page with a non-blank path. After CreateRuntimeManifest,
        /// SectionId and PasswordIds are never null.
        /// </summary>
        [DataContract]
        public sealed class RuntimeProtectedEntry
        {
            [DataMember(Order = 1)]
            public string RelativePath { get; set; }

            [DataMember(Order = 2)]
            public string SectionId { get; set; }

            [DataMember(Order = 3)]
            public string DisplayName { get; set; }

            [DataMember(Order = 4)]
            public List<string> PasswordIds { get; set; }
        }
    }
}
