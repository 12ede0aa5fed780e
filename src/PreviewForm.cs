/*
 * Builds a fixed preview window: a 752x480 black picture box, a shutter checkbox, mask and laser
 * buttons, a read-only warning box with a detect button, and an exit button. The form attaches no
 * event handlers of its own, so outside code must wire every control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SPdriver
{
    /// <summary>
    /// Camera preview window. SP3 fills pictureBox1 and paints its own overlay on it from the
    /// static corner points below.
    /// </summary>
    public class PreviewForm : Form
    {
        #region Overlay points set by SP3

        // Calibration corners, camera coordinates divided by 8.
        public static Point srcp0, srcp1, srcp2, srcp3;
        // Active-area polygon, divided by 8.
        public static Point Rsrcp0, Rsrcp1, Rsrcp2, Rsrcp3;
        // True when the overlay is to be drawn.
        public static bool Showflag;

        #endregion

        public PreviewForm()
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
        /// AutoScaleMode is None and the border is fixed, so every position and size stays in exact
        /// pixels whatever the system font.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.ShuttercheckBox = new System.Windows.Forms.CheckBox();
            this.btn_SetMask = new System.Windows.Forms.Button();
            this.btn_SetLaserBeam = new System.Windows.Forms.Button();
            this.richTextBox_Warrning = new System.Windows.Forms.RichTextBox();
            this.Msg_Detect = new System.Windows.Forms.Button();
            this.btn_Exit = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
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
            // ShuttercheckBox
            //
            this.ShuttercheckBox.AutoSize = true;
            this.ShuttercheckBox.Location = new System.Drawing.Point(12, 503);
            this.ShuttercheckBox.Name = "ShuttercheckBox";
            this.ShuttercheckBox.Size = new System.Drawing.Size(100, 17);
            this.ShuttercheckBox.TabIndex = 1;
            this.ShuttercheckBox.Text = "IR shutter open";
            this.ShuttercheckBox.UseVisualStyleBackColor = true;
            //
            // btn_SetMask
            //
            this.btn_SetMask.Location = new System.Drawing.Point(534, 500);
            this.btn_SetMask.Name = "btn_SetMask";
            this.btn_SetMask.Size = new System.Drawing.Size(110, 23);
            this.btn_SetMask.TabIndex = 2;
            this.btn_SetMask.Text = "Set mask";
            this.btn_SetMask.UseVisualStyleBackColor = true;
            //
            // btn_SetLaserBeam
            //
            this.btn_SetLaserBeam.Location = new System.Drawing.Point(654, 500);
            this.btn_SetLaserBeam.Name = "btn_SetLaserBeam";
            this.btn_SetLaserBeam.Size = new System.Drawing.Size(110, 23);
            this.btn_SetLaserBeam.TabIndex = 3;
            this.btn_SetLaserBeam.Text = "Laser beam";
            this.btn_SetLaserBeam.UseVisualStyleBackColor = true;
            //
            // richTextBox_Warrning
            //
            this.richTextBox_Warrning.Location = new System.Drawing.Point(12, 531);
            this.richTextBox_Warrning.Name = "richTextBox_Warrning";
            this.richTextBox_Warrning.ReadOnly = true;
            this.richTextBox_Warrning.Size = new System.Drawing.Size(622, 60);
            this.richTextBox_Warrning.TabIndex = 4;
            this.richTextBox_Warrning.TabStop = false;
            this.richTextBox_Warrning.Text = "The camera was not detected. Check its USB cable, then press Detect again to restart the driver.";
            //
            // Msg_Detect
            //
            this.Msg_Detect.Location = new System.Drawing.Point(644, 531);
            this.Msg_Detect.Name = "Msg_Detect";
            this.Msg_Detect.Size = new System.Drawing.Size(120, 60);
            this.Msg_Detect.TabIndex = 5;
            this.Msg_Detect.Text = "Detect again";
            this.Msg_Detect.UseVisualStyleBackColor = true;
            //
            // btn_Exit
            //
            this.btn_Exit.Location = new System.Drawing.Point(12, 599);
            this.btn_Exit.Name = "btn_Exit";
            this.btn_Exit.Size = new System.Drawing.Size(752, 23);
            this.btn_Exit.TabIndex = 6;
            this.btn_Exit.Text = "Exit";
            this.btn_Exit.UseVisualStyleBackColor = true;
            //
            // PreviewForm
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(776, 634);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.ShuttercheckBox);
            this.Controls.Add(this.btn_SetMask);
            this.Controls.Add(this.btn_SetLaserBeam);
            this.Controls.Add(this.richTextBox_Warrning);
            this.Controls.Add(this.Msg_Detect);
            this.Controls.Add(this.btn_Exit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "PreviewForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Preview";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Public so outside code can set images and attach handlers.
        /// </summary>
        public System.Windows.Forms.PictureBox pictureBox1;
        public System.Windows.Forms.CheckBox ShuttercheckBox;
        public System.Windows.Forms.Button btn_SetMask;
        public System.Windows.Forms.Button btn_SetLaserBeam;
        public System.Windows.Forms.RichTextBox richTextBox_Warrning;
        public System.Windows.Forms.Button Msg_Detect;
        public System.Windows.Forms.Button btn_Exit;
    }
}
