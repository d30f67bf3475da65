// Stand-in for LicenseActivator.exe, the licensing product's activation program:
// activates SampleApp's product with a name and an activation code.
using System;
using System.Drawing;
using System.Windows.Forms;
using Bellarix.Licensing;

namespace LicenseActivator
{
    public class ActivatorForm : Form
    {
        // SampleApp's product ID (Program.ApplicationId).
        private static readonly Guid ProductId = new Guid("5b0c7e2a-93d4-4f61-a8e5-2c7f1d39b604");

        private TextBox registeredToTextBox = new TextBox();
        private TextBox activationCodeTextBox = new TextBox();
        private Button activateButton = new Button();

        public ActivatorForm()
        {
            Label registeredToLabel = new Label() { Text = "Registered to:", Location = new Point(12, 15), AutoSize = true };
            Label activationCodeLabel = new Label() { Text = "Activation code:", Location = new Point(12, 45), AutoSize = true };
            this.registeredToTextBox.Location = new Point(110, 12);
            this.registeredToTextBox.Size = new Size(240, 20);
            this.activationCodeTextBox.Location = new Point(110, 42);
            this.activationCodeTextBox.Size = new Size(240, 20);
            this.activateButton.Location = new Point(275, 75);
            this.activateButton.Text = "Activate";
            this.activateButton.Click += new EventHandler(this.activateButton_Click);
            this.Controls.AddRange(new Control[] { registeredToLabel, this.registeredToTextBox, activationCodeLabel, this.activationCodeTextBox, this.activateButton });
            this.AcceptButton = this.activateButton;
            this.ClientSize = new Size(366, 110);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Text = "License activator";
        }

        private void activateButton_Click(object sender, EventArgs e)
        {
            LicenseHandler licenseHandler = new LicenseHandler(ProductId);

            if (licenseHandler.Activate(registeredToTextBox.Text, activationCodeTextBox.Text))
            {
                MessageBox.Show(this, "The product has been activated.", "Activation");
                Close();
            }
            else
            {
                MessageBox.Show(this, "The activation code is not valid. The product was not activated.", "Activation");
            }
        }

        [STAThread]
        static void Main()
        {
            Application.Run(new ActivatorForm());
        }
    }
}
