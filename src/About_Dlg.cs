/*
 * Shows a fixed About dialog whose label text comes from SP3.firmwareValue when the dialog is
 * built. Its OK button is both the AcceptButton and a DialogResult.OK button, so Enter or a click
 * ends a modal ShowDialog call.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SPdriver
{
    /// <summary>
    /// About box: shows the firmware version SP3 reads just before ShowDialog.
    /// </summary>
    public class About_Dlg : Form
    {
        public About_Dlg()
        {
            InitializeComponent();
            // This must come after InitializeComponent, because labelFirmware is null until then.
            // It replaces the designer's placeholder text.
            labelFirmware.Text = SP3.firmwareValue;
        }

        #region Windows Form Designer generated code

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
            this.components = new System.ComponentModel.Container();
            this.labelFirmware = new System.Windows.Forms.Label();
            this.btn_OK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // labelFirmware
            //
            this.labelFirmware.AutoSize = true;
            this.labelFirmware.Location = new System.Drawing.Point(20, 25);
            this.labelFirmware.Name = "labelFirmware";
            this.labelFirmware.Size = new System.Drawing.Size(100, 13);
            this.labelFirmware.TabIndex = 0;
            this.labelFirmware.Text = "Firmware version:";
            //
            // btn_OK
            //
            this.btn_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btn_OK.Location = new System.Drawing.Point(225, 70);
            this.btn_OK.Name = "btn_OK";
            this.btn_OK.Size = new System.Drawing.Size(75, 25);
            this.btn_OK.TabIndex = 1;
            this.btn_OK.Text = "OK";
            this.btn_OK.UseVisualStyleBackColor = true;
            //
            // About_Dlg
            //
            this.AcceptButton = this.btn_OK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(320, 110);
            this.Controls.Add(this.labelFirmware);
            this.Controls.Add(this.btn_OK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.ControlBox = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "About_Dlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "About";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label labelFirmware;
        public System.Windows.Forms.Button btn_OK;
    }
}
