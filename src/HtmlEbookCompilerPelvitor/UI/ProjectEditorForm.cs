/*
 * Edits a ProjectModel in place through a tabbed dialog whose controls are all created in the
 * constructor, before the form is shown. When the form loads, LoadProject copies the model into
 * the controls. The save button runs SaveProject, which writes every control back into the same
 * model instance, and then closes the dialog with OK. Cancel closes it without writing anything.
 * The source tab lists files that SourceScanService finds in the folder typed on the form. Three
 * grids hold the table of contents, the password rules and the protected pages as plain cell rows,
 * which are converted to and from the model's lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using HtmlEbookCompilerPelvitor.Models;
using HtmlEbookCompilerPelvitor.Services;
using AppStrings = a.k;

namespace HtmlEbookCompilerPelvitor.UI
{
    public sealed class ProjectEditorForm : Form
    {
        private readonly SourceScanService _sourceScanService;
        private readonly PasswordService _passwordService;
        /// <summary>
        /// The instance that SaveProject writes into directly, so the caller sees edits only after
        /// the save button, and only through this same object.
        /// </summary>
        private readonly ProjectModel _project;

        private readonly TabControl _tabs = new TabControl { Dock = DockStyle.Fill };
        private readonly TextBox _projectNameTextBox = new TextBox();
        private readonly TextBox _titleTextBox = new TextBox();
        private readonly TextBox _startupMessageTextBox = new TextBox();
        private readonly TextBox _sourceFolderTextBox = new TextBox();
        private readonly ComboBox _mainPageComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ListView _filesListView = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
        /// <summary>
        /// SaveProject reads cells by index, so the column order given to each of these grids must
        /// match the cell indexes used there.
        /// </summary>
        private readonly DataGridView _tableOfContentsGrid = CreateGrid(new[] { AppStrings.띋(), AppStrings.띊(), AppStrings.띀() });
        private readonly DataGridView _passwordRulesGrid = CreateGrid(new[] { AppStrings.뛗(), AppStrings.띌(), AppStrings.뛚(), AppStrings.뛙() });
        private readonly DataGridView _protectedPagesGrid = CreateGrid(new[] { AppStrings.띀(), AppStrings.뛨(), AppStrings.띅(), AppStrings.뜳() });
        private readonly TextBox _passwordListExportTextBox = new TextBox();
        private readonly TextBox _buildInfoTextBox = new TextBox { Multiline = true, ReadOnly = true };
        private readonly CheckBox _searchEnabledCheckBox = new CheckBox { Text = AppStrings.뛩(), Checked = true };
        private readonly CheckBox _compressionCheckBox = new CheckBox { Text = AppStrings.뛼(), Checked = true };
        private readonly CheckBox _showToolbarCheckBox = new CheckBox { Text = AppStrings.띏(), Checked = true };
        private readonly CheckBox _showStatusBarCheckBox = new CheckBox { Text = AppStrings.뛥(), Checked = true };
        private readonly CheckBox _showNavigationPaneCheckBox = new CheckBox { Text = AppStrings.뜴(), Checked = true };
        private readonly CheckBox _showSearchPaneCheckBox = new CheckBox { Text = AppStrings.뜥(), Checked = true };
        /// <summary>
        /// These bounds also limit what LoadProject can assign, because NumericUpDown throws when
        /// Value falls outside Minimum..Maximum.
        /// </summary>
        private readonly NumericUpDown _windowWidthUpDown = new NumericUpDown { Maximum = 2200, Minimum = 640, Value = 1200 };
        private readonly NumericUpDown _windowHeightUpDown = new NumericUpDown { Maximum = 1600, Minimum = 480, Value = 760 };
        private readonly TextBox _iconPathTextBox = new TextBox();
        private readonly TextBox _splashScreenPathTextBox = new TextBox();
        private readonly TextBox _accentColorTextBox = new TextBox();
        private readonly TextBox _navigationBackColorTextBox = new TextBox();
        private readonly TextBox _toolbarBackColorTextBox = new TextBox();
        private readonly TextBox _statusBackColorTextBox = new TextBox();
        private readonly TextBox _resellerNameTextBox = new TextBox();
        private readonly TextBox _resellerWebsiteTextBox = new TextBox();
        private readonly TextBox _resellerEmailTextBox = new TextBox();
        private readonly TextBox _partnerCodeTextBox = new TextBox();
        private readonly TextBox _outputExePathTextBox = new TextBox();

        public ProjectEditorForm(ProjectModel project, SourceScanService sourceScanService, PasswordService passwordService)
        {
            // A null project is replaced by a fresh model, and edits then go to an object the
            // caller holds no reference to.
            _project = project ?? new ProjectModel();
            _sourceScanService = sourceScanService;
            _passwordService = passwordService;

            Text = AppStrings.뛡();
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(1100, 760);

            _filesListView.Columns.Add(AppStrings.뛹(), 430);
            _filesListView.Columns.Add(AppStrings.뜺(), 90);
            _filesListView.Columns.Add(AppStrings.뜌(), 90);

            BuildTabs();
            BuildFooter();
            Controls.Add(_tabs);
            // Filling the controls is deferred to Load, so every control built above exists before
            // LoadProject writes into it.
            Load += OnFormLoad;
        }

        private void BuildTabs()
        {
            _tabs.TabPages.Add(CreateGeneralPage());
            _tabs.TabPages.Add(CreateSourcePage());
            _tabs.TabPages.Add(CreateTableOfContentsPage());
            _tabs.TabPages.Add(CreatePasswordsPage());
            _tabs.TabPages.Add(CreateSearchPage());
            _tabs.TabPages.Add(CreateAppearancePage());
            _tabs.TabPages.Add(CreateRebrandingPage());
            _tabs.TabPages.Add(CreateBuildPage());
        }

        /// <summary>
        /// The panel flows right to left, so the save button, added first, sits at the right edge
        /// and cancel sits to its left.
        /// </summary>
        private void BuildFooter()
        {
            var bottom = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                Height = 48,
                Padding = new Padding(12),
                FlowDirection = FlowDirection.RightToLeft
            };

            var save = new Button
            {
                Text = AppStrings.띂(),
                Width = 120
            };

            save.Click += OnSaveClick;

            var cancel = new Button
            {
                Text = AppStrings.뜠(),
                Width = 100
            };

            cancel.Click += OnCancelClick;
            bottom.Controls.Add(save);
            bottom.Controls.Add(cancel);
            Controls.Add(bottom);
        }

        private TabPage CreateGeneralPage()
        {
            var page = new TabPage(AppStrings.뜦());
            var layout = CreateFieldLayout();
            AddField(layout, AppStrings.띍(), _projectNameTextBox, 0);
            AddField(layout, AppStrings.뜅(), _titleTextBox, 1);
            AddField(layout, AppStrings.띈(), _startupMessageTextBox, 2);
            page.Controls.Add(layout);
            return page;
        }

        private TabPage CreateSourcePage()
        {
            var page = new TabPage(AppStrings.뜼());
            var layout = CreateFieldLayout();
            AddField(layout, AppStrings.뜷(), _sourceFolderTextBox, 0);
            AddField(layout, AppStrings.뜞(), _mainPageComboBox, 1);
            var refreshButton = new Button
            {
                Text = AppStrings.뛬(),
                Dock = DockStyle.Top,
                Height = 32
            };
            refreshButton.Click += OnRefreshClick;
            // Top panel holds the folder and main-page fields with the refresh button; the bottom
            // panel holds the scanned file list.
            var split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, SplitterDistance = 110 };
            split.Panel1.Controls.Add(layout);
            split.Panel1.Controls.Add(refreshButton);
            split.Panel2.Controls.Add(_filesListView);
            page.Controls.Add(split);
            return page;
        }

        private TabPage CreateTableOfContentsPage()
        {
            return new TabPage(AppStrings.뜽()) { Controls = { _tableOfContentsGrid } };
        }

        private TabPage CreatePasswordsPage()
        {
            var page = new TabPage(AppStrings.뜸());
            // Password rules sit in the upper panel and protected pages in the lower one; the
            // tools strip is docked above both.
            var split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, SplitterDistance = 220 };
            split.Panel1.Controls.Add(_passwordRulesGrid);
            split.Panel2.Controls.Add(_protectedPagesGrid);
            var tools = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 42, Padding = new Padding(8) };
            var generate = new Button { Text = AppStrings.뛘(), Width = 170 };
            generate.Click += OnGeneratePasswordsClick;
            tools.Controls.Add(generate);
            tools.Controls.Add(new Label { Text = AppStrings.뜰(), Width = 70, TextAlign = ContentAlignment.MiddleLeft });
            tools.Controls.Add(_passwordListExportTextBox);
            _passwordListExportTextBox.Width = 360;
            page.Controls.Add(split);
            page.Controls.Add(tools);
            return page;
        }

        private TabPage CreateSearchPage()
        {
            var page = new TabPage(AppStrings.뜈());
            var layout = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.TopDown,
                Padding = new Padding(18)
            };
            layout.Controls.Add(_searchEnabledCheckBox);
            layout.Controls.Add(new Label { Width = 800, Height = 90, Text = AppStrings.띐() });
            page.Controls.Add(layout);
            return page;
        }

        private TabPage CreateAppearancePage()
        {
            var page = new TabPage(AppStrings.뜩());
            var layout = CreateFieldLayout();
            AddField(layout, AppStrings.뜄(), _iconPathTextBox, 0);
            AddBrowseButton(layout, 0, _iconPathTextBox, AppStrings.뜣(), false);
            AddField(layout, AppStrings.뜃(), _splashScreenPathTextBox, 1);
            AddBrowseButton(layout, 1, _splashScreenPathTextBox, AppStrings.뜕(), false);
            AddField(layout, AppStrings.뜶(), _windowWidthUpDown, 2);
            AddField(layout, AppStrings.뛸(), _windowHeightUpDown, 3);
            AddField(layout, AppStrings.뛴(), _accentColorTextBox, 4);
            AddField(layout, AppStrings.띃(), _navigationBackColorTextBox, 5);
            AddField(layout, AppStrings.뛧(), _toolbarBackColorTextBox, 6);
            AddField(layout, AppStrings.뛛(), _statusBackColorTextBox, 7);
            var toggles = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 44, Padding = new Padding(8) };
            toggles.Controls.Add(_showToolbarCheckBox);
            toggles.Controls.Add(_showStatusBarCheckBox);
            toggles.Controls.Add(_showNavigationPaneCheckBox);
            toggles.Controls.Add(_showSearchPaneCheckBox);
            page.Controls.Add(layout);
            page.Controls.Add(toggles);
            return page;
        }

        private TabPage CreateRebrandingPage()
        {
            var page = new TabPage(AppStrings.뛻());
            var layout = CreateFieldLayout();
            AddField(layout, AppStrings.뜯(), _resellerNameTextBox, 0);
            AddField(layout, AppStrings.뜫(), _resellerWebsiteTextBox, 1);
            AddField(layout, AppStrings.뜹(), _resellerEmailTextBox, 2);
            AddField(layout, AppStrings.뛲(), _partnerCodeTextBox, 3);
            page.Controls.Add(layout);
            return page;
        }

        private TabPage CreateBuildPage()
        {
            var page = new TabPage(AppStrings.뜨());
            var layout = CreateFieldLayout();
            AddField(layout, AppStrings.뜭(), _outputExePathTextBox, 0);
            AddBrowseButton(layout, 0, _outputExePathTextBox, AppStrings.뜲(), true);
            AddField(layout, AppStrings.뛖(), _buildInfoTextBox, 1);
            // The compression check box goes straight into the control column of row 2 with no
            // label, because AddField is not used for it.
            layout.Controls.Add(_compressionCheckBox, 1, 2);
            // The build info text is fixed text from the string table, not a value read from the
            // project.
            _buildInfoTextBox.Text = AppStrings.띄();
            page.Controls.Add(layout);
            return page;
        }

        /// <summary>
        /// Assumes RuntimeUi, its Theme, Rebranding and the three list properties are non-null,
        /// since they are dereferenced without checks.
        /// </summary>
        private void LoadProject()
        {
            _projectNameTextBox.Text = _project.ProjectName ?? string.Empty;
            _titleTextBox.Text = _project.Title ?? string.Empty;
            _startupMessageTextBox.Text = _project.StartupMessage ?? string.Empty;
            _sourceFolderTextBox.Text = _project.SourceFolder ?? string.Empty;
            _outputExePathTextBox.Text = _project.OutputExePath ?? string.Empty;
            _iconPathTextBox.Text = _project.IconPath ?? string.Empty;
            _splashScreenPathTextBox.Text = _project.SplashScreenPath ?? string.Empty;
            _searchEnabledCheckBox.Checked = _project.SearchEnabled;
            _compressionCheckBox.Checked = _project.CompressionEnabled;
            _showToolbarCheckBox.Checked = _project.RuntimeUi.ShowToolbar;
            _showStatusBarCheckBox.Checked = _project.RuntimeUi.ShowStatusBar;
            _showNavigationPaneCheckBox.Checked = _project.RuntimeUi.ShowNavigationPane;
            _showSearchPaneCheckBox.Checked = _project.RuntimeUi.ShowSearchPane;
            // Stored sizes must lie in 640..2200 and 480..1600, or this assignment throws.
            _windowWidthUpDown.Value = _project.RuntimeUi.InitialWindowWidth;
            _windowHeightUpDown.Value = _project.RuntimeUi.InitialWindowHeight;
            _accentColorTextBox.Text = _project.RuntimeUi.Theme.AccentColorHtml;
            _navigationBackColorTextBox.Text = _project.RuntimeUi.Theme.NavigationBackColorHtml;
            _toolbarBackColorTextBox.Text = _project.RuntimeUi.Theme.ToolbarBackColorHtml;
            _statusBackColorTextBox.Text = _project.RuntimeUi.Theme.StatusBackColorHtml;
            _resellerNameTextBox.Text = _project.Rebranding.ResellerName ?? string.Empty;
            _resellerWebsiteTextBox.Text = _project.Rebranding.ResellerWebsite ?? string.Empty;
            _resellerEmailTextBox.Text = _project.Rebranding.ResellerEmail ?? string.Empty;
            _partnerCodeTextBox.Text = _project.Rebranding.PartnerCode ?? string.Empty;
            _passwordListExportTextBox.Text = _project.PasswordListExportPath ?? string.Empty;

            // The file scan runs before the grids are filled, and it uses the folder text just
            // assigned above.
            RefreshSourceFiles();
            FillGrid(_tableOfContentsGrid, _project.TableOfContents.Select(item => new object[] { item.Order, item.Title, item.RelativePath }));
            FillGrid(_passwordRulesGrid, _project.PasswordRules.Select(rule => new object[] { rule.Id, rule.Label, rule.Password, rule.Notes }));
            // Ids are joined with a separator from the string table, while SaveProject splits on
            // ';' and ','. Ids therefore come back as separate entries only when that separator
            // contains one of those characters.
            FillGrid(_protectedPagesGrid, _project.ProtectedPages.Select(page => new object[] { page.RelativePath, page.SectionId, page.DisplayName, string.Join(AppStrings.뛢뜣(), page.PasswordIds ?? Enumerable.Empty<string>()) }));
        }

        /// <summary>
        /// Rebuilds the file list and the main-page choices from whatever folder text is on the
        /// form, even if it has not been saved. Both lists are cleared first, so a folder that does
        /// not exist leaves them empty.
        /// </summary>
        private void RefreshSourceFiles()
        {
            _filesListView.Items.Clear();
            _mainPageComboBox.Items.Clear();
            if (!Directory.Exists(_sourceFolderTextBox.Text))
            {
                return;
            }

            // A temporary model carrying only the folder is passed to the scan, so the project's
            // own settings are not used in the scan.
            foreach (var file in _sourceScanService.Scan(new ProjectModel { SourceFolder = _sourceFolderTextBox.Text }))
            {
                // Each row holds the relative path, a fixed marker for HTML files or the file
                // extension otherwise, and the length as text.
                _filesListView.Items.Add(new ListViewItem(new[] { file.RelativePath, file.IsHtml ? AppStrings.뜻() : Path.GetExtension(file.RelativePath), file.Length.ToString() }));
                if (file.IsHtml)
                {
                    _mainPageComboBox.Items.Add(file.RelativePath);
                }
            }

            // Keeps the model's stored main page when it is among the scanned HTML files;
            // otherwise it selects the first one. The stored value changes only on save, so a
            // selection made since loading is replaced by it on a refresh.
            if (!string.IsNullOrWhiteSpace(_project.MainPage) && _mainPageComboBox.Items.Contains(_project.MainPage))
            {
                _mainPageComboBox.SelectedItem = _project.MainPage;
            }
            else if (_mainPageComboBox.Items.Count > 0)
            {
                _mainPageComboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Only the main page comes from the combo box selection; the other free-text fields are
        /// trimmed before they are stored.
        /// </summary>
        private void SaveProject()
        {
            _project.ProjectName = _projectNameTextBox.Text.Trim();
            _project.Title = _titleTextBox.Text.Trim();
            _project.StartupMessage = _startupMessageTextBox.Text.Trim();
            _project.SourceFolder = _sourceFolderTextBox.Text.Trim();
            // With no HTML files nothing is selected, and Convert.ToString(null) yields an empty
            // string rather than null.
            _project.MainPage = Convert.ToString(_mainPageComboBox.SelectedItem);
            _project.OutputExePath = _outputExePathTextBox.Text.Trim();
            _project.IconPath = _iconPathTextBox.Text.Trim();
            _project.SplashScreenPath = _splashScreenPathTextBox.Text.Trim();
            _project.SearchEnabled = _searchEnabledCheckBox.Checked;
            _project.CompressionEnabled = _compressionCheckBox.Checked;
            // Saving always turns password protection on; no control on this form reads or changes
            // this flag.
            _project.EnablePasswordProtection = true;
            // The list flag follows the export path: "   " gives false and is stored as "", while
            // any non-blank path gives true.
            _project.GeneratePasswordList = !string.IsNullOrWhiteSpace(_passwordListExportTextBox.Text);
            _project.PasswordListExportPath = _passwordListExportTextBox.Text.Trim();
            _project.RuntimeUi.ShowToolbar = _showToolbarCheckBox.Checked;
            _project.RuntimeUi.ShowStatusBar = _showStatusBarCheckBox.Checked;
            _project.RuntimeUi.ShowNavigationPane = _showNavigationPaneCheckBox.Checked;
            _project.RuntimeUi.ShowSearchPane = _showSearchPaneCheckBox.Checked;
            _project.RuntimeUi.InitialWindowWidth = (int)_windowWidthUpDown.Value;
            _project.RuntimeUi.InitialWindowHeight = (int)_windowHeightUpDown.Value;
            _project.RuntimeUi.Theme.AccentColorHtml = _accentColorTextBox.Text.Trim();
            _project.RuntimeUi.Theme.NavigationBackColorHtml = _navigationBackColorTextBox.Text.Trim();
            _project.RuntimeUi.Theme.ToolbarBackColorHtml = _toolbarBackColorTextBox.Text.Trim();
            _project.RuntimeUi.Theme.StatusBackColorHtml = _statusBackColorTextBox.Text.Trim();
            _project.Rebranding.ResellerName = _resellerNameTextBox.Text.Trim();
            _project.Rebranding.ResellerWebsite = _resellerWebsiteTextBox.Text.Trim();
            _project.Rebranding.ResellerEmail = _resellerEmailTextBox.Text.Trim();
            _project.Rebranding.PartnerCode = _partnerCodeTextBox.Text.Trim();

            // The blank new-entry row is skipped. Rows without a relative path are dropped, and an
            // order that is not a number becomes 0 through ParseInt.
            _project.TableOfContents = _tableOfContentsGrid.Rows.Cast<DataGridViewRow>()
                .Where(row => !row.IsNewRow)
                .Select(row => new TableOfContentsItem
                {
                    Order = ParseInt(row.Cells[0].Value, 0),
                    Title = Convert.ToString(row.Cells[1].Value),
                    RelativePath = Convert.ToString(row.Cells[2].Value)
                })
                .Where(item => !string.IsNullOrWhiteSpace(item.RelativePath))
                .ToList();

            // Rules are kept only when they have a non-blank id; label, password and notes may be
            // null when their cells are empty.
            _project.PasswordRules = _passwordRulesGrid.Rows.Cast<DataGridViewRow>()
                .Where(row => !row.IsNewRow)
                .Select(row => new PasswordRule
                {
                    Id = Convert.ToString(row.Cells[0].Value),
                    Label = Convert.ToString(row.Cells[1].Value),
                    Password = Convert.ToString(row.Cells[2].Value),
                    Notes = Convert.ToString(row.Cells[3].Value)
                })
                .Where(rule => !string.IsNullOrWhiteSpace(rule.Id))
                .ToList();

            // Ids are split on ';' or ',' and then trimmed, with blanks removed: "a; ;b,c" gives
            // "a", " ", "b", "c", which after trimming and filtering becomes a, b, c. Rows without
            // a relative path are dropped.
            _project.ProtectedPages = _protectedPagesGrid.Rows.Cast<DataGridViewRow>()
                .Where(row => !row.IsNewRow)
                .Select(row => new ProtectedPageRule
                {
                    RelativePath = Convert.ToString(row.Cells[0].Value),
                    SectionId = Convert.ToString(row.Cells[1].Value),
                    DisplayName = Convert.ToString(row.Cells[2].Value),
                    PasswordIds = (Convert.ToString(row.Cells[3].Value) ?? string.Empty)
                        .Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(id => id.Trim())
                        .Where(id => id.Length > 0)
                        .ToList()
                })
                .Where(page => !string.IsNullOrWhiteSpace(page.RelativePath))
                .ToList();
        }

        /// <summary>
        /// Null becomes "", which fails to parse, so null, "" and "abc" all return the fallback,
        /// while "12" returns 12.
        /// </summary>
        private static int ParseInt(object value, int fallback)
        {
            return int.TryParse(Convert.ToString(value), out var result) ? result : fallback;
        }

        /// <summary>
        /// Each string serves as both the column name and its header text. Users can add and delete
        /// rows, which is why readers of the grid skip the new-entry row.
        /// </summary>
        private static DataGridView CreateGrid(params string[] columns)
        {
            var grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                AllowUserToAddRows = true,
                AllowUserToDeleteRows = true
            };

            foreach (var column in columns)
            {
                grid.Columns.Add(column, column);
            }

            return grid;
        }

        /// <summary>
        /// Replaces every row. Each array must supply one value per column, in the grid's column
        /// order.
        /// </summary>
        private static void FillGrid(DataGridView grid, IEnumerable<object[]> rows)
        {
            grid.Rows.Clear();
            foreach (var row in rows)
            {
                grid.Rows.Add(row);
            }
        }

        /// <summary>
        /// The columns are a 170-pixel label, the input control stretched across the remaining
        /// width, and a 100-pixel slot for an optional browse button.
        /// </summary>
        private static TableLayoutPanel CreateFieldLayout()
        {
            return new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(16),
                ColumnCount = 3,
                AutoScroll = true,
                ColumnStyles =
                {
                    new ColumnStyle(SizeType.Absolute, 170),
                    new ColumnStyle(SizeType.Percent, 100),
                    new ColumnStyle(SizeType.Absolute, 100)
                }
            };
        }

        /// <summary>
        /// Adds 38-pixel row styles until the given row has one. For example, calling it with row 3
        /// on a fresh table adds four styles, for rows 0 to 3. It then places the label in column 0
        /// and the control in column 1.
        /// </summary>
        private static void AddField(TableLayoutPanel table, string label, Control control, int row)
        {
            while (table.RowStyles.Count <= row)
            {
                table.RowStyles.Add(new RowStyle(SizeType.Absolute, 38));
            }

            table.Controls.Add(new Label
            {
                Text = label,
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft
            }, 0, row);

            control.Dock = DockStyle.Fill;
            table.Controls.Add(control, 1, row);
        }

        /// <summary>
        /// The click handler captures the text box, the filter and the mode. The filter must use
        /// the FileDialog "description|pattern" form, or setting it throws.
        /// </summary>
        private void AddBrowseButton(TableLayoutPanel table, int row, TextBox textBox, string filter, bool save = false)
        {
            var button = new Button
            {
                Text = AppStrings.띒(),
                Width = 90,
                Dock = DockStyle.Fill
            };

            button.Click += (_, __) =>
            {
                if (save)
                {
                    using (var dialog = new SaveFileDialog { Filter = filter })
                    {
                        if (!string.IsNullOrWhiteSpace(textBox.Text))
                        {
                            // Only the file name is carried into the save dialog, so the folder of
                            // the current path is not preselected.
                            dialog.FileName = Path.GetFileName(textBox.Text);
                        }

                        if (dialog.ShowDialog(this) == DialogResult.OK)
                        {
                            textBox.Text = dialog.FileName;
                        }
                    }

                    return;
                }

                using (var open = new OpenFileDialog { Filter = filter })
                {
                    // The open dialog is prefilled with the full path only when that file exists.
                    if (!string.IsNullOrWhiteSpace(textBox.Text) && File.Exists(textBox.Text))
                    {
                        open.FileName = textBox.Text;
                    }

                    if (open.ShowDialog(this) == DialogResult.OK)
                    {
                        textBox.Text = open.FileName;
                    }
                }
            };

            table.Controls.Add(button, 2, row);
        }

        private void OnFormLoad(object sender, EventArgs e)
        {
            LoadProject();
        }

        /// <summary>
        /// The model is written before DialogResult is set, because setting it closes a modal form
        /// and the caller then reads the model.
        /// </summary>
        private void OnSaveClick(object sender, EventArgs e)
        {
            SaveProject();
            DialogResult = DialogResult.OK;
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void OnRefreshClick(object sender, EventArgs e)
        {
            RefreshSourceFiles();
        }

        /// <summary>
        /// Generation replaces every existing rule. Protected-page rows that name old ids are left
        /// unchanged.
        /// </summary>
        private void OnGeneratePasswordsClick(object sender, EventArgs e)
        {
            _passwordRulesGrid.Rows.Clear();
            foreach (var rule in _passwordService.GeneratePasswords(10, 10))
            {
                _passwordRulesGrid.Rows.Add(rule.Id, rule.Label, rule.Password, rule.Notes);
            }
        }
    }
}
