/*
 * Builds a borderless full-screen page with a framed 800 by 450 panel. Two 370-wide labels run
 * across the top and three 240-wide labels sit below them, with Previous and Next buttons and an
 * Escape hint under the panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SPdriver
{
    /// <summary>
    /// Laser-beam wizard, page 3: turning direction and the halo check. Full screen; SP3
    /// centres panelguide and labelExit, sets the texts and handles the buttons and Escape.
    /// </summary>
    public class Page3Form : Form
    {
        public Page3Form()
        {
            // This must come before the Bounds assignment, or the designer's ClientSize of 1024 by
            // 600 would overwrite the screen size.
            InitializeComponent();
            // Cover the screen also where no window manager maximises the form.
            Bounds = Screen.PrimaryScreen.Bounds;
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
        /// The top labels span y 20 to 120 and the lower ones y 140 to 370, leaving room for the
        /// buttons at y 400. labelExit at y 530 sits 20 below the panel's bottom edge at 510.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelguide = new System.Windows.Forms.Panel();
            this.labelP3CC = new System.Windows.Forms.Label();
            this.labelP3C = new System.Windows.Forms.Label();
            this.labelP3HE = new System.Windows.Forms.Label();
            this.labelP3NH = new System.Windows.Forms.Label();
            this.labelP3GA = new System.Windows.Forms.Label();
            this.buttonprevious = new System.Windows.Forms.Button();
            this.buttonNext = new System.Windows.Forms.Button();
            this.labelExit = new System.Windows.Forms.Label();
            this.panelguide.SuspendLayout();
            this.SuspendLayout();
            //
            // panelguide
            //
            this.panelguide.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelguide.Controls.Add(this.labelP3CC);
            this.panelguide.Controls.Add(this.labelP3C);
            this.panelguide.Controls.Add(this.labelP3HE);
            this.panelguide.Controls.Add(this.labelP3NH);
            this.panelguide.Controls.Add(this.labelP3GA);
            this.panelguide.Controls.Add(this.buttonprevious);
            this.panelguide.Controls.Add(this.buttonNext);
            this.panelguide.Location = new System.Drawing.Point(112, 60);
            this.panelguide.Name = "panelguide";
            this.panelguide.Size = new System.Drawing.Size(800, 450);
            this.panelguide.TabIndex = 0;
            //
            // labelP3CC
            //
            this.labelP3CC.Font = new System.Drawing.Font("Arial", 11F);
            this.labelP3CC.Location = new System.Drawing.Point(20, 20);
            this.labelP3CC.Name = "labelP3CC";
            this.labelP3CC.Size = new System.Drawing.Size(370, 100);
            this.labelP3CC.TabIndex = 0;
            //
            // labelP3C
            //
            this.labelP3C.Font = new System.Drawing.Font("Arial", 11F);
            this.labelP3C.Location = new System.Drawing.Point(410, 20);
            this.labelP3C.Name = "labelP3C";
            this.labelP3C.Size = new System.Drawing.Size(370, 100);
            this.labelP3C.TabIndex = 1;
            //
            // labelP3HE
            //
            this.labelP3HE.Font = new System.Drawing.Font("Arial", 11F);
            this.labelP3HE.Location = new System.Drawing.Point(20, 140);
            this.labelP3HE.Name = "labelP3HE";
            this.labelP3HE.Size = new System.Drawing.Size(240, 230);
            this.labelP3HE.TabIndex = 2;
            //
            // labelP3NH
            //
            this.labelP3NH.Font = new System.Drawing.Font("Arial", 11F);
            this.labelP3NH.Location = new System.Drawing.Point(280, 140);
            this.labelP3NH.Name = "labelP3NH";
            this.labelP3NH.Size = new System.Drawing.Size(240, 230);
            this.labelP3NH.TabIndex = 3;
            //
            // labelP3GA
            //
            this.labelP3GA.Font = new System.Drawing.Font("Arial", 11F);
            this.labelP3GA.Location = new System.Drawing.Point(540, 140);
            this.labelP3GA.Name = "labelP3GA";
            this.labelP3GA.Size = new System.Drawing.Size(240, 230);
            this.labelP3GA.TabIndex = 4;
            //
            // buttonprevious
            //
            this.buttonprevious.Location = new System.Drawing.Point(530, 400);
            this.buttonprevious.Name = "buttonprevious";
            this.buttonprevious.Size = new System.Drawing.Size(120, 30);
            this.buttonprevious.TabIndex = 5;
            this.buttonprevious.Text = "Previous";
            this.buttonprevious.UseVisualStyleBackColor = true;
            //
            // buttonNext
            //
            this.buttonNext.Location = new System.Drawing.Point(660, 400);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new System.Drawing.Size(120, 30);
            this.buttonNext.TabIndex = 6;
            this.buttonNext.Text = "Next";
            this.buttonNext.UseVisualStyleBackColor = true;
            //
            // labelExit
            //
            this.labelExit.Font = new System.Drawing.Font("Arial", 12F);
            this.labelExit.Location = new System.Drawing.Point(112, 530);
            this.labelExit.Name = "labelExit";
            this.labelExit.Size = new System.Drawing.Size(800, 30);
            this.labelExit.TabIndex = 1;
            this.labelExit.Text = "Press Esc to exit.";
            this.labelExit.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            //
            // Page3Form
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1024, 600);
            this.Controls.Add(this.panelguide);
            this.Controls.Add(this.labelExit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.KeyPreview = true;
            this.Name = "Page3Form";
            this.ShowInTaskbar = false;
            this.Text = "Laser beam adjustment";
            this.panelguide.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        public System.Windows.Forms.Panel panelguide;
        public System.Windows.Forms.Label labelP3CC;
        public System.Windows.Forms.Label labelP3C;
        public System.Windows.Forms.Label labelP3HE;
        public System.Windows.Forms.Label labelP3NH;
        public System.Windows.Forms.Label labelP3GA;
        public System.Windows.Forms.Button buttonprevious;
        public System.Windows.Forms.Button buttonNext;
        public System.Windows.Forms.Label labelExit;
    }
}
