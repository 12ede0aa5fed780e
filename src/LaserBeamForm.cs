/*
 * Lays out a borderless camera page on a 1024 by 700 client area. It has a black 752 by 480
 * picture centred at x 136, a bar picture above it, a guidance picture, an Escape hint and a
 * centred button group. It neither sets the screen bounds nor uses a manual start position.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SPdriver
{
    /// <summary>
    /// Laser-beam wizard, pages 4 and 5: full-screen camera view with the beam bar picture.
    /// SP3 places every control, adds the edge targets and labels, sets the texts and
    /// handles the buttons and Escape.
    /// </summary>
    public class LaserBeamForm : Form
    {
        public LaserBeamForm()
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
        /// btn_Exit shares btn_Next's position and starts hidden, so showing one in place of the
        /// other keeps the layout. pictureBoxBar auto-sizes to its image, so 200 by 60 is only its
        /// starting size.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pictureBoxLaser = new System.Windows.Forms.PictureBox();
            this.pictureBoxBar = new System.Windows.Forms.PictureBox();
            this.pictureBoxGuidance = new System.Windows.Forms.PictureBox();
            this.labelExit = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btn_Previous = new System.Windows.Forms.Button();
            this.btn_Next = new System.Windows.Forms.Button();
            this.btn_Exit = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLaser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxGuidance)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            //
            // pictureBoxLaser
            //
            this.pictureBoxLaser.BackColor = System.Drawing.Color.Black;
            this.pictureBoxLaser.Location = new System.Drawing.Point(136, 120);
            this.pictureBoxLaser.Name = "pictureBoxLaser";
            this.pictureBoxLaser.Size = new System.Drawing.Size(752, 480);
            this.pictureBoxLaser.TabIndex = 0;
            this.pictureBoxLaser.TabStop = false;
            //
            // pictureBoxBar
            //
            this.pictureBoxBar.Location = new System.Drawing.Point(412, 30);
            this.pictureBoxBar.Name = "pictureBoxBar";
            this.pictureBoxBar.Size = new System.Drawing.Size(200, 60);
            this.pictureBoxBar.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxBar.TabIndex = 1;
            this.pictureBoxBar.TabStop = false;
            //
            // pictureBoxGuidance
            //
            this.pictureBoxGuidance.Location = new System.Drawing.Point(120, 10);
            this.pictureBoxGuidance.Name = "pictureBoxGuidance";
            this.pictureBoxGuidance.Size = new System.Drawing.Size(196, 100);
            this.pictureBoxGuidance.TabIndex = 2;
            this.pictureBoxGuidance.TabStop = false;
            //
            // labelExit
            //
            this.labelExit.AutoSize = true;
            this.labelExit.Font = new System.Drawing.Font("Arial", 10F);
            this.labelExit.Location = new System.Drawing.Point(136, 605);
            this.labelExit.Name = "labelExit";
            this.labelExit.Size = new System.Drawing.Size(113, 16);
            this.labelExit.TabIndex = 3;
            this.labelExit.Text = "Press Esc to exit.";
            //
            // groupBox1
            //
            this.groupBox1.Controls.Add(this.btn_Previous);
            this.groupBox1.Controls.Add(this.btn_Next);
            this.groupBox1.Controls.Add(this.btn_Exit);
            this.groupBox1.Location = new System.Drawing.Point(362, 625);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(300, 60);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            //
            // btn_Previous
            //
            this.btn_Previous.Location = new System.Drawing.Point(20, 20);
            this.btn_Previous.Name = "btn_Previous";
            this.btn_Previous.Size = new System.Drawing.Size(120, 30);
            this.btn_Previous.TabIndex = 0;
            this.btn_Previous.Text = "Previous";
            this.btn_Previous.UseVisualStyleBackColor = true;
            //
            // btn_Next
            //
            this.btn_Next.Location = new System.Drawing.Point(160, 20);
            this.btn_Next.Name = "btn_Next";
            this.btn_Next.Size = new System.Drawing.Size(120, 30);
            this.btn_Next.TabIndex = 1;
            this.btn_Next.Text = "Next";
            this.btn_Next.UseVisualStyleBackColor = true;
            //
            // btn_Exit
            //
            this.btn_Exit.Location = new System.Drawing.Point(160, 20);
            this.btn_Exit.Name = "btn_Exit";
            this.btn_Exit.Size = new System.Drawing.Size(120, 30);
            this.btn_Exit.TabIndex = 2;
            this.btn_Exit.Text = "Exit";
            this.btn_Exit.UseVisualStyleBackColor = true;
            this.btn_Exit.Visible = false;
            //
            // textBox1 (frame counter for debugging, kept hidden)
            //
            this.textBox1.Location = new System.Drawing.Point(10, 10);
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(60, 20);
            this.textBox1.TabIndex = 5;
            this.textBox1.Visible = false;
            //
            // LaserBeamForm
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1024, 700);
            this.Controls.Add(this.pictureBoxLaser);
            this.Controls.Add(this.pictureBoxBar);
            this.Controls.Add(this.pictureBoxGuidance);
            this.Controls.Add(this.labelExit);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.textBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "LaserBeamForm";
            this.ShowInTaskbar = false;
            this.Text = "Laser beam adjustment";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLaser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxGuidance)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public System.Windows.Forms.PictureBox pictureBoxLaser;
        public System.Windows.Forms.PictureBox pictureBoxBar;
        public System.Windows.Forms.PictureBox pictureBoxGuidance;
        public System.Windows.Forms.Label labelExit;
        public System.Windows.Forms.GroupBox groupBox1;
        public System.Windows.Forms.Button btn_Previous;
        public System.Windows.Forms.Button btn_Next;
        public System.Windows.Forms.Button btn_Exit;
        public System.Windows.Forms.TextBox textBox1;
    }
}
