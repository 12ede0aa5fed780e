/*
 * Builds a borderless full-screen page around a framed 800 by 450 panel. The panel holds a bold
 * heading, seven text labels in three columns, and Previous and Next buttons, with an Escape hint
 * below. The labels start empty, so callers fill them through the public fields.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SPdriver
{
    /// <summary>
    /// Laser-beam wizard, page 2: how the beam height is adjusted with the screws. Full
    /// screen; SP3 centres panelguide and labelExit, sets the texts and handles the buttons
    /// and Escape.
    /// </summary>
    public class HaloLaserBeamForm : Form
    {
        public HaloLaserBeamForm()
        {
            // This runs before the bounds are set, so the screen size overrides the designer's
            // 1024 by 600.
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
        /// Columns sit at x 20, 280 and 540 and are each 240 wide, so the right column ends at 780,
        /// 20 inside the panel. The left and middle columns hold two 140-high labels; the right
        /// holds three 90-high ones.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelguide = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.labelP2Left1 = new System.Windows.Forms.Label();
            this.labelP2Left2 = new System.Windows.Forms.Label();
            this.labelP2M1 = new System.Windows.Forms.Label();
            this.labelP2M2 = new System.Windows.Forms.Label();
            this.labelP2R1 = new System.Windows.Forms.Label();
            this.labelP2R2 = new System.Windows.Forms.Label();
            this.labelP2R3 = new System.Windows.Forms.Label();
            this.buttonprevious = new System.Windows.Forms.Button();
            this.buttonNext = new System.Windows.Forms.Button();
            this.labelExit = new System.Windows.Forms.Label();
            this.panelguide.SuspendLayout();
            this.SuspendLayout();
            //
            // panelguide
            //
            this.panelguide.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelguide.Controls.Add(this.label1);
            this.panelguide.Controls.Add(this.labelP2Left1);
            this.panelguide.Controls.Add(this.labelP2Left2);
            this.panelguide.Controls.Add(this.labelP2M1);
            this.panelguide.Controls.Add(this.labelP2M2);
            this.panelguide.Controls.Add(this.labelP2R1);
            this.panelguide.Controls.Add(this.labelP2R2);
            this.panelguide.Controls.Add(this.labelP2R3);
            this.panelguide.Controls.Add(this.buttonprevious);
            this.panelguide.Controls.Add(this.buttonNext);
            this.panelguide.Location = new System.Drawing.Point(112, 60);
            this.panelguide.Name = "panelguide";
            this.panelguide.Size = new System.Drawing.Size(800, 450);
            this.panelguide.TabIndex = 0;
            //
            // label1
            //
            this.label1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(20, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(760, 50);
            this.label1.TabIndex = 0;
            //
            // labelP2Left1
            //
            this.labelP2Left1.Font = new System.Drawing.Font("Arial", 11F);
            this.labelP2Left1.Location = new System.Drawing.Point(20, 80);
            this.labelP2Left1.Name = "labelP2Left1";
            this.labelP2Left1.Size = new System.Drawing.Size(240, 140);
            this.labelP2Left1.TabIndex = 1;
            //
            // labelP2Left2
            //
            this.labelP2Left2.Font = new System.Drawing.Font("Arial", 11F);
            this.labelP2Left2.Location = new System.Drawing.Point(20, 230);
            this.labelP2Left2.Name = "labelP2Left2";
            this.labelP2Left2.Size = new System.Drawing.Size(240, 140);
            this.labelP2Left2.TabIndex = 2;
            //
            // labelP2M1
            //
            this.labelP2M1.Font = new System.Drawing.Font("Arial", 11F);
            this.labelP2M1.Location = new System.Drawing.Point(280, 80);
            this.labelP2M1.Name = "labelP2M1";
            this.labelP2M1.Size = new System.Drawing.Size(240, 140);
            this.labelP2M1.TabIndex = 3;
            //
            // labelP2M2
            //
            this.labelP2M2.Font = new System.Drawing.Font("Arial", 11F);
            this.labelP2M2.Location = new System.Drawing.Point(280, 230);
            this.labelP2M2.Name = "labelP2M2";
            this.labelP2M2.Size = new System.Drawing.Size(240, 140);
            this.labelP2M2.TabIndex = 4;
            //
            // labelP2R1
            //
            this.labelP2R1.Font = new System.Drawing.Font("Arial", 11F);
            this.labelP2R1.Location = new System.Drawing.Point(540, 80);
            this.labelP2R1.Name = "labelP2R1";
            this.labelP2R1.Size = new System.Drawing.Size(240, 90);
            this.labelP2R1.TabIndex = 5;
            //
            // labelP2R2
            //
            this.labelP2R2.Font = new System.Drawing.Font("Arial", 11F);
            this.labelP2R2.Location = new System.Drawing.Point(540, 180);
            this.labelP2R2.Name = "labelP2R2";
            this.labelP2R2.Size = new System.Drawing.Size(240, 90);
            this.labelP2R2.TabIndex = 6;
            //
            // labelP2R3
            //
            this.labelP2R3.Font = new System.Drawing.Font("Arial", 11F);
            this.labelP2R3.Location = new System.Drawing.Point(540, 280);
            this.labelP2R3.Name = "labelP2R3";
            this.labelP2R3.Size = new System.Drawing.Size(240, 90);
            this.labelP2R3.TabIndex = 7;
            //
            // buttonprevious
            //
            this.buttonprevious.Location = new System.Drawing.Point(530, 400);
            this.buttonprevious.Name = "buttonprevious";
            this.buttonprevious.Size = new System.Drawing.Size(120, 30);
            this.buttonprevious.TabIndex = 8;
            this.buttonprevious.Text = "Previous";
            this.buttonprevious.UseVisualStyleBackColor = true;
            //
            // buttonNext
            //
            this.buttonNext.Location = new System.Drawing.Point(660, 400);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new System.Drawing.Size(120, 30);
            this.buttonNext.TabIndex = 9;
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
            // HaloLaserBeamForm
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1024, 600);
            this.Controls.Add(this.panelguide);
            this.Controls.Add(this.labelExit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.KeyPreview = true;
            this.Name = "HaloLaserBeamForm";
            this.ShowInTaskbar = false;
            this.Text = "Laser beam adjustment";
            this.panelguide.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        public System.Windows.Forms.Panel panelguide;
        public System.Windows.Forms.Label label1;
        public System.Windows.Forms.Label labelP2Left1;
        public System.Windows.Forms.Label labelP2Left2;
        public System.Windows.Forms.Label labelP2M1;
        public System.Windows.Forms.Label labelP2M2;
        public System.Windows.Forms.Label labelP2R1;
        public System.Windows.Forms.Label labelP2R2;
        public System.Windows.Forms.Label labelP2R3;
        public System.Windows.Forms.Button buttonprevious;
        public System.Windows.Forms.Button buttonNext;
        public System.Windows.Forms.Label labelExit;
    }
}
