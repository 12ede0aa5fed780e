/*
 * Lays out the sensitivity window only: a black picture box, a 1..10 trackbar with a value label
 * that starts at "1", and an Exit button; the form attaches no event handlers itself, and its
 * controls are public fields.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SPdriver
{
    /// <summary>
    /// Sensitivity dialog: camera drawing of the mask and a 1..10 slider.
    /// </summary>
    public class ThresholdForm : Form
    {
        public ThresholdForm()
        {
            InitializeComponent();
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

        /// <summary>
        /// LargeChange of 1 makes the page keys move the slider one level at a time.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.ThresholdtrackBar = new System.Windows.Forms.TrackBar();
            this.label2 = new System.Windows.Forms.Label();
            this.btn_Threshold_Exit = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ThresholdtrackBar)).BeginInit();
            this.SuspendLayout();
            //
            // pictureBox1
            //
            this.pictureBox1.BackColor = System.Drawing.Color.Black;
            this.pictureBox1.Location = new System.Drawing.Point(12, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(752, 480);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 512);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(57, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Sensitivity:";
            //
            // ThresholdtrackBar
            //
            this.ThresholdtrackBar.LargeChange = 1;
            this.ThresholdtrackBar.Location = new System.Drawing.Point(120, 500);
            this.ThresholdtrackBar.Minimum = 1;
            this.ThresholdtrackBar.Maximum = 10;
            this.ThresholdtrackBar.Name = "ThresholdtrackBar";
            this.ThresholdtrackBar.Size = new System.Drawing.Size(460, 45);
            this.ThresholdtrackBar.TabIndex = 2;
            this.ThresholdtrackBar.Value = 1;
            //
            // label2
            //
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(590, 512);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(13, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "1";
            //
            // btn_Threshold_Exit
            //
            this.btn_Threshold_Exit.Location = new System.Drawing.Point(664, 505);
            this.btn_Threshold_Exit.Name = "btn_Threshold_Exit";
            this.btn_Threshold_Exit.Size = new System.Drawing.Size(100, 28);
            this.btn_Threshold_Exit.TabIndex = 4;
            this.btn_Threshold_Exit.Text = "Exit";
            this.btn_Threshold_Exit.UseVisualStyleBackColor = true;
            //
            // ThresholdForm
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(776, 550);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ThresholdtrackBar);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btn_Threshold_Exit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "ThresholdForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Sensitivity";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ThresholdtrackBar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public System.Windows.Forms.PictureBox pictureBox1;
        public System.Windows.Forms.Label label1;
        public System.Windows.Forms.TrackBar ThresholdtrackBar;
        public System.Windows.Forms.Label label2;
        public System.Windows.Forms.Button btn_Threshold_Exit;
    }
}
