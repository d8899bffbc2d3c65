/*
 * Main window that holds one current project in memory and runs each button's command against it.
 * A project arrives from the wizard or from a file; Save writes it back to LastProjectFilePath,
 * Edit hands the same object to the project editor, and Compile passes it to CompileService. The
 * licence state is read fresh from LicensingService when the status line is refreshed and at each
 * compile, so an activation made in the registration dialog counts at once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using HtmlEbookCompilerPelvitor.Models;
using HtmlEbookCompilerPelvitor.Services;

namespace HtmlEbookCompilerPelvitor.UI
{
    /// <summary>
    /// Main window: the licence and trial status, the current project, and the commands that
    /// create, open, save, edit and compile it or register the product.
    /// </summary>
    public sealed class MainForm : Form
    {
        private readonly LicensingService _licensingService;
        private readonly CompileService _compileService;
        private readonly ProjectStorageService _projectStorageService;
        private readonly SourceScanService _sourceScanService;
        private readonly PasswordService _passwordService;
        private readonly Label _statusLabel = new Label { Dock = DockStyle.Top, Height = 28, TextAlign = ContentAlignment.MiddleLeft };
        private readonly Label _projectLabel = new Label { Dock = DockStyle.Top, Height = 28, TextAlign = ContentAlignment.MiddleLeft };
        private readonly TextBox _messageBox = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
        /// <summary>
        /// Null until New or Open succeeds; the commands that need a project check it through
        /// HasProject first.
        /// </summary>
        private ProjectModel _project;

        public MainForm(LicensingService licensingService, CompileService compileService, ProjectStorageService projectStorageService, SourceScanService sourceScanService, PasswordService passwordService)
        {
            _licensingService = licensingService;
            _compileService = compileService;
            _projectStorageService = projectStorageService;
            _sourceScanService = sourceScanService;
            _passwordService = passwordService;
            Text = LicensingService.ProductName;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(760, 420);

            var commands = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 44, Padding = new Padding(6) };
            // The flow panel places the buttons left to right in the order they are added.
            commands.Controls.Add(CreateCommand(UiStrings.MainNewButton(), OnNewClick));
            commands.Controls.Add(CreateCommand(UiStrings.MainOpenButton(), OnOpenClick));
            commands.Controls.Add(CreateCommand(UiStrings.MainSaveButton(), OnSaveClick));
            commands.Controls.Add(CreateCommand(UiStrings.MainEditButton(), OnEditClick));
            commands.Controls.Add(CreateCommand(UiStrings.MainCompileButton(), OnCompileClick));
            commands.Controls.Add(CreateCommand(UiStrings.MainRegisterButton(), OnRegisterClick));
            // Docking is laid out from the last added control backwards, so the commands end up
            // on top, then the status and project lines, and the messages fill the rest.
            Controls.Add(_messageBox);
            Controls.Add(_projectLabel);
            Controls.Add(_statusLabel);
            Controls.Add(commands);
            // Both lines are filled before the window is shown, so with no project open the
            // project line already reads the no-project text.
            RefreshStatus();
            UpdateProjectLabel();
        }

        /// <summary>
        /// Loads a project file and makes it the current project; its path becomes the file that
        /// Save writes to.
        /// </summary>
        internal void OpenProject(string path)
        {
            _project = _projectStorageService.Load(path);
            // The path the file was opened from replaces whatever path the loaded model carried,
            // so a later Save writes back to this same file.
            _project.LastProjectFilePath = path;
            UpdateProjectLabel();
        }

        private static Button CreateCommand(string text, EventHandler onClick)
        {
            var button = new Button { Text = text, Width = 110 };
            button.Click += onClick;
            return button;
        }

        private void RefreshStatus()
        {
            var state = _licensingService.GetRuntimeState();
            // The status line joins the licence message and the trial message with " / ".
            _statusLabel.Text = state.StatusMessage + " / " + state.TrialStatus.StatusMessage;
        }

        private void UpdateProjectLabel()
        {
            // Gives "name - path", or the unsaved text in place of the path while the project has
            // no file yet.
            _projectLabel.Text = _project == null
                ? UiStrings.MainNoProject()
                : _project.ProjectName + " - " + (string.IsNullOrWhiteSpace(_project.LastProjectFilePath) ? UiStrings.MainUnsavedProject() : _project.LastProjectFilePath);
        }

        private void ShowMessage(string text)
        {
            _messageBox.Text = text;
        }

        /// <summary>
        /// Commands that work on the current project say so when none is open.
        /// </summary>
        private bool HasProject()
        {
            if (_project == null)
            {
                ShowMessage(UiStrings.MainNoProject());
            }
            return _project != null;
        }

        private void OnNewClick(object sender, EventArgs e)
        {
            // The using block disposes the wizard; on any result but OK the current project stays
            // as it was.
            using (var wizard = new WizardForm(_sourceScanService))
            {
                if (wizard.ShowDialog(this) == DialogResult.OK)
                {
                    _project = wizard.Project;
                    UpdateProjectLabel();
                }
            }
        }

        private void OnOpenClick(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = UiStrings.ProjectFileFilter() })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    OpenProject(dialog.FileName);
                }
            }
        }

        /// <summary>
        /// Saves to the project's own file, and asks for one only while it has none.
        /// </summary>
        private void OnSaveClick(object sender, EventArgs e)
        {
            if (!HasProject())
            {
                return;
            }
            // A project without a file path gets a save dialog, proposed as its name plus the
            // project extension.
            if (string.IsNullOrWhiteSpace(_project.LastProjectFilePath))
            {
                using (var dialog = new SaveFileDialog { Filter = UiStrings.ProjectFileFilter(), FileName = _project.ProjectName + ProjectStorageService.ProjectExtension })
                {
                    if (dialog.ShowDialog(this) != DialogResult.OK)
                    {
                        // On cancel the path stays empty, nothing is written, and the next Save
                        // asks again.
                        return;
                    }
                    _project.LastProjectFilePath = dialog.FileName;
                }
            }
            _projectStorageService.Save(_project.LastProjectFilePath, _project);
            // The label is rebuilt after writing so a newly chosen path replaces the unsaved text.
            UpdateProjectLabel();
        }

        private void OnEditClick(object sender, EventArgs e)
        {
            if (!HasProject())
            {
                return;
            }
            using (var editor = new ProjectEditorForm(_project, _sourceScanService, _passwordService))
            {
                editor.ShowDialog(this);
            }
            // The dialog's result is not checked; the label is rebuilt anyway so it shows the
            // project's current name.
            UpdateProjectLabel();
        }

        /// <summary>
        /// An unlicensed copy builds trial e-books, and none at all once its trial has ended.
        /// </summary>
        private void OnCompileClick(object sender, EventArgs e)
        {
            if (!HasProject())
            {
                return;
            }
            var state = _licensingService.GetRuntimeState();
            // A licensed copy compiles even when its trial has expired; only the unlicensed and
            // expired case stops here, showing the trial message.
            if (!state.IsLicensed && state.TrialStatus.IsExpired)
            {
                ShowMessage(state.TrialStatus.StatusMessage);
                return;
            }
            // The second argument is true exactly when the copy is not licensed, which makes this
            // a trial build.
            var result = _compileService.Compile(_project, !state.IsLicensed);
            // On success the output path goes on its own line under the message.
            ShowMessage(result.Success ? result.Message + Environment.NewLine + result.OutputPath : result.Message);
        }

        private void OnRegisterClick(object sender, EventArgs e)
        {
            using (var dialog = new RegistrationForm(_licensingService))
            {
                dialog.ShowDialog(this);
            }
            // Runs whether or not activation succeeded, since the dialog may close through either
            // button.
            RefreshStatus();
        }
    }
}
