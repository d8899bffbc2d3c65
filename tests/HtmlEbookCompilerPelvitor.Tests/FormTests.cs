/*
 * Drives the real windows by clicking their buttons, and reads and sets private fields by name
 * through FormAccess. Licence and trial state live in the registry. Each test that touches it
 * therefore wraps itself in a RegistrySnapshot from KeepLicenceValues and moves the install date
 * with SetInstallDate. The main-window tests then check the status text, the stored last licence
 * status and whether compiling is allowed. The editor and wizard tests enter values through the
 * controls and check what ends up on the ProjectModel.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using HtmlEbookCompilerPelvitor.Licensing;
using HtmlEbookCompilerPelvitor.Models;
using HtmlEbookCompilerPelvitor.Services;
using HtmlEbookCompilerPelvitor.UI;
using Xunit;
using AppStrings = a.k;

namespace HtmlEbookCompilerPelvitor.Tests
{
    /// <summary>
    /// The windows as Program joins them; these need a display (xvfb-run).
    /// </summary>
    public class FormTests
    {
        /// <summary>
        /// Shared by every test in the class; the assembly-wide setting in TestSupport keeps these
        /// tests from running in parallel.
        /// </summary>
        private static readonly RegistryStorageService Registry = new RegistryStorageService();

        private static RegistrySnapshot KeepLicenceValues()
        {
            // Captures the three values these tests change, so that disposing the snapshot
            // restores or removes them.
            return new RegistrySnapshot("InstallDate", RegistryValueNames.LicenseKey, RegistryValueNames.LastLicenseStatus);
        }

        private static void SetInstallDate(int daysAgo)
        {
            // Stored as yyyy-MM-dd text counted back from today, so daysAgo 3 means three days
            // before the current date.
            Registry.SetString("InstallDate", DateTime.Today.AddDays(-daysAgo).ToString("yyyy-MM-dd"));
        }

        [Fact]
        public void MainWindowShowsLicenceAndTrialStatus()
        {
            using (KeepLicenceValues())
            {
                // With the install date three days back, the expected text reads 11 days left (14
                // minus 3), and opening the window records TRIAL as the last status.
                SetInstallDate(3);
                Registry.SetString(RegistryValueNames.LicenseKey, string.Empty);

                using (var form = Program.CreateMainForm())
                {
                    Assert.Equal(UiStrings.LicenseMissing() + " / Trial version: 11 day(s) left.", FormAccess.Field<Label>(form, "_statusLabel").Text);
                    Assert.Equal("TRIAL", Registry.GetString(RegistryValueNames.LastLicenseStatus, null));
                }
            }
        }

        [Fact]
        public void MainWindowCompilesTrialBuildsOnlyWithinTheTrial()
        {
            // The form is created before any install date is set, so the trial has to be judged at
            // each click, not when the window opens.
            using (KeepLicenceValues())
            using (var folder = new TempFolder())
            using (var form = Program.CreateMainForm())
            {
                var project = CompileTests.NewProject(folder);
                var projectPath = Path.Combine(folder.Path, "book.pelvitor");
                new ProjectStorageService().Save(projectPath, project);
                var compile = FormAccess.Button(form, UiStrings.MainCompileButton());
                var messages = FormAccess.Field<TextBox>(form, "_messageBox");
                // PerformClick does nothing on a button that cannot be selected, so the form is
                // shown first.
                form.Show();

                // With no project opened yet, a click only reports MainNoProject.
                compile.PerformClick();
                Assert.Equal(UiStrings.MainNoProject(), messages.Text);

                form.OpenProject(projectPath);
                // Going back TrialPeriodDays + 1 days puts the install date one day past the
                // trial, so the click is refused and no exe is written.
                SetInstallDate(TrialService.TrialPeriodDays + 1);
                compile.PerformClick();
                Assert.Equal("Your 14 day trial period has ended.", messages.Text);
                Assert.False(File.Exists(project.OutputExePath));

                SetInstallDate(0);
                compile.PerformClick();
                // Back inside the trial, the message box holds the success text with the output
                // path on a second line.
                Assert.Equal(UiStrings.TrialBuildCreated() + Environment.NewLine + project.OutputExePath, messages.Text);
                Assert.True(File.Exists(project.OutputExePath));
            }
        }

        [Fact]
        public void RegistrationWithAMalformedKeyFailsAndKeepsTheStoredKey()
        {
            using (KeepLicenceValues())
            using (var main = Program.CreateMainForm())
            {
                // The stored key is written after the main form exists, and it must survive the
                // failed registration unchanged.
                Registry.SetString(RegistryValueNames.LicenseKey, "STORED");
                using (var dialog = new RegistrationForm(FormAccess.Field<LicensingService>(main, "_licensingService")))
                {
                    dialog.Show();
                    FormAccess.Field<TextBox>(dialog, "_licenseKeyBox").Text = "not a\r\nlicence key";
                    FormAccess.Button(dialog, UiStrings.RegistrationRegisterButton()).PerformClick();

                    // A failed registration shows LicenseFormatInvalid, records ACTIVATION_FAILED
                    // as the last status, leaves the stored key as it was and keeps the dialog
                    // open.
                    Assert.Equal(UiStrings.LicenseFormatInvalid(), FormAccess.Field<Label>(dialog, "_messageLabel").Text);
                    Assert.Equal("STORED", Registry.GetString(RegistryValueNames.LicenseKey, null));
                    Assert.Equal("ACTIVATION_FAILED", Registry.GetString(RegistryValueNames.LastLicenseStatus, null));
                    Assert.True(dialog.Visible);
                }
            }
        }

        [Fact]
        public void EditorSaveWritesTheSameValuesBack()
        {
            using (var folder = new TempFolder())
            {
                var project = CompileTests.NewProject(folder);
                // Every editable area gets a value, so that passing through the editor can be
                // compared field by field: a table-of-contents entry with Order 2, a rule with
                // Notes, and a page tied to two password ids.
                project.StartupMessage = "Hello";
                project.PasswordListExportPath = "list.csv";
                project.TableOfContents.Add(new TableOfContentsItem { Order = 2, Title = "Start", RelativePath = "index.html" });
                project.PasswordRules.Add(new PasswordRule { Id = "PWD-001", Label = "one", Password = "p1", Notes = "n" });
                project.PasswordRules.Add(new PasswordRule { Id = "PWD-002", Label = "two", Password = "p2" });
                project.ProtectedPages.Add(new ProtectedPageRule { RelativePath = "chapters/two.html", SectionId = "s", DisplayName = "Two", PasswordIds = { "PWD-001", "PWD-002" } });

                using (var editor = new ProjectEditorForm(project, new SourceScanService(), new PasswordService()))
                {
                    editor.Show();
                    // Clicks the button whose text is AppStrings.띂(). The assertions below then
                    // read the same project object that was handed to the editor.
                    FormAccess.Button(editor, AppStrings.띂()).PerformClick();
                }

                Assert.Equal("Book", project.ProjectName);
                Assert.Equal("Hello", project.StartupMessage);
                Assert.Equal("index.html", project.MainPage);
                Assert.Equal("list.csv", project.PasswordListExportPath);
                Assert.True(project.GeneratePasswordList);
                Assert.Equal("Start", project.TableOfContents.Single().Title);
                Assert.Equal(2, project.TableOfContents.Single().Order);
                Assert.Equal(new[] { "p1", "p2" }, project.PasswordRules.Select(p => p.Password));
                Assert.Equal(new[] { "PWD-001", "PWD-002" }, project.ProtectedPages.Single().PasswordIds);
                Assert.Equal("Two", project.ProtectedPages.Single().DisplayName);
            }
        }

        [Fact]
        public void EditorGeneratesTenPasswords()
        {
            using (var editor = new ProjectEditorForm(new ProjectModel(), new SourceScanService(), new PasswordService()))
            {
                editor.Show();
                // The fourth tab is selected first. The clicks below act on the editor's own
                // project, which is read back through its _project field.
                FormAccess.Field<TabControl>(editor, "_tabs").SelectedIndex = 3;
                FormAccess.Button(editor, AppStrings.뛘()).PerformClick();
                FormAccess.Button(editor, AppStrings.띂()).PerformClick();

                var rules = FormAccess.Field<ProjectModel>(editor, "_project").PasswordRules;
                // Ids run from PWD-001 to PWD-010, numbered with three-digit zero padding.
                Assert.Equal(Enumerable.Range(1, 10).Select(i => "PWD-" + i.ToString("000")), rules.Select(r => r.Id));
                Assert.All(rules, r => Assert.Matches("^[A-HJ-NP-Z2-9]{10}$", r.Password));
            }
        }

        [Fact]
        public void WizardFinishGivesAProjectWithTheTypedValues()
        {
            using (var folder = new TempFolder())
            using (var wizard = new WizardForm(new SourceScanService()))
            {
                // Called only to write the source files; the returned model is ignored because the
                // wizard builds its own.
                CompileTests.NewProject(folder);
                wizard.Show();
                // The padded name checks that the wizard trims it; Title is expected to take the
                // same trimmed name.
                FormAccess.Field<TextBox>(wizard, "_projectNameBox").Text = " Book ";
                FormAccess.Field<TextBox>(wizard, "_sourceFolderBox").Text = Path.Combine(folder.Path, "src");
                // Reads the source folder into the main-page list so that index.html can be
                // selected next.
                FormAccess.Call(wizard, "RebuildSourceFiles");
                FormAccess.Field<ComboBox>(wizard, "_mainPageCombo").SelectedItem = "index.html";
                FormAccess.Field<TextBox>(wizard, "_outputPathBox").Text = "book.exe";
                FormAccess.Field<CheckBox>(wizard, "_searchCheckBox").Checked = false;
                var next = FormAccess.Field<Button>(wizard, "_nextButton");
                // Four Next clicks reach the summary page, which must name the source folder.
                // Project stays null until a fifth click finishes the wizard with DialogResult OK.
                for (var i = 0; i < 4; i++)
                {
                    next.PerformClick();
                }

                Assert.Contains(Path.Combine(folder.Path, "src"), FormAccess.Field<TextBox>(wizard, "_summaryBox").Text);
                Assert.Null(wizard.Project);
                next.PerformClick();

                Assert.Equal(DialogResult.OK, wizard.DialogResult);
                Assert.Equal("Book", wizard.Project.ProjectName);
                Assert.Equal("Book", wizard.Project.Title);
                Assert.Equal("index.html", wizard.Project.MainPage);
                Assert.Equal("book.exe", wizard.Project.OutputExePath);
                // Unticking search turns off both the project's search and the runtime search
                // pane.
                Assert.False(wizard.Project.SearchEnabled);
                Assert.False(wizard.Project.RuntimeUi.ShowSearchPane);
            }
        }
    }
}
