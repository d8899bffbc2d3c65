/*
 * Walks the user through creating a project on five tabs: name and title, source folder and main
 * page, output and artwork files, feature options, and a summary. On Finish it exposes the entered
 * values as Project and sets DialogResult to OK. The Back and Next buttons move between tabs, and
 * the tab control's SelectedIndexChanged handler keeps the buttons and the summary in step however
 * a tab is reached. BuildProject turns the fields into a ProjectModel both for the summary and on
 * Finish, so the summary shows exactly the values the finished project gets.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using HtmlEbookCompilerPelvitor.Models;
using HtmlEbookCompilerPelvitor.Services;

namespace HtmlEbookCompilerPelvitor.UI
{
    public sealed class WizardForm : Form
    {
        private readonly SourceScanService _sourceScanService;
        private readonly TabControl _tabs;
        private readonly Button _backButton;
        private readonly Button _nextButton;
        private readonly TextBox _projectNameBox;
        private readonly TextBox _titleBox;
        private readonly TextBox _sourceFolderBox;
        private readonly ComboBox _mainPageCombo;
        private readonly TextBox _outputPathBox;
        private readonly TextBox _iconPathBox;
        private readonly TextBox _splashPathBox;
        private readonly CheckBox _searchCheckBox;
        private readonly CheckBox _passwordCheckBox;
        private readonly CheckBox _toolbarCheckBox;
        private readonly CheckBox _statusBarCheckBox;
        private readonly TextBox _summaryBox;
        /// <summary>
        /// Stays null until Finish is pressed on the last tab, when it is set just before
        /// DialogResult becomes OK.
        /// </summary>
        public ProjectModel Project { get; private set; }

        public WizardForm(SourceScanService sourceScanService)
        {
            _sourceScanService = sourceScanService;
            Text = UiStrings.WizardTitle();
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(760, 500);
            _tabs = new TabControl { Dock = DockStyle.Fill };
            _projectNameBox = new TextBox();
            _titleBox = new TextBox();
            _sourceFolderBox = new TextBox();
            _mainPageCombo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            _outputPathBox = new TextBox();
            _iconPathBox = new TextBox();
            _splashPathBox = new TextBox();
            // All four options start checked, so a wizard finished without visiting the options
            // tab enables search, password protection, toolbar and status bar.
            _searchCheckBox = new CheckBox { Text = UiStrings.ProjectEnableSearch(), Checked = true };
            _passwordCheckBox = new CheckBox { Text = UiStrings.WizardPasswordOption(), Checked = true };
            _toolbarCheckBox = new CheckBox { Text = UiStrings.ProjectShowToolbar(), Checked = true };
            _statusBarCheckBox = new CheckBox { Text = UiStrings.ProjectShowStatusBar(), Checked = true };
            _summaryBox = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill };
            BuildTabs();

            // Right-to-left flow puts the first button added, Next, at the right edge, with Back
            // to its left.
            var footer = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 48, Padding = new Padding(12), FlowDirection = FlowDirection.RightToLeft };
            _nextButton = new Button { Text = UiStrings.WizardNext(), Width = 100 };
            _nextButton.Click += OnNextClick;
            // Back starts disabled because the wizard opens on the first tab; UpdateButtons
            // enables it after the first move forward.
            _backButton = new Button { Text = UiStrings.WizardBack(), Width = 100, Enabled = false };
            _backButton.Click += OnBackClick;
            footer.Controls.Add(_nextButton);
            footer.Controls.Add(_backButton);
            // The tab control is added before the footer, so the bottom-docked footer takes its
            // strip first and the filling tab control gets the rest.
            Controls.Add(_tabs);
            Controls.Add(footer);
        }

        private void BuildTabs()
        {
            _tabs.TabPages.Add(BuildProjectTab());
            _tabs.TabPages.Add(BuildSourceTab());
            _tabs.TabPages.Add(BuildOutputTab());
            _tabs.TabPages.Add(BuildOptionsTab());
            _tabs.TabPages.Add(BuildSummaryTab());
            // Every tab change, whether from the buttons or from clicking a header, passes through
            // this handler, which refreshes the Back and Next buttons.
            _tabs.SelectedIndexChanged += OnTabSelectionChanged;
        }

        private TabPage BuildProjectTab()
        {
            var page = new TabPage(UiStrings.WizardPageProject());
            var panel = CreateGrid();
            AddRow(panel, UiStrings.WizardProjectName(), _projectNameBox, 0);
            AddRow(panel, UiStrings.ProductTitle(), _titleBox, 1);
            page.Controls.Add(panel);
            return page;
        }

        private TabPage BuildSourceTab()
        {
            var page = new TabPage(UiStrings.WizardPageSource());
            var panel = CreateGrid();
            AddRow(panel, UiStrings.WizardSourceFolder(), _sourceFolderBox, 0);
            var browseSource = CreateBrowseButton();
            // Only choosing a folder through this dialog refreshes the main-page list; the folder
            // text box has no change handler.
            browseSource.Click += delegate { BrowseFolder(); };
            AddButton(panel, browseSource, 0);
            AddRow(panel, UiStrings.WizardMainPage(), _mainPageCombo, 1);
            page.Controls.Add(panel);
            return page;
        }

        private TabPage BuildOutputTab()
        {
            var page = new TabPage(UiStrings.WizardPageOutput());
            var panel = CreateGrid();
            AddRow(panel, UiStrings.WizardOutputExe(), _outputPathBox, 0);
            var saveOutput = CreateBrowseButton();
            saveOutput.Click += delegate { BrowseSaveFile(); };
            AddButton(panel, saveOutput, 0);
            AddRow(panel, UiStrings.WizardIconFile(), _iconPathBox, 1);
            var browseIcon = CreateBrowseButton();
            browseIcon.Click += delegate { BrowseFile(_iconPathBox, UiStrings.IconFileFilter()); };
            AddButton(panel, browseIcon, 1);
            AddRow(panel, UiStrings.WizardSplashFile(), _splashPathBox, 2);
            var browseSplash = CreateBrowseButton();
            browseSplash.Click += delegate { BrowseFile(_splashPathBox, UiStrings.SplashBrowseFilter()); };
            AddButton(panel, browseSplash, 2);
            page.Controls.Add(panel);
            return page;
        }

        private TabPage BuildOptionsTab()
        {
            var page = new TabPage(UiStrings.WizardPageOptions());
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(18) };
            panel.Controls.Add(_searchCheckBox);
            panel.Controls.Add(_passwordCheckBox);
            panel.Controls.Add(_toolbarCheckBox);
            panel.Controls.Add(_statusBarCheckBox);
            page.Controls.Add(panel);
            return page;
        }

        private TabPage BuildSummaryTab()
        {
            // The summary tab holds just the read-only text box, which is filled when the tab is
            // reached.
            return new TabPage(UiStrings.WizardPageSummary()) { Controls = { _summaryBox } };
        }

        private void OnBackClick(object sender, EventArgs e)
        {
            if (_tabs.SelectedIndex > 0)
            {
                _tabs.SelectedIndex--;
            }
        }

        /// <summary>
        /// On the last tab Next acts as Finish: it builds the project and sets DialogResult, which
        /// closes the form when it was shown with ShowDialog.
        /// </summary>
        private void OnNextClick(object sender, EventArgs e)
        {
            if (_tabs.SelectedIndex == _tabs.TabPages.Count - 1)
            {
                Project = BuildProject();
                DialogResult = DialogResult.OK;
                return;
            }
            // With five tabs, pressing Next on index 3 fills the summary and switches the caption
            // to Finish before moving to index 4. The index change then fires
            // OnTabSelectionChanged, which builds the summary again and calls UpdateButtons.
            if (_tabs.SelectedIndex == _tabs.TabPages.Count - 2)
            {
                _summaryBox.Text = BuildSummary();
                _nextButton.Text = UiStrings.WizardFinish();
            }
            _tabs.SelectedIndex++;
        }

        /// <summary>
        /// Back is disabled on the first tab, and Next reads Finish only on the last tab, index 4
        /// of the five.
        /// </summary>
        private void UpdateButtons()
        {
            _backButton.Enabled = _tabs.SelectedIndex > 0;
            _nextButton.Text = _tabs.SelectedIndex == _tabs.TabPages.Count - 1 ? UiStrings.WizardFinish() : UiStrings.WizardNext();
        }

        /// <summary>
        /// Lists the HTML files found under the chosen folder by their relative paths, then
        /// preselects the first one. The scan goes through a temporary project that sets only
        /// SourceFolder. The list is cleared first, so a folder that no longer exists leaves it
        /// empty.
        /// </summary>
        private void RebuildSourceFiles()
        {
            _mainPageCombo.Items.Clear();
            if (!Directory.Exists(_sourceFolderBox.Text))
            {
                return;
            }
            var files = _sourceScanService.Scan(new ProjectModel { SourceFolder = _sourceFolderBox.Text });
            foreach (var file in files.Where(item => item.IsHtml))
            {
                _mainPageCombo.Items.Add(file.RelativePath);
            }
            // With no HTML files nothing is selected, so BuildProject's Convert.ToString gives an
            // empty MainPage and Compile later rejects the project as missing its main page.
            if (_mainPageCombo.Items.Count > 0)
            {
                _mainPageCombo.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Trims every text field, and a blank title falls back to the project name. The navigation
        /// pane is always shown and the search pane follows the search option. TableOfContents
        /// keeps the model's default, and Compile builds a default table when it is null or empty.
        /// </summary>
        private ProjectModel BuildProject()
        {
            return new ProjectModel
            {
                ProjectName = _projectNameBox.Text.Trim(),
                Title = string.IsNullOrWhiteSpace(_titleBox.Text) ? _projectNameBox.Text.Trim() : _titleBox.Text.Trim(),
                SourceFolder = _sourceFolderBox.Text.Trim(),
                MainPage = Convert.ToString(_mainPageCombo.SelectedItem),
                OutputExePath = _outputPathBox.Text.Trim(),
                IconPath = _iconPathBox.Text.Trim(),
                SplashScreenPath = _splashPathBox.Text.Trim(),
                SearchEnabled = _searchCheckBox.Checked,
                EnablePasswordProtection = _passwordCheckBox.Checked,
                RuntimeUi = new RuntimeUiSettings
                {
                    ShowToolbar = _toolbarCheckBox.Checked,
                    ShowStatusBar = _statusBarCheckBox.Checked,
                    ShowNavigationPane = true,
                    ShowSearchPane = _searchCheckBox.Checked
                }
            };
        }

        /// <summary>
        /// Joins each label string directly to its value, so any spacing or line breaks come from
        /// the label strings; booleans print as True or False.
        /// </summary>
        private string BuildSummary()
        {
            var project = BuildProject();
            return UiStrings.WizardSummaryLine() + project.ProjectName +
                UiStrings.WizardSummaryTitle() + project.Title +
                UiStrings.WizardSummarySource() + project.SourceFolder +
                UiStrings.WizardSummaryMain() + project.MainPage +
                UiStrings.WizardSummaryOutput() + project.OutputExePath +
                UiStrings.WizardSummarySearch() + project.SearchEnabled.ToString() +
                UiStrings.WizardSummaryPassword() + project.EnablePasswordProtection.ToString() +
                UiStrings.WizardSummaryToolbar() + project.RuntimeUi.ShowToolbar.ToString() +
                UiStrings.WizardSummaryStatusBar() + project.RuntimeUi.ShowStatusBar.ToString();
        }

        /// <summary>
        /// Lays out three columns: 140-pixel labels, a field column taking the remaining width and
        /// 100-pixel browse buttons. The grid starts with no rows and cannot grow by itself, so
        /// AddRow and AddButton raise RowCount before placing a control in a new row.
        /// </summary>
        private static TableLayoutPanel CreateGrid()
        {
            return new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(16),
                ColumnCount = 3,
                RowCount = 0,
                AutoSize = false,
                ColumnStyles = { new ColumnStyle(SizeType.Absolute, 140F), new ColumnStyle(SizeType.Percent, 100F), new ColumnStyle(SizeType.Absolute, 100F) },
                GrowStyle = TableLayoutPanelGrowStyle.FixedSize
            };
        }

        private static void AddRow(TableLayoutPanel panel, string labelText, Control control, int rowIndex)
        {
            // Adds a 38-pixel row style for each missing row up to rowIndex; on an empty grid,
            // rowIndex 2 adds three styles and sets RowCount to 3.
            while (panel.RowStyles.Count <= rowIndex)
            {
                panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 38F));
            }
            if (panel.RowCount <= rowIndex)
            {
                panel.RowCount = rowIndex + 1;
            }
            panel.Controls.Add(new Label { Text = labelText, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft }, 0, rowIndex);
            control.Dock = DockStyle.Fill;
            control.Margin = new Padding(3, 3, 3, 3);
            panel.Controls.Add(control, 1, rowIndex);
        }

        private static Button CreateBrowseButton()
        {
            return new Button { Text = UiStrings.BrowseEllipsisButton(), Dock = DockStyle.Fill, Margin = new Padding(3, 3, 3, 3), AutoSize = false };
        }

        /// <summary>
        /// Puts a button in the third column of a row. It adds no row style, so it relies on AddRow
        /// having been called for that row first, as every tab builder does.
        /// </summary>
        private static void AddButton(TableLayoutPanel panel, Button button, int rowIndex)
        {
            if (panel.RowCount <= rowIndex)
            {
                panel.RowCount = rowIndex + 1;
            }
            button.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            panel.Controls.Add(button, 2, rowIndex);
        }

        /// <summary>
        /// Preselects the current path only when that file exists; cancelling the dialog leaves the
        /// text box unchanged.
        /// </summary>
        private void BrowseFile(TextBox target, string filter)
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Filter = filter;
                if (!string.IsNullOrWhiteSpace(target.Text) && File.Exists(target.Text))
                {
                    dialog.FileName = target.Text;
                }
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    target.Text = dialog.FileName;
                }
            }
        }

        /// <summary>
        /// The summary is rebuilt whenever its tab is shown, also when its header is clicked, so
        /// it never lags behind the fields.
        /// </summary>
        private void OnTabSelectionChanged(object sender, EventArgs e)
        {
            if (_tabs.SelectedIndex == _tabs.TabPages.Count - 1)
            {
                _summaryBox.Text = BuildSummary();
            }
            UpdateButtons();
        }

        private void BrowseFolder()
        {
            using (var dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    _sourceFolderBox.Text = dialog.SelectedPath;
                    RebuildSourceFiles();
                }
            }
        }

        private void BrowseSaveFile()
        {
            using (var dialog = new SaveFileDialog())
            {
                dialog.Filter = UiStrings.ExecutableFileFilter();
                // Suggests the trimmed project name plus the executable extension, or a generated
                // default name when the project name is blank.
                dialog.FileName = string.IsNullOrWhiteSpace(_projectNameBox.Text) ? UiStrings.GeneratedEbookFileName() : _projectNameBox.Text.Trim() + UiStrings.ExecutableExtension();
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    _outputPathBox.Text = dialog.FileName;
                }
            }
        }
    }
}
