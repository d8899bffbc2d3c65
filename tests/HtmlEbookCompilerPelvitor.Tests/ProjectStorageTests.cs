/*
 * Saves a ProjectModel through ProjectStorageService and loads it back, once from a full model and
 * once from a hand-written file that leaves most settings out. This checks that values survive the
 * round trip and that missing parts come back as defaults.
 */
using System.Collections.Generic;
using System.IO;
using HtmlEbookCompilerPelvitor.Models;
using HtmlEbookCompilerPelvitor.Services;
using Xunit;

namespace HtmlEbookCompilerPelvitor.Tests
{
    public class ProjectStorageTests
    {
        [Fact]
        public void SavedProjectLoadsBackEqual()
        {
            using (var folder = new TempFolder())
            {
                // Builds the file name from the service's own extension constant.
                var path = Path.Combine(folder.Path, "book" + ProjectStorageService.ProjectExtension);
                var project = new ProjectModel
                {
                    ProjectName = "Book",
                    Title = "제목",
                    MainPage = "index.html",
                    SearchEnabled = false,
                    PasswordRules = { new PasswordRule { Id = "PWD-001", Label = "one", Password = "secret", Notes = "n" } },
                    ProtectedPages = { new ProtectedPageRule { RelativePath = "a/b.html", DisplayName = "B", PasswordIds = { "PWD-001", "PWD-002" } } },
                    TableOfContents = { new TableOfContentsItem { Title = "Start", RelativePath = "index.html", Order = 3 } }
                };
                project.RuntimeUi.Theme.AccentColorHtml = "#112233";
                var storage = new ProjectStorageService();

                storage.Save(path, project);
                var loaded = storage.Load(path);

                Assert.Equal("Book", loaded.ProjectName);
                Assert.Equal("제목", loaded.Title);
                Assert.False(loaded.SearchEnabled);
                // The password comes back from the project file as typed, not as a hash.
                Assert.Equal("secret", loaded.PasswordRules[0].Password);
                Assert.Equal(new[] { "PWD-001", "PWD-002" }, loaded.ProtectedPages[0].PasswordIds);
                Assert.Equal(3, loaded.TableOfContents[0].Order);
                Assert.Equal("#112233", loaded.RuntimeUi.Theme.AccentColorHtml);
            }
        }

        [Fact]
        public void FileWithoutNestedSettingsLoadsWithDefaults()
        {
            using (var folder = new TempFolder())
            {
                // Only ProjectName and one RuntimeUi flag are present, with no Theme, Rebranding
                // or lists.
                var path = folder.Write("old.pelvitor", "{\"ProjectName\":\"Old\",\"RuntimeUi\":{\"ShowToolbar\":false}}");

                var loaded = new ProjectStorageService().Load(path);

                Assert.Equal("Old", loaded.ProjectName);
                Assert.False(loaded.RuntimeUi.ShowToolbar);
                // The given flag is kept, while the missing Theme gets a fresh default, Rebranding
                // is non-null and the three lists come back empty rather than null.
                Assert.Equal(new ThemeSettings().AccentColorHtml, loaded.RuntimeUi.Theme.AccentColorHtml);
                Assert.NotNull(loaded.Rebranding);
                Assert.Empty(loaded.PasswordRules);
                Assert.Empty(loaded.ProtectedPages);
                Assert.Empty(loaded.TableOfContents);
            }
        }
    }
}
