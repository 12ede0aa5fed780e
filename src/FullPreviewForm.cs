/*
 * Provides a large preview window whose public controls other code wires up and reads, and keeps a
 * private copy of the region-gain table. Construction copies that table and the four mask corner
 * points from SP3's shared state into the form. Edits reach SP3.RegionGain only through
 * UpdateRegionGainToMain, which a cell click calls at once. initialDefaultRegionGain resets only
 * the local copy. Painting and clicking both use SP3.RegionGridX and SP3.RegionGridY as cell
 * edges, so the cells drawn and the cells hit always agree.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SPdriver
{
    /// <summary>
    /// Full-frame preview and tooling dialog. Besides the controls SP3 drives, the form keeps
    /// its own 5x5 region-gain table: with AreacheckBox checked the grid SP3.RegionGridX/Y is
    /// drawn over pictureBox1, and in region-gain mode each cell shows its gain; clicking a
    /// cell sets it to numeric_DGain.
    /// </summary>
    public class FullPreviewForm : Form
    {
        // Same value SP3.InitialTempGainRegion writes into every cell (4 x 0.25 = 1.00 X).
        private const int DefaultRegionGain = 4;

        // The region-gain table this form edits, indexed [x band, y band] like SP3.RegionGain.
        private int[,] regionGain = new int[5, 5];

        public FullPreviewForm()
        {
            // The controls must exist before the mask text boxes below are filled.
            InitializeComponent();

            // Start from the current table and mask.
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    // The table is copied value by value, so the form holds its own array and
                    // reading it never aliases SP3.RegionGain.
                    regionGain[i, j] = SP3.RegionGain[i, j];
                }
            }
            // Mask corners are copied as text only. Nothing in this form parses them back into
            // SP3.
            textBoxPX1.Text = SP3.MaskP1.X.ToString();
            textBoxPY1.Text = SP3.MaskP1.Y.ToString();
            textBoxPX2.Text = SP3.MaskP2.X.ToString();
            textBoxPY2.Text = SP3.MaskP2.Y.ToString();
            textBoxPX3.Text = SP3.MaskP3.X.ToString();
            textBoxPY3.Text = SP3.MaskP3.Y.ToString();
            textBoxPX4.Text = SP3.MaskP4.X.ToString();
            textBoxPY4.Text = SP3.MaskP4.Y.ToString();
        }

        #region Region gain

        /// <summary>
        /// Sets every cell of the form's table back to the default gain.
        /// </summary>
        public void initialDefaultRegionGain()
        {
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    // Only the form's table changes here. SP3.RegionGain keeps its old values
                    // until UpdateRegionGainToMain runs.
                    regionGain[i, j] = DefaultRegionGain;
                }
            }
            // Refresh repaints at once, so the grid shows the reset gains without waiting for
            // another invalidation.
            pictureBox1.Refresh();
        }

        /// <summary>
        /// Copies the form's table into SP3.RegionGain, which UpdateDigitalGain(1) sends.
        /// </summary>
        public void UpdateRegionGainToMain()
        {
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    // Writing element by element fills SP3.RegionGain's existing array rather than
                    // replacing it.
                    SP3.RegionGain[i, j] = regionGain[i, j];
                }
            }
        }

        // Draws the region grid and, in region-gain mode, each cell's gain.
        private void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            // With the grid hidden nothing is drawn, neither lines nor gains. The click handler
            // checks the same box.
            if (!AreacheckBox.Checked)
            {
                return;
            }
            // Both arrays are read at indexes 0 through 5, so each needs at least six edges for
            // five bands. Fewer entries throw IndexOutOfRangeException during paint.
            int[] gx = SP3.RegionGridX;
            int[] gy = SP3.RegionGridY;
            using (Pen pen = new Pen(Color.Yellow, 1f))
            {
                // Six vertical and six horizontal lines bound five columns and five rows. Each
                // line runs from the first edge to the last.
                for (int k = 0; k < 6; k++)
                {
                    e.Graphics.DrawLine(pen, gx[k], gy[0], gx[k], gy[5]);
                    e.Graphics.DrawLine(pen, gx[0], gy[k], gx[5], gy[k]);
                }
            }
            // Global mode stops after the lines and leaves the cells without numbers.
            if (!radioButtonRgain.Checked)
            {
                return;
            }
            using (StringFormat format = new StringFormat())
            {
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                for (int i = 0; i < 5; i++)
                {
                    for (int j = 0; j < 5; j++)
                    {
                        // Cell [i, j] spans gx[i] to gx[i+1] across and gy[j] to gy[j+1] down. For
                        // example, if gx[1] is 150 and gx[2] is 300, column 1 is 150 px wide and
                        // its gain is centred inside it.
                        RectangleF cell = RectangleF.FromLTRB(gx[i], gy[j], gx[i + 1], gy[j + 1]);
                        e.Graphics.DrawString(regionGain[i, j].ToString(), Font, Brushes.Yellow, cell, format);
                    }
                }
            }
        }

        // In region-gain mode a click on a cell gives it the numeric_DGain value.
        private void pictureBox1_MouseClick(object sender, MouseEventArgs e)
        {
            if (!AreacheckBox.Checked || !radioButtonRgain.Checked)
            {
                return;
            }
            int[] gx = SP3.RegionGridX;
            int[] gy = SP3.RegionGridY;
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    // Intervals are half-open, so a click exactly on a shared edge such as x =
                    // gx[1] falls in column 1, not column 0. A click at gx[5] or outside the grid
                    // matches no cell and changes nothing.
                    if (e.X >= gx[i] && e.X < gx[i + 1] && e.Y >= gy[j] && e.Y < gy[j + 1])
                    {
                        // The decimal Value is truncated to int. The control's 0 to 255 range
                        // bounds every stored gain.
                        regionGain[i, j] = (int)numeric_DGain.Value;
                        // btn_Update sends SP3.RegionGain, so the edit goes there at once.
                        UpdateRegionGainToMain();
                        pictureBox1.Refresh();
                        return;
                    }
                }
            }
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// This container owns Scantimer, so disposing the form also disposes the timer.
        /// </summary>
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
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.QuickScancheckBox = new System.Windows.Forms.CheckBox();
            this.AEcheckBox = new System.Windows.Forms.CheckBox();
            this.labelChannel = new System.Windows.Forms.Label();
            this.numericPreviewUpDown = new System.Windows.Forms.NumericUpDown();
            this.btn_fullpreview = new System.Windows.Forms.Button();
            this.btn_OpenShutter = new System.Windows.Forms.Button();
            this.btn_CloseShutter = new System.Windows.Forms.Button();
            this.btn_Save = new System.Windows.Forms.Button();
            this.groupBoxGain = new System.Windows.Forms.GroupBox();
            this.radioButtonGgain = new System.Windows.Forms.RadioButton();
            this.radioButtonRgain = new System.Windows.Forms.RadioButton();
            this.AreacheckBox = new System.Windows.Forms.CheckBox();
            this.numeric_DGain = new System.Windows.Forms.NumericUpDown();
            this.labelDGain = new System.Windows.Forms.Label();
            this.btn_Update = new System.Windows.Forms.Button();
            this.btn_Default = new System.Windows.Forms.Button();
            this.groupBoxMask = new System.Windows.Forms.GroupBox();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.radioButton3 = new System.Windows.Forms.RadioButton();
            this.btn_MaskPreview = new System.Windows.Forms.Button();
            this.labelP1 = new System.Windows.Forms.Label();
            this.textBoxPX1 = new System.Windows.Forms.TextBox();
            this.textBoxPY1 = new System.Windows.Forms.TextBox();
            this.labelP2 = new System.Windows.Forms.Label();
            this.textBoxPX2 = new System.Windows.Forms.TextBox();
            this.textBoxPY2 = new System.Windows.Forms.TextBox();
            this.labelP3 = new System.Windows.Forms.Label();
            this.textBoxPX3 = new System.Windows.Forms.TextBox();
            this.textBoxPY3 = new System.Windows.Forms.TextBox();
            this.labelP4 = new System.Windows.Forms.Label();
            this.textBoxPX4 = new System.Windows.Forms.TextBox();
            this.textBoxPY4 = new System.Windows.Forms.TextBox();
            this.btn_OK = new System.Windows.Forms.Button();
            this.Scantimer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericPreviewUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_DGain)).BeginInit();
            this.groupBoxGain.SuspendLayout();
            this.groupBoxMask.SuspendLayout();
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
            this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox1_Paint);
            this.pictureBox1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseClick);
            //
            // pictureBox2
            //
            this.pictureBox2.BackColor = System.Drawing.Color.Black;
            this.pictureBox2.Location = new System.Drawing.Point(776, 12);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(192, 192);
            this.pictureBox2.TabIndex = 1;
            this.pictureBox2.TabStop = false;
            //
            // QuickScancheckBox
            //
            this.QuickScancheckBox.AutoSize = true;
            this.QuickScancheckBox.Location = new System.Drawing.Point(776, 212);
            this.QuickScancheckBox.Name = "QuickScancheckBox";
            this.QuickScancheckBox.Size = new System.Drawing.Size(79, 17);
            this.QuickScancheckBox.TabIndex = 2;
            this.QuickScancheckBox.Text = "Quick scan";
            this.QuickScancheckBox.UseVisualStyleBackColor = true;
            //
            // AEcheckBox
            //
            this.AEcheckBox.AutoSize = true;
            this.AEcheckBox.Location = new System.Drawing.Point(776, 235);
            this.AEcheckBox.Name = "AEcheckBox";
            this.AEcheckBox.Size = new System.Drawing.Size(93, 17);
            this.AEcheckBox.TabIndex = 3;
            this.AEcheckBox.Text = "Auto exposure";
            this.AEcheckBox.UseVisualStyleBackColor = true;
            //
            // labelChannel
            //
            this.labelChannel.AutoSize = true;
            this.labelChannel.Location = new System.Drawing.Point(776, 262);
            this.labelChannel.Name = "labelChannel";
            this.labelChannel.Size = new System.Drawing.Size(49, 13);
            this.labelChannel.TabIndex = 4;
            this.labelChannel.Text = "Channel:";
            //
            // numericPreviewUpDown
            //
            this.numericPreviewUpDown.Location = new System.Drawing.Point(836, 259);
            this.numericPreviewUpDown.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.numericPreviewUpDown.Name = "numericPreviewUpDown";
            this.numericPreviewUpDown.Size = new System.Drawing.Size(60, 20);
            this.numericPreviewUpDown.TabIndex = 5;
            //
            // btn_fullpreview
            //
            this.btn_fullpreview.Location = new System.Drawing.Point(776, 288);
            this.btn_fullpreview.Name = "btn_fullpreview";
            this.btn_fullpreview.Size = new System.Drawing.Size(200, 25);
            this.btn_fullpreview.TabIndex = 6;
            this.btn_fullpreview.Text = "Preview";
            this.btn_fullpreview.UseVisualStyleBackColor = true;
            //
            // btn_OpenShutter
            //
            this.btn_OpenShutter.Location = new System.Drawing.Point(776, 318);
            this.btn_OpenShutter.Name = "btn_OpenShutter";
            this.btn_OpenShutter.Size = new System.Drawing.Size(97, 25);
            this.btn_OpenShutter.TabIndex = 7;
            this.btn_OpenShutter.Text = "Open shutter";
            this.btn_OpenShutter.UseVisualStyleBackColor = true;
            //
            // btn_CloseShutter
            //
            this.btn_CloseShutter.Location = new System.Drawing.Point(879, 318);
            this.btn_CloseShutter.Name = "btn_CloseShutter";
            this.btn_CloseShutter.Size = new System.Drawing.Size(97, 25);
            this.btn_CloseShutter.TabIndex = 8;
            this.btn_CloseShutter.Text = "Close shutter";
            this.btn_CloseShutter.UseVisualStyleBackColor = true;
            //
            // btn_Save
            //
            this.btn_Save.Location = new System.Drawing.Point(776, 348);
            this.btn_Save.Name = "btn_Save";
            this.btn_Save.Size = new System.Drawing.Size(200, 25);
            this.btn_Save.TabIndex = 9;
            this.btn_Save.Text = "Save image...";
            this.btn_Save.UseVisualStyleBackColor = true;
            //
            // groupBoxGain
            //
            this.groupBoxGain.Controls.Add(this.radioButtonGgain);
            this.groupBoxGain.Controls.Add(this.radioButtonRgain);
            this.groupBoxGain.Controls.Add(this.AreacheckBox);
            this.groupBoxGain.Controls.Add(this.numeric_DGain);
            this.groupBoxGain.Controls.Add(this.labelDGain);
            this.groupBoxGain.Controls.Add(this.btn_Update);
            this.groupBoxGain.Controls.Add(this.btn_Default);
            this.groupBoxGain.Location = new System.Drawing.Point(776, 380);
            this.groupBoxGain.Name = "groupBoxGain";
            this.groupBoxGain.Size = new System.Drawing.Size(200, 130);
            this.groupBoxGain.TabIndex = 10;
            this.groupBoxGain.TabStop = false;
            this.groupBoxGain.Text = "Digital gain";
            //
            // radioButtonGgain
            //
            this.radioButtonGgain.AutoSize = true;
            this.radioButtonGgain.Location = new System.Drawing.Point(10, 20);
            this.radioButtonGgain.Name = "radioButtonGgain";
            this.radioButtonGgain.Size = new System.Drawing.Size(55, 17);
            this.radioButtonGgain.TabIndex = 0;
            this.radioButtonGgain.Text = "Global";
            this.radioButtonGgain.UseVisualStyleBackColor = true;
            //
            // radioButtonRgain
            //
            this.radioButtonRgain.AutoSize = true;
            this.radioButtonRgain.Checked = true;
            this.radioButtonRgain.Location = new System.Drawing.Point(100, 20);
            this.radioButtonRgain.Name = "radioButtonRgain";
            this.radioButtonRgain.Size = new System.Drawing.Size(59, 17);
            this.radioButtonRgain.TabIndex = 1;
            this.radioButtonRgain.TabStop = true;
            this.radioButtonRgain.Text = "Region";
            this.radioButtonRgain.UseVisualStyleBackColor = true;
            //
            // AreacheckBox
            //
            this.AreacheckBox.AutoSize = true;
            this.AreacheckBox.Location = new System.Drawing.Point(10, 44);
            this.AreacheckBox.Name = "AreacheckBox";
            this.AreacheckBox.Size = new System.Drawing.Size(88, 17);
            this.AreacheckBox.TabIndex = 2;
            this.AreacheckBox.Text = "Show regions";
            this.AreacheckBox.UseVisualStyleBackColor = true;
            //
            // numeric_DGain
            //
            this.numeric_DGain.Location = new System.Drawing.Point(10, 70);
            this.numeric_DGain.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.numeric_DGain.Name = "numeric_DGain";
            this.numeric_DGain.Size = new System.Drawing.Size(60, 20);
            this.numeric_DGain.TabIndex = 3;
            this.numeric_DGain.Value = new decimal(new int[] { 4, 0, 0, 0 });
            //
            // labelDGain
            //
            this.labelDGain.AutoSize = true;
            this.labelDGain.Location = new System.Drawing.Point(80, 73);
            this.labelDGain.Name = "labelDGain";
            this.labelDGain.Size = new System.Drawing.Size(37, 13);
            this.labelDGain.TabIndex = 4;
            this.labelDGain.Text = "1.00 X";
            //
            // btn_Update
            //
            this.btn_Update.Location = new System.Drawing.Point(10, 96);
            this.btn_Update.Name = "btn_Update";
            this.btn_Update.Size = new System.Drawing.Size(85, 25);
            this.btn_Update.TabIndex = 5;
            this.btn_Update.Text = "Update";
            this.btn_Update.UseVisualStyleBackColor = true;
            //
            // btn_Default
            //
            this.btn_Default.Location = new System.Drawing.Point(105, 96);
            this.btn_Default.Name = "btn_Default";
            this.btn_Default.Size = new System.Drawing.Size(85, 25);
            this.btn_Default.TabIndex = 6;
            this.btn_Default.Text = "Default";
            this.btn_Default.UseVisualStyleBackColor = true;
            //
            // groupBoxMask
            //
            this.groupBoxMask.Controls.Add(this.radioButton1);
            this.groupBoxMask.Controls.Add(this.radioButton2);
            this.groupBoxMask.Controls.Add(this.radioButton3);
            this.groupBoxMask.Controls.Add(this.btn_MaskPreview);
            this.groupBoxMask.Controls.Add(this.labelP1);
            this.groupBoxMask.Controls.Add(this.textBoxPX1);
            this.groupBoxMask.Controls.Add(this.textBoxPY1);
            this.groupBoxMask.Controls.Add(this.labelP2);
            this.groupBoxMask.Controls.Add(this.textBoxPX2);
            this.groupBoxMask.Controls.Add(this.textBoxPY2);
            this.groupBoxMask.Controls.Add(this.labelP3);
            this.groupBoxMask.Controls.Add(this.textBoxPX3);
            this.groupBoxMask.Controls.Add(this.textBoxPY3);
            this.groupBoxMask.Controls.Add(this.labelP4);
            this.groupBoxMask.Controls.Add(this.textBoxPX4);
            this.groupBoxMask.Controls.Add(this.textBoxPY4);
            this.groupBoxMask.Location = new System.Drawing.Point(12, 500);
            this.groupBoxMask.Name = "groupBoxMask";
            this.groupBoxMask.Size = new System.Drawing.Size(752, 100);
            this.groupBoxMask.TabIndex = 11;
            this.groupBoxMask.TabStop = false;
            this.groupBoxMask.Text = "Mask";
            //
            // radioButton1
            //
            this.radioButton1.AutoSize = true;
            this.radioButton1.Location = new System.Drawing.Point(10, 22);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(81, 17);
            this.radioButton1.TabIndex = 0;
            this.radioButton1.Text = "White frame";
            this.radioButton1.UseVisualStyleBackColor = true;
            //
            // radioButton2
            //
            this.radioButton2.AutoSize = true;
            this.radioButton2.Location = new System.Drawing.Point(120, 22);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(74, 17);
            this.radioButton2.TabIndex = 1;
            this.radioButton2.Text = "Red frame";
            this.radioButton2.UseVisualStyleBackColor = true;
            //
            // radioButton3
            //
            this.radioButton3.AutoSize = true;
            this.radioButton3.Checked = true;
            this.radioButton3.Location = new System.Drawing.Point(230, 22);
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.Size = new System.Drawing.Size(80, 17);
            this.radioButton3.TabIndex = 2;
            this.radioButton3.TabStop = true;
            this.radioButton3.Text = "Auto detect";
            this.radioButton3.UseVisualStyleBackColor = true;
            //
            // btn_MaskPreview
            //
            this.btn_MaskPreview.Location = new System.Drawing.Point(622, 18);
            this.btn_MaskPreview.Name = "btn_MaskPreview";
            this.btn_MaskPreview.Size = new System.Drawing.Size(120, 25);
            this.btn_MaskPreview.TabIndex = 3;
            this.btn_MaskPreview.Text = "Mask preview";
            this.btn_MaskPreview.UseVisualStyleBackColor = true;
            //
            // labelP1
            //
            this.labelP1.AutoSize = true;
            this.labelP1.Location = new System.Drawing.Point(10, 63);
            this.labelP1.Name = "labelP1";
            this.labelP1.Size = new System.Drawing.Size(45, 13);
            this.labelP1.TabIndex = 4;
            this.labelP1.Text = "P1 (x, y)";
            //
            // textBoxPX1
            //
            this.textBoxPX1.Location = new System.Drawing.Point(65, 60);
            this.textBoxPX1.Name = "textBoxPX1";
            this.textBoxPX1.Size = new System.Drawing.Size(50, 20);
            this.textBoxPX1.TabIndex = 5;
            //
            // textBoxPY1
            //
            this.textBoxPY1.Location = new System.Drawing.Point(120, 60);
            this.textBoxPY1.Name = "textBoxPY1";
            this.textBoxPY1.Size = new System.Drawing.Size(50, 20);
            this.textBoxPY1.TabIndex = 6;
            //
            // labelP2
            //
            this.labelP2.AutoSize = true;
            this.labelP2.Location = new System.Drawing.Point(195, 63);
            this.labelP2.Name = "labelP2";
            this.labelP2.Size = new System.Drawing.Size(45, 13);
            this.labelP2.TabIndex = 7;
            this.labelP2.Text = "P2 (x, y)";
            //
            // textBoxPX2
            //
            this.textBoxPX2.Location = new System.Drawing.Point(250, 60);
            this.textBoxPX2.Name = "textBoxPX2";
            this.textBoxPX2.Size = new System.Drawing.Size(50, 20);
            this.textBoxPX2.TabIndex = 8;
            //
            // textBoxPY2
            //
            this.textBoxPY2.Location = new System.Drawing.Point(305, 60);
            this.textBoxPY2.Name = "textBoxPY2";
            this.textBoxPY2.Size = new System.Drawing.Size(50, 20);
            this.textBoxPY2.TabIndex = 9;
            //
            // labelP3
            //
            this.labelP3.AutoSize = true;
            this.labelP3.Location = new System.Drawing.Point(380, 63);
            this.labelP3.Name = "labelP3";
            this.labelP3.Size = new System.Drawing.Size(45, 13);
            this.labelP3.TabIndex = 10;
            this.labelP3.Text = "P3 (x, y)";
            //
            // textBoxPX3
            //
            this.textBoxPX3.Location = new System.Drawing.Point(435, 60);
            this.textBoxPX3.Name = "textBoxPX3";
            this.textBoxPX3.Size = new System.Drawing.Size(50, 20);
            this.textBoxPX3.TabIndex = 11;
            //
            // textBoxPY3
            //
            this.textBoxPY3.Location = new System.Drawing.Point(490, 60);
            this.textBoxPY3.Name = "textBoxPY3";
            this.textBoxPY3.Size = new System.Drawing.Size(50, 20);
            this.textBoxPY3.TabIndex = 12;
            //
            // labelP4
            //
            this.labelP4.AutoSize = true;
            this.labelP4.Location = new System.Drawing.Point(565, 63);
            this.labelP4.Name = "labelP4";
            this.labelP4.Size = new System.Drawing.Size(45, 13);
            this.labelP4.TabIndex = 13;
            this.labelP4.Text = "P4 (x, y)";
            //
            // textBoxPX4
            //
            this.textBoxPX4.Location = new System.Drawing.Point(620, 60);
            this.textBoxPX4.Name = "textBoxPX4";
            this.textBoxPX4.Size = new System.Drawing.Size(50, 20);
            this.textBoxPX4.TabIndex = 14;
            //
            // textBoxPY4
            //
            this.textBoxPY4.Location = new System.Drawing.Point(675, 60);
            this.textBoxPY4.Name = "textBoxPY4";
            this.textBoxPY4.Size = new System.Drawing.Size(50, 20);
            this.textBoxPY4.TabIndex = 15;
            //
            // btn_OK
            //
            this.btn_OK.Location = new System.Drawing.Point(776, 560);
            this.btn_OK.Name = "btn_OK";
            this.btn_OK.Size = new System.Drawing.Size(200, 40);
            this.btn_OK.TabIndex = 12;
            this.btn_OK.Text = "OK";
            this.btn_OK.UseVisualStyleBackColor = true;
            //
            // Scantimer
            //
            this.Scantimer.Interval = 200;
            //
            // FullPreviewForm
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(988, 612);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.QuickScancheckBox);
            this.Controls.Add(this.AEcheckBox);
            this.Controls.Add(this.labelChannel);
            this.Controls.Add(this.numericPreviewUpDown);
            this.Controls.Add(this.btn_fullpreview);
            this.Controls.Add(this.btn_OpenShutter);
            this.Controls.Add(this.btn_CloseShutter);
            this.Controls.Add(this.btn_Save);
            this.Controls.Add(this.groupBoxGain);
            this.Controls.Add(this.groupBoxMask);
            this.Controls.Add(this.btn_OK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FullPreviewForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Full Preview";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericPreviewUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_DGain)).EndInit();
            this.groupBoxGain.ResumeLayout(false);
            this.groupBoxGain.PerformLayout();
            this.groupBoxMask.ResumeLayout(false);
            this.groupBoxMask.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Its Paint and MouseClick handlers draw and edit the region grid in this control's pixel
        /// coordinates.
        /// </summary>
        public System.Windows.Forms.PictureBox pictureBox1;
        public System.Windows.Forms.PictureBox pictureBox2;
        public System.Windows.Forms.CheckBox QuickScancheckBox;
        public System.Windows.Forms.CheckBox AEcheckBox;
        private System.Windows.Forms.Label labelChannel;
        public System.Windows.Forms.NumericUpDown numericPreviewUpDown;
        public System.Windows.Forms.Button btn_fullpreview;
        public System.Windows.Forms.Button btn_OpenShutter;
        public System.Windows.Forms.Button btn_CloseShutter;
        public System.Windows.Forms.Button btn_Save;
        private System.Windows.Forms.GroupBox groupBoxGain;
        public System.Windows.Forms.RadioButton radioButtonGgain;
        /// <summary>
        /// This button is checked by default, so region mode is active when the form opens.
        /// </summary>
        public System.Windows.Forms.RadioButton radioButtonRgain;
        public System.Windows.Forms.CheckBox AreacheckBox;
        /// <summary>
        /// The range is 0 to 255 and the start value is 4, which equals DefaultRegionGain.
        /// </summary>
        public System.Windows.Forms.NumericUpDown numeric_DGain;
        public System.Windows.Forms.Label labelDGain;
        public System.Windows.Forms.Button btn_Update;
        public System.Windows.Forms.Button btn_Default;
        private System.Windows.Forms.GroupBox groupBoxMask;
        public System.Windows.Forms.RadioButton radioButton1;
        public System.Windows.Forms.RadioButton radioButton2;
        public System.Windows.Forms.RadioButton radioButton3;
        public System.Windows.Forms.Button btn_MaskPreview;
        private System.Windows.Forms.Label labelP1;
        public System.Windows.Forms.TextBox textBoxPX1;
        public System.Windows.Forms.TextBox textBoxPY1;
        private System.Windows.Forms.Label labelP2;
        public System.Windows.Forms.TextBox textBoxPX2;
        public System.Windows.Forms.TextBox textBoxPY2;
        private System.Windows.Forms.Label labelP3;
        public System.Windows.Forms.TextBox textBoxPX3;
        public System.Windows.Forms.TextBox textBoxPY3;
        private System.Windows.Forms.Label labelP4;
        public System.Windows.Forms.TextBox textBoxPX4;
        public System.Windows.Forms.TextBox textBoxPY4;
        public System.Windows.Forms.Button btn_OK;
        /// <summary>
        /// Once started, it fires every 200 ms. This form attaches no Tick handler to it.
        /// </summary>
        public System.Windows.Forms.Timer Scantimer;
    }
}
