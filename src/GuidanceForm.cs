/*
 * Builds a borderless guidance page with no taskbar entry. A framed 800 by 400 panel holds two
 * text labels side by side and a Next button, with an Escape hint below the panel. The controls
 * are public so that outside code can fill in the texts and attach handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SPdriver
{
    /// <summary>
    /// Laser-beam wizard, page 1: purpose and direction texts. Full screen; SP3 centres
    /// panelguide and labelExit, sets the texts and handles Next and Escape.
    /// </summary>
    public class GuidanceForm : Form
    {
        public GuidanceForm()
        {
            // This must run first, because the designer sets ClientSize to 1024 by 600 and the
            // next line replaces that with the primary screen's bounds, which Manual start
            // position leaves in place.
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
        /// KeyPreview lets the form see Escape even when the Next button has focus.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelguide = new System.Windows.Forms.Panel();
            this.labelP1Left = new System.Windows.Forms.Label();
            this.labelP1Right = new System.Windows.Forms.Label();
            this.buttonNext = new System.Windows.Forms.Button();
            this.labelExit = new System.Windows.Forms.Label();
            this.panelguide.SuspendLayout();
            this.SuspendLayout();
            //
            // panelguide
            //
            this.panelguide.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelguide.Controls.Add(this.labelP1Left);
            this.panelguide.Controls.Add(this.labelP1Right);
            this.panelguide.Controls.Add(this.buttonNext);
            this.panelguide.Location = new System.Drawing.Point(112, 84);
            this.panelguide.Name = "panelguide";
            this.panelguide.Size = new System.Drawing.Size(800, 400);
            this.panelguide.TabIndex = 0;
            //
            // labelP1Left
            //
            this.labelP1Left.Font = new System.Drawing.Font("Arial", 12F);
            this.labelP1Left.Location = new System.Drawing.Point(20, 20);
            this.labelP1Left.Name = "labelP1Left";
            this.labelP1Left.Size = new System.Drawing.Size(370, 310);
            this.labelP1Left.TabIndex = 0;
            //
            // labelP1Right
            //
            this.labelP1Right.Font = new System.Drawing.Font("Arial", 12F);
            this.labelP1Right.Location = new System.Drawing.Point(410, 20);
            this.labelP1Right.Name = "labelP1Right";
            this.labelP1Right.Size = new System.Drawing.Size(370, 310);
            this.labelP1Right.TabIndex = 1;
            //
            // buttonNext
            //
            this.buttonNext.Location = new System.Drawing.Point(660, 350);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new System.Drawing.Size(120, 30);
            this.buttonNext.TabIndex = 2;
            this.buttonNext.Text = "Next";
            this.buttonNext.UseVisualStyleBackColor = true;
            //
            // labelExit
            //
            this.labelExit.Font = new System.Drawing.Font("Arial", 12F);
            this.labelExit.Location = new System.Drawing.Point(112, 504);
            this.labelExit.Name = "labelExit";
            this.labelExit.Size = new System.Drawing.Size(800, 30);
            this.labelExit.TabIndex = 1;
            this.labelExit.Text = "Press Esc to exit.";
            this.labelExit.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            //
            // GuidanceForm
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1024, 600);
            this.Controls.Add(this.panelguide);
            this.Controls.Add(this.labelExit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.KeyPreview = true;
            this.Name = "GuidanceForm";
            this.ShowInTaskbar = false;
            this.Text = "Laser beam adjustment";
            this.panelguide.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        public System.Windows.Forms.Panel panelguide;
        public System.Windows.Forms.Label labelP1Left;
        public System.Windows.Forms.Label labelP1Right;
        public System.Windows.Forms.Button buttonNext;
        public System.Windows.Forms.Label labelExit;
    }
}
