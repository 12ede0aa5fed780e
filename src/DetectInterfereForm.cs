/*
 * Shows a topmost popup with no control box. Callers set the Label_Warning text before showing it.
 * The timer is 2000 ms, so the popup closes itself about two seconds after it appears, and nothing
 * in it takes user input.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SPdriver
{
    /// <summary>
    /// Small message popup. Once shown, timer1 runs and its first tick closes the form,
    /// so a ShowDialog call returns by itself.
    /// </summary>
    public class DetectInterfereForm : Form
    {
        public DetectInterfereForm()
        {
            InitializeComponent();
        }

        private void DetectInterfereForm_Shown(object sender, EventArgs e)
        {
            // Starting the timer on Shown, not in the constructor, counts the two seconds from
            // when the popup is visible.
            timer1.Start();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Stopping the timer first keeps a later tick from calling Close again while the form
            // is closing.
            timer1.Stop();
            Close();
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
            this.Label_Warning = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            //
            // Label_Warning
            //
            this.Label_Warning.AutoSize = true;
            this.Label_Warning.Font = new System.Drawing.Font("Arial", 10F);
            this.Label_Warning.Location = new System.Drawing.Point(20, 40);
            this.Label_Warning.Name = "Label_Warning";
            this.Label_Warning.Size = new System.Drawing.Size(0, 16);
            this.Label_Warning.TabIndex = 0;
            //
            // timer1
            //
            this.timer1.Interval = 2000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            //
            // DetectInterfereForm
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(384, 112);
            this.ControlBox = false;
            this.Controls.Add(this.Label_Warning);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "DetectInterfereForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.Shown += new System.EventHandler(this.DetectInterfereForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public System.Windows.Forms.Label Label_Warning;
        public System.Windows.Forms.Timer timer1;
    }
}
