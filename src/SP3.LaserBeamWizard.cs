/*
 * Runs the laser reference adjustment wizard on the SP3 form. A menu click builds three maximized,
 * topmost instruction pages and then does one of two things: it shows the first page, or, when
 * Reloadcounter is set, it skips straight to the full-screen LaserBeamForm that P3buttonNext_Click
 * builds. That window places corner and bottom targets, a 752x480 laser preview, a bar image and
 * guidance text using fractions of the screen size held in the shared screenWidth and screenHeight
 * fields. It then starts a 500 ms timer and keeps the result of TouchFunctionONOFF(true) in
 * LaserONflag. The window shows the right-side targets first; btn_Next_Click swaps to the left
 * side on its first press and exits on the next, while Esc closes and disposes every page.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using System.Reflection;
using System.IO;
using System.Management;

namespace SPdriver
{
    public partial class SP3 : Form
    {
        #region 第1页 激光参考系统
        /// <summary>
        /// Entry point of the wizard. With Reloadcounter at 0, the three pages are built and only
        /// the guidance page is shown; the later pages are reached through the Next and Previous
        /// handlers wired here. Any other value takes the else branch, which builds the same pages
        /// without showing them and opens the laser window directly.
        /// </summary>
        private void Menu_LaserBeam_Adjust_Click(object sender, EventArgs e)
        {
            // Screen sizes are held as floats so the 0.5 fractions below stay fractional until the
            // final int cast.
            float Sw, Sh, Hw, Hh;

            if (Reloadcounter == 0)
            {
                Sw = Screen.PrimaryScreen.Bounds.Width;

                Sh = Screen.PrimaryScreen.Bounds.Height;

                // The tray icon's context menu stays disabled for the whole wizard; the Esc
                // handler on the laser window turns it back on.
                notifyIcon1.ContextMenuStrip.Enabled = false;

                b_IsPreviewOn = true;

                // Each page is owned by this form and kept TopMost and maximized so it covers the
                // desktop; an owned form is also minimized and closed together with its owner.
                guidancePageDialog = new GuidanceForm();
                guidancePageDialog.Top = 0;
                guidancePageDialog.WindowState = FormWindowState.Maximized;
                guidancePageDialog.Owner = this;
                guidancePageDialog.TopMost = true;
                guidancePageDialog.buttonNext.Click += new System.EventHandler(this.P1buttonNext_Click);
                guidancePageDialog.KeyDown += new System.Windows.Forms.KeyEventHandler(guidancePageDialog_KeyDown);
                guidancePageDialog.Load += new System.EventHandler(guidancePageDialog_Load);
                // Centers the panel, since Sw - (Sw*0.5 + w/2) equals Sw/2 - w/2: on a 1920x1080
                // screen an 800x400 panel lands at (560, 340). The w/2 term is integer division
                // done before the float math.
                guidancePageDialog.panelguide.Location = new Point((int)(Sw - (Sw * 0.5 + guidancePageDialog.panelguide.Width / 2)), (int)(Sh - (Sh * 0.5 + guidancePageDialog.panelguide.Height / 2)));
                // The exit hint is centered horizontally the same way and placed 20 pixels below
                // the panel, so it has to be computed after the panel's Location.
                guidancePageDialog.labelExit.Location = new Point((int)(Sw - (Sw * 0.5 + guidancePageDialog.labelExit.Width / 2)), guidancePageDialog.panelguide.Location.Y + guidancePageDialog.panelguide.Height + 20);

                //添加第二页
                adjustPageDialog = new HaloLaserBeamForm();
                adjustPageDialog.Top = 0;
                adjustPageDialog.WindowState = FormWindowState.Maximized;
                adjustPageDialog.Owner = this;
                adjustPageDialog.TopMost = true;
                adjustPageDialog.buttonprevious.Click += new System.EventHandler(P2buttonprevious_Click);
                adjustPageDialog.buttonNext.Click += new System.EventHandler(this.P2buttonNext_Click);
                adjustPageDialog.KeyDown += new System.Windows.Forms.KeyEventHandler(adjustPageDialog_KeyDown);
                adjustPageDialog.Load += new System.EventHandler(adjustPageDialog_Load);
                adjustPageDialog.panelguide.Location = new Point((int)(Sw - (Sw * 0.5 + adjustPageDialog.panelguide.Width / 2)), (int)(Sh - (Sh * 0.5 + adjustPageDialog.panelguide.Height / 2)));
                adjustPageDialog.labelExit.Location = new Point((int)(Sw - (Sw * 0.5 + adjustPageDialog.labelExit.Width / 2)), adjustPageDialog.panelguide.Location.Y + adjustPageDialog.panelguide.Height + 20);

                //添加第三页
                haloPageDialog = new Page3Form();
                haloPageDialog.Top = 0;
                haloPageDialog.WindowState = FormWindowState.Maximized;
                haloPageDialog.Owner = this;
                haloPageDialog.TopMost = true;
                haloPageDialog.buttonprevious.Click += new System.EventHandler(P3buttonprevious_Click);
                haloPageDialog.buttonNext.Click += new System.EventHandler(P3buttonNext_Click);
                haloPageDialog.KeyDown += new System.Windows.Forms.KeyEventHandler(haloPageDialog_KeyDown);
                haloPageDialog.Load += new System.EventHandler(haloPageDialog_Load);
                haloPageDialog.panelguide.Location = new Point((int)(Sw - (Sw * 0.5 + haloPageDialog.panelguide.Width / 2)), (int)(Sh - (Sh * 0.5 + haloPageDialog.panelguide.Height / 2)));
                haloPageDialog.labelExit.Location = new Point((int)(Sw - (Sw * 0.5 + haloPageDialog.labelExit.Width / 2)), haloPageDialog.panelguide.Location.Y + haloPageDialog.panelguide.Height + 20);

                notifyIcon1.ContextMenuStrip.Enabled = false;

                // These flags are set before the first page shows, and the Esc handler on the
                // laser window sets them back (cursorControl true, IntoCalibration false).
                IntoCalibration = true;
                cursorControl = false;
                // Only the guidance page is shown here; its Load handler fills in the texts at
                // this point.
                guidancePageDialog.Show();
            }
            else
            {
                // Reloadcounter 1 or 2 picks which laser view to open at; any other nonzero value
                // leaves initialPage as it was.
                if (Reloadcounter == 1)
                {
                    initialPage = 4;
                }
                else if (Reloadcounter == 2)
                {
                    // initialPage 5 makes P3buttonNext_Click press Next at once, so the left-side
                    // view appears first.
                    initialPage = 5;
                }

                // The counter is cleared and btn_writeFlash_Click runs before the pages are
                // rebuilt, so a later Esc on the laser window writes again only if the counter has
                // been set in the meantime.
                Reloadcounter = 0;
                btn_writeFlash_Click(null, null);

                Hw = Screen.PrimaryScreen.Bounds.Width;
                Hh = Screen.PrimaryScreen.Bounds.Height;

                notifyIcon1.ContextMenuStrip.Enabled = false;

                b_IsPreviewOn = true;

                // The pages are built exactly as in the first branch, because the laser window's
                // Esc handler closes and disposes all three of them.
                guidancePageDialog = new GuidanceForm();
                guidancePageDialog.Top = 0;
                guidancePageDialog.WindowState = FormWindowState.Maximized;
                guidancePageDialog.Owner = this;
                guidancePageDialog.TopMost = true;
                guidancePageDialog.buttonNext.Click += new System.EventHandler(this.P1buttonNext_Click);
                guidancePageDialog.KeyDown += new System.Windows.Forms.KeyEventHandler(guidancePageDialog_KeyDown);
                guidancePageDialog.Load += new System.EventHandler(guidancePageDialog_Load);
                guidancePageDialog.panelguide.Location = new Point((int)(Hw - (Hw * 0.5 + guidancePageDialog.panelguide.Width / 2)), (int)(Hh - (Hh * 0.5 + guidancePageDialog.panelguide.Height / 2)));
                guidancePageDialog.labelExit.Location = new Point((int)(Hw - (Hw * 0.5 + guidancePageDialog.labelExit.Width / 2)), guidancePageDialog.panelguide.Location.Y + guidancePageDialog.panelguide.Height + 20);

                //添加第二页
                adjustPageDialog = new HaloLaserBeamForm();
                adjustPageDialog.Top = 0;
                adjustPageDialog.WindowState = FormWindowState.Maximized;
                adjustPageDialog.Owner = this;
                adjustPageDialog.TopMost = true;
                adjustPageDialog.buttonprevious.Click += new System.EventHandler(P2buttonprevious_Click);
                adjustPageDialog.buttonNext.Click += new System.EventHandler(this.P2buttonNext_Click);
                adjustPageDialog.KeyDown += new System.Windows.Forms.KeyEventHandler(adjustPageDialog_KeyDown);
                adjustPageDialog.Load += new System.EventHandler(adjustPageDialog_Load);
                adjustPageDialog.panelguide.Location = new Point((int)(Hw - (Hw * 0.5 + adjustPageDialog.panelguide.Width / 2)), (int)(Hh - (Hh * 0.5 + adjustPageDialog.panelguide.Height / 2)));
                adjustPageDialog.labelExit.Location = new Point((int)(Hw - (Hw * 0.5 + adjustPageDialog.labelExit.Width / 2)), adjustPageDialog.panelguide.Location.Y + adjustPageDialog.panelguide.Height + 20);

                //添加第三页
                haloPageDialog = new Page3Form();
                haloPageDialog.Top = 0;
                haloPageDialog.WindowState = FormWindowState.Maximized;
                haloPageDialog.Owner = this;
                haloPageDialog.TopMost = true;
                haloPageDialog.buttonprevious.Click += new System.EventHandler(P3buttonprevious_Click);
                haloPageDialog.buttonNext.Click += new System.EventHandler(P3buttonNext_Click);
                haloPageDialog.KeyDown += new System.Windows.Forms.KeyEventHandler(haloPageDialog_KeyDown);
                haloPageDialog.Load += new System.EventHandler(haloPageDialog_Load);
                haloPageDialog.panelguide.Location = new Point((int)(Hw - (Hw * 0.5 + haloPageDialog.panelguide.Width / 2)), (int)(Hh - (Hh * 0.5 + haloPageDialog.panelguide.Height / 2)));
                haloPageDialog.labelExit.Location = new Point((int)(Hw - (Hw * 0.5 + haloPageDialog.labelExit.Width / 2)), haloPageDialog.panelguide.Location.Y + haloPageDialog.panelguide.Height + 20);

                notifyIcon1.ContextMenuStrip.Enabled = false;

                IntoCalibration = true;
                cursorControl = false;
                // None of the pages is shown; the laser adjustment window opens straight away and
                // the three instruction pages are skipped.
                P3buttonNext_Click(null, null);
            }

        }

        /// <summary>
        /// Runs when the third page is first shown, so the message fields it copies must already
        /// hold their localized text by then; every button on the page gets the same 10 pt font.
        /// </summary>
        private void haloPageDialog_Load(object sender, EventArgs e)
        {
            haloPageDialog.buttonNext.Text = PageDownMsg;
            haloPageDialog.labelExit.Text = LaserExitMsg;
            haloPageDialog.buttonNext.Font = new System.Drawing.Font("Arial Unicode MS", 10f, System.Drawing.FontStyle.Regular);
            haloPageDialog.buttonprevious.Text = PageUPMsg;
            haloPageDialog.buttonprevious.Font = new System.Drawing.Font("Arial Unicode MS", 10f, System.Drawing.FontStyle.Regular);

            haloPageDialog.labelP3CC.Text = LaserP2CCMsg;
            haloPageDialog.labelP3C.Text = LaserP2CMsg;
            haloPageDialog.labelP3HE.Text = LaserP3halo;
            haloPageDialog.labelP3NH.Text = LaserP3haloNo;
            haloPageDialog.labelP3GA.Text = LaserP3haloGood;
        }

        /// <summary>
        /// Same pattern for the second page, whose labels carry the too-high, too-low, clockwise,
        /// good-alignment and screw hints.
        /// </summary>
        private void adjustPageDialog_Load(object sender, EventArgs e)
        {
            adjustPageDialog.buttonNext.Text = PageDownMsg;
            adjustPageDialog.labelExit.Text = LaserExitMsg;
            adjustPageDialog.buttonNext.Font = new System.Drawing.Font("Arial Unicode MS", 10f, System.Drawing.FontStyle.Regular);
            adjustPageDialog.buttonprevious.Text = PageUPMsg;
            adjustPageDialog.buttonprevious.Font = new System.Drawing.Font("Arial Unicode MS", 10f, System.Drawing.FontStyle.Regular);

            adjustPageDialog.labelP2Left1.Text = LaserP2toohighMsg;
            adjustPageDialog.labelP2Left2.Text = LaserP2toolowMsg;
            adjustPageDialog.labelP2M1.Text = LaserP2CCMsg;
            adjustPageDialog.labelP2M2.Text = LaserP2CMsg;
            adjustPageDialog.labelP2R1.Text = LaserP2ACCMsg;
            adjustPageDialog.labelP2R3.Text = LaserP2ACCMsg2;
            adjustPageDialog.labelP2R2.Text = LaserP2GoodMsg;
            adjustPageDialog.label1.Text = LaserP2ScrewMsg;
        }

        /// <summary>
        /// Same pattern for the first page, which has only the Next button, the exit hint and two
        /// description labels.
        /// </summary>
        private void guidancePageDialog_Load(object sender, EventArgs e)
        {
            guidancePageDialog.buttonNext.Text = PageDownMsg;
            guidancePageDialog.labelExit.Text = LaserExitMsg;
            guidancePageDialog.labelP1Left.Text = LaserP1PurposeMsg;
            guidancePageDialog.labelP1Right.Text = LaserP1DirectionMsg;

            guidancePageDialog.buttonNext.Font = new System.Drawing.Font("Arial Unicode MS", 10f, System.Drawing.FontStyle.Regular);
        }

        /// <summary>
        /// Builds and shows the full-screen laser adjustment window. Targets and labels are created
        /// and placed first, the window is shown and sized to the working area, and then the
        /// left-side items are hidden so the first view shows only the right-side set;
        /// btn_Next_Click later swaps the sets.
        /// </summary>
        private void P3buttonNext_Click(object sender, EventArgs e)
        {
            notifyIcon1.ContextMenuStrip.Enabled = false;
            b_IsPreviewOn = true;

            // A new window is created on each call; screenWidth, screenHeight, the target fields
            // and the DisplayText labels are overwritten here and later read again by
            // btn_Next_Click.
            laseradjustDialog = new LaserBeamForm();
            Rectangle workingArea = new Rectangle();
            bool multiScreensMode = false;

            laseradjustDialog.TopMost = true;

            notifyIcon1.ContextMenuStrip.Enabled = false;

            IntoCalibration = true;
            cursorControl = false;

            target = new PictureBox();

            target2 = new PictureBox();

            target3 = new PictureBox();
            target4 = new PictureBox();
            target5 = new PictureBox();
            target6 = new PictureBox();

            // multiScreensMode is a local set to false just above, so the primary screen's bounds
            // are the ones used.
            if (multiScreensMode)
            {
                foreach (Screen screen1 in Screen.AllScreens)
                {
                    if (!screen1.Primary)
                    {
                        screenWidth = screen1.Bounds.Width;     // Get Seconde Screen bounds.
                        screenHeight = screen1.Bounds.Height;
                    }
                }
            }
            else
            {
                // These fields feed every position below and are reused by btn_Next_Click when it
                // moves the preview.
                screenWidth = Screen.PrimaryScreen.Bounds.Width;
                screenHeight = Screen.PrimaryScreen.Bounds.Height;
            }

            laseradjustDialog.WindowState = FormWindowState.Normal;
            laseradjustDialog.FormBorderStyle = FormBorderStyle.None;


            // Target images are embedded resources; each GetManifestResourceStream call opens a
            // fresh stream for one Bitmap.
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            Stream myImageStream = myAssembly.GetManifestResourceStream("SPdriver.Res.targrt10x50.png");


            Bitmap myBitmap = new Bitmap(myImageStream);


            myImageStream = myAssembly.GetManifestResourceStream("SPdriver.Res.targrt10x50.png");
            Bitmap myBitmap2 = new Bitmap(myImageStream);

            myImageStream = myAssembly.GetManifestResourceStream("SPdriver.Res.targrt50x50left.png");
            Bitmap myBitmap3 = new Bitmap(myImageStream);

            myImageStream = myAssembly.GetManifestResourceStream("SPdriver.Res.targrt50x50right.png");
            Bitmap myBitmap4 = new Bitmap(myImageStream);

            myImageStream = myAssembly.GetManifestResourceStream("SPdriver.Res.targrt50x10.png");
            Bitmap myBitmap5 = new Bitmap(myImageStream);

            myImageStream = myAssembly.GetManifestResourceStream("SPdriver.Res.targrt10x50-2.png");
            Bitmap myBitmap6 = new Bitmap(myImageStream);

            myImageStream = myAssembly.GetManifestResourceStream("SPdriver.Res.LaserBeamBar.png");
            Bitmap myBitmap7 = new Bitmap(myImageStream);


            // Each PictureBox takes the exact size of its bitmap, so the edge and corner positions
            // below line up with the screen borders.
            target.Height = myBitmap6.Size.Height;
            target.Width = myBitmap6.Size.Width;
            target.Image = myBitmap6;

            target2.Height = myBitmap2.Size.Height;
            target2.Width = myBitmap2.Size.Width;
            target2.Image = myBitmap2;

            target3.Height = myBitmap3.Size.Height;
            target3.Width = myBitmap3.Size.Width;
            target3.Image = myBitmap3;

            target4.Height = myBitmap4.Size.Height;
            target4.Width = myBitmap4.Size.Width;
            target4.Image = myBitmap4;

            target5.Height = myBitmap5.Size.Height;
            target5.Width = myBitmap5.Size.Width;
            target5.Image = myBitmap5;

            // target5 and target6 share one Bitmap object.
            target6.Height = myBitmap5.Size.Height;
            target6.Width = myBitmap5.Size.Width;
            target6.Image = myBitmap5;

            // Corner targets: target sits top-left 20 pixels down, target2 top-right, target3
            // bottom-left and target4 bottom-right, each pulled in by its own size so it stays
            // fully on screen.
            target.Location = new Point(0, 20);
            target2.Location = new Point((int)screenWidth - target2.Width, 20);
            target3.Location = new Point(0, (int)screenHeight - target3.Height);
            target4.Location = new Point((int)screenWidth - target4.Width, (int)screenHeight - target4.Height);

            // Without the ceiling mask a single bottom target is centered; target6 is then not
            // placed and keeps its default location.
            if (MaskCeiling == false)
            {
                target5.Location = new Point((int)(screenWidth - (screenWidth * 0.5 + target5.Width / 2)), (int)screenHeight - target5.Height);
            }
            else
            {
                // With MaskCeiling the two bottom targets are centered at 32% and 68% of the
                // width. With W=1920 and a 40-pixel target, target5 gets X=1920-(1305.6+20)=594
                // and target6 gets X=1920-(614.4+20)=1285; both use target5's size, which is the
                // same bitmap.
                target5.Location = new Point((int)(screenWidth - (screenWidth * 0.68 + target5.Width / 2)), (int)screenHeight - target5.Height);
                target6.Location = new Point((int)(screenWidth - (screenWidth * 0.32 + target5.Width / 2)), (int)screenHeight - target5.Height);
            }

            //调整激光窗口
            laseradjustDialog.pictureBoxLaser.Size = new Size(752, 480);
            // The 752x480 preview is centered at 60% of the width: X = 0.6W - 376 and Y = H/2 -
            // 240, which gives (776, 300) on 1920x1080. btn_Next_Click later moves it to 40%.
            laseradjustDialog.pictureBoxLaser.Location = new Point((int)(screenWidth - (screenWidth * 0.4 + laseradjustDialog.pictureBoxLaser.Width / 2)), (int)(screenHeight - (screenHeight * 0.5 + laseradjustDialog.pictureBoxLaser.Height / 2)));
            laseradjustDialog.pictureBoxBar.Image = myBitmap7;
            // The bar is centered horizontally with its top at 5% of the screen height, which is
            // 54 on a 1080 screen.
            laseradjustDialog.pictureBoxBar.Location = new Point((int)(screenWidth - (screenWidth * 0.5 + laseradjustDialog.pictureBoxBar.Width / 2)), (int)(screenHeight - screenHeight * 0.95));
            // The guidance picture goes left of the bar, separated from it by 7/8 of its own width
            // (integer math), with its top at 10% of the height minus half the bar's height.
            laseradjustDialog.pictureBoxGuidance.Location = new Point(laseradjustDialog.pictureBoxBar.Location.X - laseradjustDialog.pictureBoxGuidance.Width - laseradjustDialog.pictureBoxGuidance.Width * 7 / 8, (int)(screenHeight - (screenHeight * 0.9 + laseradjustDialog.pictureBoxBar.Height / 2)));

            // richText1 and richText2 are placed at the same spot under the guidance picture;
            // btn_Next_Click hides richText1 and moves richText2 together with the guidance
            // picture.
            richText1 = new Label();
            richText1.AutoSize = true;
            richText1.Font = new System.Drawing.Font("Arial Unicode MS", 10f, System.Drawing.FontStyle.Regular);
            richText1.Text = richMsg1;
            // For right-to-left languages the label's reading order is flipped.
            if (RTLactive == true)
            {
                richText1.RightToLeft = RightToLeft.Yes;
            }

            richText1.Width = 196;
            richText1.Location = new Point(laseradjustDialog.pictureBoxGuidance.Location.X, laseradjustDialog.pictureBoxGuidance.Location.Y + laseradjustDialog.pictureBoxGuidance.Height + 30);
            laseradjustDialog.Controls.Add(richText1);

            richText2 = new Label();
            richText2.AutoSize = true;
            richText2.Font = new System.Drawing.Font("Arial Unicode MS", 10f, System.Drawing.FontStyle.Regular);
            richText2.Text = richMsg2;
            if (RTLactive == true)
            {
                richText2.RightToLeft = RightToLeft.Yes;
            }
            richText2.Width = 196;
            richText2.Location = new Point(laseradjustDialog.pictureBoxGuidance.Location.X, laseradjustDialog.pictureBoxGuidance.Location.Y + laseradjustDialog.pictureBoxGuidance.Height + 30);
            laseradjustDialog.Controls.Add(richText2);

            // groupBox1 is centered horizontally and sits below the preview by a third of its own
            // height plus 5 pixels, so it depends on the preview Location computed above.
            laseradjustDialog.groupBox1.Location = new Point((int)(screenWidth - (screenWidth * 0.5 + laseradjustDialog.groupBox1.Width / 2)), +laseradjustDialog.pictureBoxLaser.Location.Y + laseradjustDialog.pictureBoxLaser.Height + laseradjustDialog.groupBox1.Height / 3 + 5);
            // btn_Exit is stacked on btn_Next's position; it is hidden at the end of this method,
            // so the Next button is the one that shows.
            laseradjustDialog.btn_Exit.Location = new Point(laseradjustDialog.btn_Next.Location.X, laseradjustDialog.btn_Next.Location.Y);
            // labelExit sits 5 pixels under the preview, aligned with its left edge.
            laseradjustDialog.labelExit.Location = new Point(laseradjustDialog.pictureBoxLaser.Location.X, laseradjustDialog.pictureBoxLaser.Location.Y + laseradjustDialog.pictureBoxLaser.Height + 5);

            //调整激光文字Label
            DisplayTextCF = new Label();
            DisplayTextCF.AutoSize = true;
            // Each bar label doubles its default font size through ChangeFontSize.
            DisplayTextCF.Font = ChangeFontSize(DisplayTextCF.Font, DisplayTextCF.Font.Size * 2);
            DisplayTextCF.Text = "bar L3";
            DisplayTextCF.Width = DisplayTextCF.Text.Length * DisplayTextCF.Font.Height;
            // bar L3 sits at target5's X, two label heights above the screen bottom, so it has to
            // be placed after target5.
            DisplayTextCF.Location = new Point(target5.Location.X, (int)screenHeight - DisplayTextCF.Height * 2);
            laseradjustDialog.Controls.Add(DisplayTextCF);

            DisplayTextA = new Label();
            DisplayTextA.AutoSize = true;
            DisplayTextA.Font = ChangeFontSize(DisplayTextA.Font, DisplayTextA.Font.Size * 2);
            DisplayTextA.Text = "bar L1";
            DisplayTextA.Width = DisplayTextA.Text.Length * DisplayTextA.Font.Height;
            // bar L1 sits just right of the top-left target, at half that target's height.
            DisplayTextA.Location = new Point(target.Width + 10, target.Height / 2);
            laseradjustDialog.Controls.Add(DisplayTextA);

            DisplayTextB = new Label();
            DisplayTextB.AutoSize = true;
            DisplayTextB.Font = ChangeFontSize(DisplayTextB.Font, DisplayTextB.Font.Size * 2);
            DisplayTextB.Text = "bar L2";
            DisplayTextB.Width = DisplayTextB.Text.Length * DisplayTextB.Font.Height;
            // bar L2 shares bar L3's row, so DisplayTextCF must be placed first.
            DisplayTextB.Location = new Point(target.Width + 80, DisplayTextCF.Location.Y);
            laseradjustDialog.Controls.Add(DisplayTextB);


            DisplayTextCF2 = new Label();
            DisplayTextCF2.AutoSize = true;
            DisplayTextCF2.Font = ChangeFontSize(DisplayTextCF2.Font, DisplayTextCF2.Font.Size * 2);
            DisplayTextCF2.Text = "bar R3";
            DisplayTextCF2.Width = DisplayTextCF2.Text.Length * DisplayTextCF2.Font.Height;
            // bar R3 follows target6, so without MaskCeiling it takes target6's default X of 0.
            DisplayTextCF2.Location = new Point(target6.Location.X, (int)screenHeight - DisplayTextCF2.Height * 2);
            laseradjustDialog.Controls.Add(DisplayTextCF2);

            DisplayTextD = new Label();
            DisplayTextD.AutoSize = true;
            DisplayTextD.Font = ChangeFontSize(DisplayTextD.Font, DisplayTextD.Font.Size * 2);
            DisplayTextD.Text = "bar R1";
            DisplayTextD.Width = DisplayTextD.Text.Length * DisplayTextD.Font.Height;
            // bar R1 is pulled in from the right edge by a third of its estimated width (Width*2/6
            // in integer math) plus 50 pixels.
            DisplayTextD.Location = new Point((int)screenWidth - ((DisplayTextD.Width * 2 / 6) + 50), target2.Height / 2);
            laseradjustDialog.Controls.Add(DisplayTextD);

            DisplayTextE = new Label();
            DisplayTextE.AutoSize = true;
            DisplayTextE.Font = ChangeFontSize(DisplayTextE.Font, DisplayTextE.Font.Size * 2);
            DisplayTextE.Text = "bar R2";
            DisplayTextE.Width = DisplayTextE.Text.Length * DisplayTextE.Font.Height;
            // bar R2 sits left of bar R1 by half of R1's width plus 30 and shares bar R3's row, so
            // both of those must be placed before it.
            DisplayTextE.Location = new Point(DisplayTextD.Location.X - (DisplayTextD.Width / 2) - 30, DisplayTextCF2.Location.Y);
            laseradjustDialog.Controls.Add(DisplayTextE);

            // Controls added later sit lower in the z-order, so the targets draw beneath the
            // labels and the dialog's own controls wherever they overlap.
            laseradjustDialog.Controls.Add(target);
            laseradjustDialog.Controls.Add(target2);
            laseradjustDialog.Controls.Add(target3);
            laseradjustDialog.Controls.Add(target4);
            laseradjustDialog.Controls.Add(target5);
            laseradjustDialog.Controls.Add(target6);

            //引导页事件
            laseradjustDialog.pictureBoxLaser.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxLaser_Paint);
            // All handlers are attached before Show, so laseradjustDialog_Load runs on the first
            // show and closing the window reaches laseradjustDialog_FormClosed.
            laseradjustDialog.FormClosed += new FormClosedEventHandler(laseradjustDialog_FormClosed);
            laseradjustDialog.KeyDown += new System.Windows.Forms.KeyEventHandler(this.laseradjustDialog_KeyDown);
            laseradjustDialog.btn_Exit.Click += new System.EventHandler(this.btn_Exit_Click);
            laseradjustDialog.btn_Previous.Click += new System.EventHandler(this.btn_Previous_Click);
            laseradjustDialog.btn_Next.Click += new System.EventHandler(this.btn_Next_Click);
            laseradjustDialog.Load += new System.EventHandler(laseradjustDialog_Load);

            laseradjustDialog.Owner = this;
            // The window is shown first; the working-area size and the maximized state below are
            // applied to the visible window.
            laseradjustDialog.Show();
            checkBox1.Checked = false; // 取消对图像校正的保持在最顶部项

            if (multiScreensMode)
            {
                foreach (Screen screen2 in Screen.AllScreens)
                {
                    if (!screen2.Primary)
                    {
                        laseradjustDialog.Left = Screen.PrimaryScreen.Bounds.Width;
                        workingArea = Screen.GetWorkingArea(ImageCalibrationForm);  // Get working area for seconde screen
                    }
                }
            }
            else
            {
                workingArea = Screen.GetWorkingArea(laseradjustDialog);  // This method takes the form size into consideration when returning the rectangle
                laseradjustDialog.Left = 0;
            }

            laseradjustDialog.Top = 0;
            // The window is sized to the working area at the top-left and only then maximized.
            laseradjustDialog.Size = new Size(workingArea.Width, workingArea.Height);
            laseradjustDialog.WindowState = FormWindowState.Maximized;
            laseradjustDialog.pictureBoxLaser.Visible = true;
            laseradjustDialog.btn_Exit.Visible = true;
            UpdatePhotoCalibration(true);

            // HidD_FlushQueue discards input reports already queued for the device handle, so
            // reports from before this point are dropped before the timer starts.
            Win32Api.HidD_FlushQueue(OpenHIDHandle);

            // A new WinForms timer raises laserbeamimagetimer_Tick on the UI thread every 500 ms.
            laserbeamimagetimer = new System.Windows.Forms.Timer();
            laserbeamimagetimer.Tick += new System.EventHandler(this.laserbeamimagetimer_Tick);
            laserbeamimagetimer.Interval = 500;       // in milliseconds
            laserbeamimagetimer.Enabled = true;       // for activitating timer
            laserbeamimagetimer.Start();

            // Hiding the left-side labels and targets leaves only the R labels, target2, target4
            // and target6 for the first view.
            DisplayTextA.Visible = false;
            DisplayTextB.Visible = false;
            DisplayTextCF.Visible = false;
            target.Visible = false;
            target3.Visible = false;
            target5.Visible = false;
            laseradjustDialog.btn_Exit.Visible = false;
            LaserONflag = TouchFunctionONOFF(true);

            // Reloadcounter 2 leads here through initialPage 5 and jumps straight to the left-side
            // view.
            if (initialPage == 5)
            {
                btn_Next_Click(null, null);
            }
        }

        /// <summary>
        /// Esc on the laser window ends the whole wizard. It writes pending settings when
        /// Reloadcounter is nonzero, enables the tray menu again, closes and disposes the three
        /// instruction pages, restores the calibration flags, calls TouchFunctionONMenuItem_Click
        /// and then closes through btn_Exit_Click. The page fields must hold forms, so
        /// Menu_LaserBeam_Adjust_Click has to have run first.
        /// </summary>
        private void laseradjustDialog_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                if (Reloadcounter != 0)
                {
                    // The counter is cleared before the write, the same order used by the reload
                    // branch of Menu_LaserBeam_Adjust_Click.
                    Reloadcounter = 0;

                    btn_writeFlash_Click(null, null);
                }

                notifyIcon1.ContextMenuStrip.Enabled = true;

                guidancePageDialog.Close();
                guidancePageDialog.Dispose();

                haloPageDialog.Close();
                haloPageDialog.Dispose();

                adjustPageDialog.Close();
                adjustPageDialog.Dispose();

                cursorControl = true;
                IntoCalibration = false;
                TouchFunctionONMenuItem_Click(null, null);

                btn_Exit_Click(null, null);
            }

        }

        #endregion

        #region 激光参考系统导航界面
        /// <summary>
        /// Two-step button. The first press, with Page5flag false, switches to the left-side view
        /// and relabels the button with Menu_Exit's text; the next press, with Page5flag set, runs
        /// btn_Exit_Click.
        /// </summary>
        private void btn_Next_Click(object sender, EventArgs e)
        {
            if (Page5flag == false)
            {
                Assembly myAssembly = Assembly.GetExecutingAssembly();
                // The bar image is replaced with the second-side version.
                Stream myImageStream = myAssembly.GetManifestResourceStream("SPdriver.Res.LaserBeamBar2.png");
                Bitmap myBitmap = new Bitmap(myImageStream);
                laseradjustDialog.pictureBoxBar.Image = myBitmap;

                // The preview moves so its center sits at 40% of the width: X = 0.4W - 376, which
                // is 392 on a 1920 screen. labelExit follows it.
                laseradjustDialog.pictureBoxLaser.Location = new Point((int)(screenWidth - (screenWidth * 0.6 + laseradjustDialog.pictureBoxLaser.Width / 2)), (int)(screenHeight - (screenHeight * 0.5 + laseradjustDialog.pictureBoxLaser.Height / 2)));
                laseradjustDialog.labelExit.Location = new Point(laseradjustDialog.pictureBoxLaser.Location.X, laseradjustDialog.pictureBoxLaser.Location.Y + laseradjustDialog.pictureBoxLaser.Height + 5);
                // The guidance picture now goes right of the bar, half its own width away and at
                // the same height as before, and richText2 is moved under it.
                laseradjustDialog.pictureBoxGuidance.Location = new Point(laseradjustDialog.pictureBoxBar.Location.X + laseradjustDialog.pictureBoxBar.Width + laseradjustDialog.pictureBoxGuidance.Width / 2, (int)(screenHeight - (screenHeight * 0.9 + laseradjustDialog.pictureBoxBar.Height / 2)));
                richText2.Location = new Point(laseradjustDialog.pictureBoxGuidance.Location.X, laseradjustDialog.pictureBoxGuidance.Location.Y + laseradjustDialog.pictureBoxGuidance.Height + 30);

                richText1.Visible = false;
                richText2.Visible = true;

                // The visible sets swap: the R labels and right-side targets are hidden, and the L
                // labels and left-side targets are shown.
                DisplayTextD.Visible = false;
                DisplayTextE.Visible = false;
                DisplayTextCF2.Visible = false;
                target2.Visible = false;
                target4.Visible = false;
                target6.Visible = false;

                DisplayTextA.Visible = true;
                DisplayTextB.Visible = true;
                DisplayTextCF.Visible = true;
                target.Visible = true;
                target3.Visible = true;
                target5.Visible = true;
                Page5flag = true;
                // Refresh repaints the preview at its new position through pictureBoxLaser_Paint.
                laseradjustDialog.pictureBoxLaser.Refresh();
                // From now on the button carries the exit menu item's text, matching what the next
                // press does.
                laseradjustDialog.btn_Next.Text = Menu_Exit.Text;
                return;
            }
            btn_Exit_Click(null, null);
        }
        #endregion
    }
}
