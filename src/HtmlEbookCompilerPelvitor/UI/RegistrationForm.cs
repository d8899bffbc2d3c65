/*
 * Registration dialog laid out as a two-column table: labels on the left in a fixed 140-pixel
 * column, fields on the right taking the rest, and one message row spanning both. The computer
 * code is read once from the licensing state when the dialog is built. Register sends the key and
 * the customer details to LicensingService.ActivateLicense and shows its message; a failed
 * activation keeps the dialog open for another try.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using HtmlEbookCompilerPelvitor.Models;
using HtmlEbookCompilerPelvitor.Services;

namespace HtmlEbookCompilerPelvitor.UI
{
    /// <summary>
    /// Shows the computer code that a licence key is bought for, and activates a key with the
    /// customer's details. It closes only when the activation succeeds.
    /// </summary>
    public sealed class RegistrationForm : Form
    {
        private readonly LicensingService _licensingService;
        private readonly TextBox _computerCodeBox = new TextBox { ReadOnly = true };
        private readonly TextBox _licenseKeyBox = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical };
        private readonly TextBox _customerNameBox = new TextBox();
        private readonly TextBox _companyNameBox = new TextBox();
        private readonly TextBox _emailBox = new TextBox();
        private readonly TextBox _purchaseDateBox = new TextBox();
        private readonly Label _messageLabel = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };

        public RegistrationForm(LicensingService licensingService)
        {
            _licensingService = licensingService;
            Text = UiStrings.RegistrationTitle();
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(560, 400);
            _computerCodeBox.Text = _licensingService.GetRuntimeState().MachineIdentity.ComputerCode;

            var panel = new TableLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(16), ColumnCount = 2 };
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 140F));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            AddRow(panel, UiStrings.RegistrationComputerCode(), _computerCodeBox, 32F);
            AddRow(panel, UiStrings.RegistrationLicenseKey(), _licenseKeyBox, 110F);
            AddRow(panel, UiStrings.RegistrationCustomerName(), _customerNameBox, 32F);
            AddRow(panel, UiStrings.RegistrationCompanyName(), _companyNameBox, 32F);
            AddRow(panel, UiStrings.RegistrationEmail(), _emailBox, 32F);
            AddRow(panel, UiStrings.RegistrationPurchaseDate(), _purchaseDateBox, 32F);
            // After the six field rows, this percent row takes the remaining height; its index,
            // RowStyles.Count - 1 = 6, is where the message label goes.
            panel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            panel.Controls.Add(_messageLabel, 0, panel.RowStyles.Count - 1);
            panel.SetColumnSpan(_messageLabel, 2);

            var footer = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 48, Padding = new Padding(12), FlowDirection = FlowDirection.RightToLeft };
            var register = new Button { Text = UiStrings.RegistrationRegisterButton(), Width = 100 };
            register.Click += OnRegisterClick;
            // A button with a DialogResult closes the modal dialog on click without any handler.
            var close = new Button { Text = UiStrings.RegistrationCloseButton(), Width = 100, DialogResult = DialogResult.Cancel };
            // In a right-to-left flow the first control added sits at the right edge, so Close is
            // rightmost with Register to its left.
            footer.Controls.Add(close);
            footer.Controls.Add(register);
            // Docking is applied from the last added control back, so the footer takes the bottom
            // first and the table fills what is left.
            Controls.Add(panel);
            Controls.Add(footer);
        }

        private static void AddRow(TableLayoutPanel panel, string labelText, Control control, float height)
        {
            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, height));
            // The new style is the last one, so its index is the new row's number: the first call
            // gives row 0.
            var row = panel.RowStyles.Count - 1;
            panel.Controls.Add(new Label { Text = labelText, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft }, 0, row);
            control.Dock = DockStyle.Fill;
            panel.Controls.Add(control, 1, row);
        }

        private void OnRegisterClick(object sender, EventArgs e)
        {
            // Only the customer details are trimmed; the key text is passed exactly as typed.
            var result = _licensingService.ActivateLicense(_licenseKeyBox.Text, new CustomerInfo
            {
                CustomerName = _customerNameBox.Text.Trim(),
                CompanyName = _companyNameBox.Text.Trim(),
                Email = _emailBox.Text.Trim(),
                PurchaseDate = _purchaseDateBox.Text.Trim()
            });
            _messageLabel.Text = result.Message;
            if (result.Success)
            {
                MessageBox.Show(this, result.Message, Text);
                // Setting DialogResult on a form shown with ShowDialog closes it and returns OK to
                // the caller.
                DialogResult = DialogResult.OK;
            }
        }
    }
}
