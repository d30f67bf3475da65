namespace SampleApp
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.unlicensedProductLabel = new System.Windows.Forms.Label();
            this.licensedPanel = new System.Windows.Forms.Panel();
            this.productNumberTextBox = new System.Windows.Forms.TextBox();
            this.licensedToTextBox = new System.Windows.Forms.TextBox();
            this.productNumberLabel = new System.Windows.Forms.Label();
            this.licensedToLabel = new System.Windows.Forms.Label();
            this.limitedFunctionButton = new System.Windows.Forms.Button();
            this.activateButton = new System.Windows.Forms.Button();
            this.unlicensedPanel = new System.Windows.Forms.Panel();
            this.expireLabel = new System.Windows.Forms.Label();
            this.licensedPanel.SuspendLayout();
            this.unlicensedPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // unlicensedProductLabel
            // 
            this.unlicensedProductLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.unlicensedProductLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.unlicensedProductLabel.Location = new System.Drawing.Point(12, 9);
            this.unlicensedProductLabel.Name = "unlicensedProductLabel";
            this.unlicensedProductLabel.Size = new System.Drawing.Size(342, 17);
            this.unlicensedProductLabel.TabIndex = 0;
            this.unlicensedProductLabel.Text = "This product is unlicensed.";
            // 
            // licensedPanel
            // 
            this.licensedPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.licensedPanel.Controls.Add(this.productNumberTextBox);
            this.licensedPanel.Controls.Add(this.licensedToTextBox);
            this.licensedPanel.Controls.Add(this.productNumberLabel);
            this.licensedPanel.Controls.Add(this.licensedToLabel);
            this.licensedPanel.Location = new System.Drawing.Point(0, 0);
            this.licensedPanel.Name = "licensedPanel";
            this.licensedPanel.Size = new System.Drawing.Size(366, 117);
            this.licensedPanel.TabIndex = 1;
            // 
            // productNumberTextBox
            // 
            this.productNumberTextBox.Location = new System.Drawing.Point(15, 69);
            this.productNumberTextBox.Multiline = true;
            this.productNumberTextBox.Name = "productNumberTextBox";
            this.productNumberTextBox.Size = new System.Drawing.Size(339, 45);
            this.productNumberTextBox.TabIndex = 4;
            // 
            // licensedToTextBox
            // 
            this.licensedToTextBox.BackColor = System.Drawing.Color.White;
            this.licensedToTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.licensedToTextBox.Location = new System.Drawing.Point(12, 25);
            this.licensedToTextBox.Name = "licensedToTextBox";
            this.licensedToTextBox.ReadOnly = true;
            this.licensedToTextBox.Size = new System.Drawing.Size(342, 13);
            this.licensedToTextBox.TabIndex = 3;
            // 
            // productNumberLabel
            // 
            this.productNumberLabel.AutoSize = true;
            this.productNumberLabel.Location = new System.Drawing.Point(12, 52);
            this.productNumberLabel.Name = "productNumberLabel";
            this.productNumberLabel.Size = new System.Drawing.Size(87, 13);
            this.productNumberLabel.TabIndex = 2;
            this.productNumberLabel.Text = "Product Number:";
            // 
            // licensedToLabel
            // 
            this.licensedToLabel.AutoSize = true;
            this.licensedToLabel.Location = new System.Drawing.Point(12, 9);
            this.licensedToLabel.Name = "licensedToLabel";
            this.licensedToLabel.Size = new System.Drawing.Size(133, 13);
            this.licensedToLabel.TabIndex = 0;
            this.licensedToLabel.Text = "This product is licensed to:";
            // 
            // limitedFunctionButton
            // 
            this.limitedFunctionButton.Location = new System.Drawing.Point(15, 124);
            this.limitedFunctionButton.Name = "limitedFunctionButton";
            this.limitedFunctionButton.Size = new System.Drawing.Size(339, 23);
            this.limitedFunctionButton.TabIndex = 2;
            this.limitedFunctionButton.Text = "Limited function";
            this.limitedFunctionButton.UseVisualStyleBackColor = true;
            this.limitedFunctionButton.Click += new System.EventHandler(this.limitedFunctionButton_Click);
            // 
            // activateButton
            // 
            this.activateButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.activateButton.Location = new System.Drawing.Point(132, 170);
            this.activateButton.Name = "activateButton";
            this.activateButton.Size = new System.Drawing.Size(102, 23);
            this.activateButton.TabIndex = 3;
            this.activateButton.Text = "Activate me";
            this.activateButton.UseVisualStyleBackColor = true;
            this.activateButton.Click += new System.EventHandler(this.activateButton_Click);
            // 
            // unlicensedPanel
            // 
            this.unlicensedPanel.Controls.Add(this.expireLabel);
            this.unlicensedPanel.Controls.Add(this.unlicensedProductLabel);
            this.unlicensedPanel.Location = new System.Drawing.Point(0, 0);
            this.unlicensedPanel.Name = "unlicensedPanel";
            this.unlicensedPanel.Size = new System.Drawing.Size(366, 118);
            this.unlicensedPanel.TabIndex = 4;
            // 
            // expireLabel
            // 
            this.expireLabel.AutoSize = true;
            this.expireLabel.Location = new System.Drawing.Point(15, 36);
            this.expireLabel.Name = "expireLabel";
            this.expireLabel.Size = new System.Drawing.Size(35, 13);
            this.expireLabel.TabIndex = 1;
            this.expireLabel.Text = "label2";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(366, 205);
            this.Controls.Add(this.unlicensedPanel);
            this.Controls.Add(this.activateButton);
            this.Controls.Add(this.limitedFunctionButton);
            this.Controls.Add(this.licensedPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.Text = "Sample application";
            this.licensedPanel.ResumeLayout(false);
            this.licensedPanel.PerformLayout();
            this.unlicensedPanel.ResumeLayout(false);
            this.unlicensedPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label unlicensedProductLabel;
        private System.Windows.Forms.Panel licensedPanel;
        private System.Windows.Forms.TextBox productNumberTextBox;
        private System.Windows.Forms.TextBox licensedToTextBox;
        private System.Windows.Forms.Label productNumberLabel;
        private System.Windows.Forms.Label licensedToLabel;
        private System.Windows.Forms.Button limitedFunctionButton;
        private System.Windows.Forms.Button activateButton;
        private System.Windows.Forms.Panel unlicensedPanel;
        private System.Windows.Forms.Label expireLabel;
    }
}
