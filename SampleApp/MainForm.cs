using System;
using System.IO;
using System.Windows.Forms;
using Bellarix.Licensing;
using System.ComponentModel;
using System.Diagnostics;

namespace SampleApp
{
    public partial class MainForm : Form
    {
        private AsyncOperation asyncOperation = null;

        public MainForm()
        {
            InitializeComponent();

            // Update the UI controls based on license status.
            UpdateFormStates();
        }

        private void UpdateFormStates()
        {
            // A new handler is created on every call, so the license state is read again after the
            // activator exits.
            LicenseHandler licenseHandler = new LicenseHandler(Program.ApplicationId);

            unlicensedPanel.Visible = !licenseHandler.IsActivated;
            licensedPanel.Visible = licenseHandler.IsActivated;

            // Update activate button text and panel content visibility.
            if (!licenseHandler.IsActivated)
            {
                // Client side easy trial implementation.
                activateButton.Text = "Activate product...";

                // Calculate trial time.
                TimeSpan daysPassed = DateTime.Now.Subtract(licenseHandler.GetInstallationTime());
                // The result is rounded, not truncated: 10.2 days since installation gives 19.8,
                // shown as 20; 29.6 days gives 0.4, rounded to 0, which counts as expired.
                int daysLeft = (int)Math.Round(30d - daysPassed.TotalDays);

                // Show days left or ask to close.
                if (daysLeft <= 0)
                {
                    // Declining exits the application. Accepting starts the activator and returns
                    // without waiting for it.
                    if (MessageBox.Show(this, "This product has expired. Do you want to activate it now?", "Expired", MessageBoxButtons.YesNo) == DialogResult.Yes)
                        ActivateProgram();
                    else
                        Application.Exit();
                }
                else
                {
                    expireLabel.Text = string.Format("{0} days left to expire", daysLeft);
                }
            }
            else
            {
                // Show licensed user name and license number.
                activateButton.Text = "Delete activation";
                licensedToTextBox.Text = licenseHandler.RegisteredToName;
                productNumberTextBox.Text = string.Format("SAMPLEAPP01 {0}", licenseHandler.ProductNumber);
            }
        }

        // Runs LicenseActivator.exe from the application directory.
        private void ActivateProgram()
        {
            // Start the LicenseActivator.exe program that is located in the same directory with the executing program...
            Process registrationProcess = new Process();
            // The path is built from the module's location, not the working directory.
            registrationProcess.StartInfo.FileName = Path.Combine(
                        Path.GetDirectoryName(GetType().Module.FullyQualifiedName),
                        "LicenseActivator.exe"); // Fool proof for finding exe.
            // Without this the Exited event is never raised and the form would not refresh after
            // activation.
            registrationProcess.EnableRaisingEvents = true;
            registrationProcess.Exited += new EventHandler(registrationProcess_Exited);
            // The operation captures the UI thread's synchronization context here, so it must be
            // created on the UI thread and before Start, or Exited could fire with no operation to
            // post through.
            asyncOperation = AsyncOperationManager.CreateOperation(null); // Create operation to update ui.
            registrationProcess.Start();
        }

        private void registrationProcess_Exited(object sender, EventArgs e)
        {
            // Exited is raised on a worker thread, so the refresh is posted back to the thread
            // that created the operation.
            asyncOperation.Post(userData => UpdateFormStates(), null); // Update ui on proper thread.
        }

        // Shows a message box based on license status.
        private void limitedFunctionButton_Click(object sender, EventArgs e)
        {
            LicenseHandler licenseHandler = new LicenseHandler(Program.ApplicationId);

            // Checking if you've licensed this program already...
            if (!licenseHandler.IsActivated)
            {
                // Code to execute if you haven't licensed your application.
                MessageBox.Show("This function is unavailable because this is an unlicensed product");
            }
            else
            {
                // This part of the application is licensensed product.
                MessageBox.Show("You can call this method now, because you have already licensed this product");
            }
        }

        // Clears any current license from the local computer and updates the application state,
        // or starts the activation when the product is not activated.
        private void activateButton_Click(object sender, EventArgs e)
        {
            LicenseHandler licenseHandler = new LicenseHandler(Program.ApplicationId);

            if (licenseHandler.IsActivated)
            {
                // Remove the license key.
                licenseHandler.DeleteCurrentLicense();
                // Deletion happens in this process, so the form can be refreshed right away
                // without waiting for an exit event.
                UpdateFormStates();
                return;
            }

            ActivateProgram();
        }
    }
}
