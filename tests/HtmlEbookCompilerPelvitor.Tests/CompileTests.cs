/*
 * Builds real books end to end. NewCompileService wires the compiler from its concrete services,
 * and NewProject writes a small HTML source tree into a TempFolder and returns a project that
 * points at it. Each test compiles that project and then inspects the result. The first test takes
 * the output exe apart byte by byte, checks its SHA-256 trailer and reads the zip payload and its
 * JSON manifest. It then runs the exe under mono through OpenBook to see that the book opens. The
 * other tests cover a very large search index and check that incomplete projects are refused
 * before any output is written.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web.Script.Serialization;
using HtmlEbookCompilerPelvitor.Constants;
using HtmlEbookCompilerPelvitor.Models;
using HtmlEbookCompilerPelvitor.Services;
using Xunit;

namespace HtmlEbookCompilerPelvitor.Tests
{
    public class CompileTests
    {
        /// <summary>
        /// The services are built fresh on each call, so no test sees state left by another one.
        /// The one PasswordService instance is handed to both the packaging service and the compile
        /// service.
        /// </summary>
        private static CompileService NewCompileService()
        {
            var passwordService = new PasswordService();
            var packaging = new PayloadPackagingService(new SearchIndexService(), passwordService, new CompressionService());
            return new CompileService(new SourceScanService(), packaging, new IconService(), passwordService);
        }

        /// <summary>
        /// Writes three source files, one of them not HTML, and returns a project whose
        /// OutputExePath lies in an out folder that does not exist yet. The script block and the
        /// &amp;amp; entity in index.html feed the search-text assertion further down.
        /// </summary>
        internal static ProjectModel NewProject(TempFolder folder)
        {
            folder.Write("src/index.html", "<html><head><script type=\"text/javascript\">\nvar hidden = 1;\n</script></head><body><h1>Welcome</h1> to &amp; more</body></html>");
            folder.Write("src/chapters/two.html", "<p>Second page</p>");
            folder.Write("src/images/pic.png", "not really a picture");
            return new ProjectModel
            {
                ProjectName = "Book",
                Title = "My Title",
                SourceFolder = Path.Combine(folder.Path, "src"),
                MainPage = "index.html",
                OutputExePath = Path.Combine(folder.Path, "out", "book.exe")
            };
        }

        [Fact]
        public void CompileAppendsAVerifiedPayloadThatTheBookOpens()
        {
            using (var folder = new TempFolder())
            {
                var project = NewProject(folder);
                project.SplashScreenPath = folder.Write("splash.png", "splash");
                project.PasswordRules.Add(new PasswordRule { Id = "PWD-001", Label = "one", Password = "open-sesame" });
                project.ProtectedPages.Add(new ProtectedPageRule { RelativePath = @"chapters\two.html", PasswordIds = { "PWD-001" } });
                project.GeneratePasswordList = true;
                project.PasswordListExportPath = Path.Combine(folder.Path, "passwords.csv");

                // With true, the build is a trial build: the expected message and the manifest's
                // TrialBuild flag both say so.
                var result = NewCompileService().Compile(project, true);

                Assert.True(result.Success, result.Message);
                Assert.Equal(UiStrings.TrialBuildCreated(), result.Message);
                var bytes = File.ReadAllBytes(project.OutputExePath);
                var marker = Encoding.ASCII.GetBytes(AppConstants.Runtime.PayloadMarkerText);
                // The exe ends with a trailer that is read backwards from the end. The last 12
                // bytes are the ASCII marker, the 8 bytes before them an Int64 payload length, and
                // the 32 bytes before those a SHA-256 hash. The payload sits right before the
                // hash. For a 1,000-byte file with a 300-byte payload, the payload spans bytes 648
                // to 947.
                Assert.Equal(marker, bytes.Skip(bytes.Length - 12).ToArray());
                var length = (int)System.BitConverter.ToInt64(bytes, bytes.Length - 20);
                var hash = bytes.Skip(bytes.Length - 52).Take(32).ToArray();
                var payload = bytes.Skip(bytes.Length - 52 - length).Take(length).ToArray();
                using (var sha = SHA256.Create())
                {
                    Assert.Equal(hash, sha.ComputeHash(payload));
                }

                string manifestText;
                using (var archive = new ZipArchive(new MemoryStream(payload)))
                {
                    // Inside the zip, source files sit under content/ with forward slashes, and
                    // the splash image sits under splash/ by its own file name.
                    Assert.NotNull(archive.GetEntry("content/images/pic.png"));
                    Assert.NotNull(archive.GetEntry("splash/splash.png"));
                    using (var reader = new StreamReader(archive.GetEntry(PayloadPackagingService.ManifestFileName).Open()))
                    {
                        manifestText = reader.ReadToEnd();
                    }
                }
                var manifest = new JavaScriptSerializer().Deserialize<PayloadPackagingService.RuntimePackageManifest>(manifestText);
                Assert.Equal("My Title", manifest.Title);
                Assert.True(manifest.TrialBuild);
                // The PNG is packaged but gets no table-of-contents entry. The two pages come in
                // this order with Orders 1 and 2, even though index.html is the main page.
                Assert.Equal(new[] { "chapters/two.html", "index.html" }, manifest.TableOfContents.Select(t => t.RelativePath));
                Assert.Equal(new[] { 1, 2 }, manifest.TableOfContents.Select(t => t.Order));
                // Script content and tags are dropped and the entity is decoded, so the whole
                // index.html text must equal exactly this phrase.
                Assert.Equal("Welcome to & more", manifest.SearchEntries.Single(e => e.RelativePath == "index.html").PlainText);
                // Only the hash of each password reaches the manifest and the exported list; the
                // plain text must appear in neither.
                Assert.Equal(new PasswordService().HashPassword("open-sesame"), manifest.Passwords.Single().PasswordHash);
                Assert.DoesNotContain("open-sesame", manifestText);
                // The rule was given with a backslash path, and the manifest holds it with a
                // forward slash.
                Assert.Equal("chapters/two.html", manifest.ProtectedEntries.Single().RelativePath);
                var passwordList = File.ReadAllText(project.PasswordListExportPath);
                // Each exported row holds the id, the label and the hash, each in double quotes
                // and separated by commas.
                Assert.Contains("\"PWD-001\",\"one\",\"" + new PasswordService().HashPassword("open-sesame") + "\"", passwordList);
                Assert.DoesNotContain("open-sesame", passwordList);

                // The compiled book opens through the runtime template it was built from.
                var lines = OpenBook(project.OutputExePath);
                // The first output line is the title, and the second is the on-disk path of the
                // unpacked main page, which must exist.
                Assert.Equal("My Title", lines[0]);
                Assert.True(File.Exists(lines[1]), lines[1]);
                Assert.EndsWith(Path.Combine("content", "index.html"), lines[1]);
            }
        }

        [Fact]
        public void CompileBuildsABookWhoseSearchIndexPassesTwoMillionCharacters()
        {
            using (var folder = new TempFolder())
            {
                var project = NewProject(folder);
                // 450,000 words joined by single spaces give 450,000 × 4 + 449,999 = 2,249,999
                // characters of text, which is past two million.
                folder.Write("src/long.html", "<p>" + string.Join(" ", Enumerable.Repeat("word", 450000)) + "</p>");

                var result = NewCompileService().Compile(project, true);

                Assert.True(result.Success, result.Message);
                // Opening the book with this index must succeed too, not only compiling it.
                Assert.Equal("My Title", OpenBook(project.OutputExePath)[0]);
            }
        }

        private static string[] OpenBook(string path)
        {
            // Runs the compiled exe under mono, with its path in quotes so that spaces in the temp
            // path survive.
            var start = new ProcessStartInfo("mono", "\"" + path + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
            using (var process = Process.Start(start))
            {
                // Standard output is read to the end before WaitForExit, so a full pipe cannot
                // stall the child. Trim removes the carriage return that Split('\n') leaves on
                // CRLF lines.
                var lines = process.StandardOutput.ReadToEnd().Split('\n').Select(l => l.Trim()).ToArray();
                process.WaitForExit();
                // A nonzero exit code fails the test before any output line is looked at.
                Assert.Equal(0, process.ExitCode);
                return lines;
            }
        }

        /// <summary>
        /// Each row pairs a required ProjectModel string property with the message Compile must
        /// report when that property is blank.
        /// </summary>
        public static IEnumerable<object[]> MissingSettings()
        {
            yield return new object[] { "ProjectName", UiStrings.ProjectNameMissing() };
            yield return new object[] { "SourceFolder", UiStrings.SourceFolderMissing() };
            yield return new object[] { "MainPage", UiStrings.MainPageMissing() };
            yield return new object[] { "OutputExePath", UiStrings.OutputPathMissing() };
        }

        [Theory]
        [MemberData(nameof(MissingSettings))]
        public void CompileRefusesAnIncompleteProject(string property, string message)
        {
            using (var folder = new TempFolder())
            {
                var project = NewProject(folder);
                var output = project.OutputExePath;
                // Sets the named property through reflection to a single space, so a
                // whitespace-only value must count as missing, not only null or empty.
                typeof(ProjectModel).GetProperty(property).SetValue(project, " ");

                var result = NewCompileService().Compile(project, true);

                Assert.False(result.Success);
                Assert.Equal(message, result.Message);
                // The output path was saved before blanking, because OutputExePath can itself be
                // the blanked property.
                Assert.False(File.Exists(output));
            }
        }
    }
}
