/*
 * Runs the SP3 form's laser-beam adjustment and related calibration screens, and talks to the HID
 * camera with raw 65-byte reports. A timer reads a grayscale frame from the device in 64×64 tiles,
 * crops and enlarges it into FinalSource, and hands it to DoCapture. The paint handler draws a
 * mask outline over that view, and Page5flag decides which labels it draws. The same flag decides
 * how btn_Previous_Click steps back through the pages. Each device exchange first calls
 * ListForHidDevice so that OpenHIDHandle refers to the matching device. Other handlers close the
 * calibration dialogs, restart the application on exit, write a fixed test calibration set to
 * device flash, and map the stored threshold onto a 1–10 sensitivity track bar.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Management;

namespace SPdriver
{
	public partial class SP3 : System.Windows.Forms.Form
	{
        /// <summary>
        /// Steps the laser-beam dialog back one page. When Page5flag is set, it rebuilds the
        /// earlier layout inside the same dialog and clears the flag. Otherwise it stops the image
        /// timer and leaves the dialog for the halo page.
        /// </summary>
        private void btn_Previous_Click(object sender, System.EventArgs e)
        {
            if (Page5flag == true)
            {
                #region Page 4
                // GetManifestResourceStream returns null when no resource has this name, so the
                // string must match the embedded resource's full name for the Bitmap to be built.
                System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                System.IO.Stream myStream = myAssembly.GetManifestResourceStream("SPdriver.Res.LaserBeamBar.png");
                Bitmap myBitmap = new Bitmap(myStream);
                #region Set LaserBarImage
                ShowImage(laseradjustDialog.pictureBoxBar, myBitmap);
                // Centres the laser box at 60% of screen width and half of screen height, since x
                // = W − (0.4W + w/2) = 0.6W − w/2. For example, with W = 1920 and a box 800 wide,
                // x = 1920 − (768 + 400) = 752.
                laseradjustDialog.pictureBoxLaser.Location = new Point((int)(screenWidth - ((screenWidth * 0.4) + laseradjustDialog.pictureBoxLaser.Width / 2)), (int)(screenHeight - ((screenHeight * 0.5) + laseradjustDialog.pictureBoxLaser.Height / 2)));
                #endregion
                // The exit hint is left-aligned with the laser box and sits 5 pixels below it, so
                // it has to be placed after the box has moved.
                laseradjustDialog.labelExit.Location = new Point(laseradjustDialog.pictureBoxLaser.Location.X, laseradjustDialog.pictureBoxLaser.Location.Y + laseradjustDialog.pictureBoxLaser.Height + 5);

                // Puts the guidance picture left of the bar by its own width plus seven eighths of
                // that width. Its top is at 0.1 of screen height minus half the bar height. It
                // reads pictureBoxBar's current location, so the bar must already be in place.
                laseradjustDialog.pictureBoxGuidance.Location = new Point(laseradjustDialog.pictureBoxBar.Location.X - laseradjustDialog.pictureBoxGuidance.Width - ((laseradjustDialog.pictureBoxGuidance.Width) * 7 / 8), (int)(screenHeight - ((screenHeight * 0.9) + laseradjustDialog.pictureBoxBar.Height / 2)));
                richText1.Visible = true;
                richText2.Visible = false;
                // The text sits 30 pixels under the guidance picture, so this line must follow the
                // guidance placement.
                richText1.Location = new Point(laseradjustDialog.pictureBoxGuidance.Location.X, laseradjustDialog.pictureBoxGuidance.Location.Y + laseradjustDialog.pictureBoxGuidance.Height + 30);
                // The D, E and CF2 texts with targets 2, 4 and 6 are shown, and the A, B and CF
                // texts with target, target3 and target5 are hidden. The two groups are toggled as
                // opposite sets.
                DisplayTextD.Visible = true;
                DisplayTextE.Visible = true;
                DisplayTextCF2.Visible = true;
                target2.Visible = true;
                target4.Visible = true;
                target6.Visible = true;
                DisplayTextA.Visible = false;
                DisplayTextB.Visible = false;
                DisplayTextCF.Visible = false;
                target.Visible = false;
                target3.Visible = false;
                target5.Visible = false;
                laseradjustDialog.btn_Next.Text = PageDownMsg;
                // Clearing the flag also switches pictureBoxLaser_Paint from the "bar L" labels to
                // the "bar R" labels. The Refresh below repaints with the new set at once.
                Page5flag = false;
                #endregion
                laseradjustDialog.pictureBoxLaser.Refresh();
            }
            else
            {
                // Only the value 5 is reset. Any other initialPage is left as it is.
                if (initialPage == 5) //已由光平面調整頁輸出生成自訂影像
                {
                    initialPage = 0; //重設
                }

                #region Page 3
                // Stopping the timer before hiding the dialog keeps laserbeamimagetimer_Tick from
                // reading the device while the halo page is up.
                laserbeamimagetimer.Enabled = false;
                laserbeamimagetimer.Stop();
                #region Hide and Show Page on screen
                // Show comes before the Visible changes so the halo form is created on screen. The
                // laser dialog is only hidden, not closed, so it keeps its state.
                haloPageDialog.Show();
                laseradjustDialog.Visible = false;
                haloPageDialog.Visible = true;
                #endregion
                #endregion
            }
        }

        /// <summary>
        /// Escape ends calibration from the halo page. It re-enables the tray menu, closes and
        /// disposes all three page dialogs, sets cursorControl, clears IntoCalibration, and then
        /// calls the touch-on handler directly. Other keys do nothing.
        /// </summary>
        private void haloPageDialog_KeyDown(object sender, KeyEventArgs e)
        {
            #region 下一頁
            if (e.KeyCode == Keys.Escape) // escape key for close form
            {
                #region Close All Dialog
                notifyIcon1.ContextMenuStrip.Enabled = true;
                guidancePageDialog.Close();
                guidancePageDialog.Dispose();
                haloPageDialog.Close();
                haloPageDialog.Dispose();
                adjustPageDialog.Close();
                adjustPageDialog.Dispose();
                cursorControl = true;
                IntoCalibration = false;
                // Passes null for both sender and event args.
                TouchFunctionONMenuItem_Click(null, null);

                #endregion
            }
            #endregion
        }
        #region 下一頁
        /// <summary>
        /// Does the same teardown as haloPageDialog_KeyDown, bound to the guidance page. A change
        /// to one of the three Escape handlers has to be copied into the others to keep every page
        /// behaving alike.
        /// </summary>
        private void guidancePageDialog_KeyDown(object sender, KeyEventArgs e)
        {
            #region 下一頁
            if (e.KeyCode == Keys.Escape) // escape key for close form
            {
                #region Close All Dialog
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

                #endregion
            }
            #endregion
        }
        /// <summary>
        /// This is the third copy of the Escape teardown, for the adjust page.
        /// </summary>
        private void adjustPageDialog_KeyDown(object sender, KeyEventArgs e)
        {
            #region 下一頁
            if (e.KeyCode == Keys.Escape) // escape key for close form
            {
                #region Close All Dialog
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

                #endregion
            }
            #endregion
        }
        #endregion
        #region haloPageDialog
        /// <summary>
        /// Shows the halo page without hiding any other form.
        /// </summary>
        private void P2buttonNext_Click(object sender, System.EventArgs e)
        {
            haloPageDialog.Show();
        }

        /// <summary>
        /// Moves from the halo page to the adjust page. Show runs first so a form that has never
        /// been shown gets created, and then the two visibilities are swapped.
        /// </summary>
        private void P3buttonprevious_Click(object sender, System.EventArgs e)
        {
            #region Hide and Show Page on screen
            adjustPageDialog.Show();
            haloPageDialog.Visible = false;
            adjustPageDialog.Visible = true;
            #endregion
        }
        #endregion
        #region unuse button
        /// <summary>
        /// Shows the adjust form and then hides it again while making the guidance page visible, so
        /// the net effect is a move to the guidance page.
        /// </summary>
        private void P2buttonprevious_Click(object sender, System.EventArgs e)
        {
            #region Hide and Show Page on screen
            adjustPageDialog.Show();
            guidancePageDialog.Visible = true;
            adjustPageDialog.Visible = false;
            #endregion
        }

        /// <summary>
        /// Shows the adjust page without hiding any other form.
        /// </summary>
        private void P1buttonNext_Click(object sender, System.EventArgs e)
        {
            adjustPageDialog.Show();
        }
        #endregion
        /// <summary>
        /// Makes the laser dialog borderless and maximised, and fills its button and label texts
        /// from the class's string fields. The two paging buttons get Arial Unicode MS at 10 pt.
        /// </summary>
        private void laseradjustDialog_Load(object sender, System.EventArgs e)
        {
            laseradjustDialog.FormBorderStyle = FormBorderStyle.None;
            laseradjustDialog.WindowState = FormWindowState.Maximized;
            
            laseradjustDialog.btn_Exit.Text = LaserexitStr;
            laseradjustDialog.labelExit.Text = LaserExitMsg;

            laseradjustDialog.btn_Next.Text = PageDownMsg;
            laseradjustDialog.btn_Next.Font = new Font("Arial Unicode MS", 10f, FontStyle.Regular);

            laseradjustDialog.btn_Previous.Text = PageUPMsg;
            laseradjustDialog.btn_Previous.Font = new Font("Arial Unicode MS", 10f, FontStyle.Regular);
        }
        /// <summary>
        /// Reports a device read failure. FindWindow with a null class looks for a top-level window
        /// titled "Info.", and if one is already open nothing happens, so repeated failures do not
        /// stack message boxes. When the user answers OK, btn_reload_Click runs with null
        /// arguments.
        /// </summary>
        public void Docheck()
        {
            DialogResult dr;
            string infomsg = USBErrorStr;
            IntPtr childHandle = IntPtr.Zero;

            childHandle = FindWindow(null, "Info.");
            if (childHandle == IntPtr.Zero)
            {
                dr = MessageBox.Show(infomsg, "Info.", MessageBoxButtons.OK);
                if (dr == System.Windows.Forms.DialogResult.OK)
                {
                    btn_reload_Click(null, null);
                }
            }
        }
        #region 畫面for被截到的影像, Last Source
        #region Laser Beam adjust
        /// <summary>
        /// Pulls one grayscale frame from the HID camera as six 64×64 tiles, then crops it,
        /// enlarges it by 4 into FinalSource, and calls DoCapture. The timer is stopped first so a
        /// slow read cannot overlap the next tick, and this method never starts it again. When
        /// VID_List has no entries, nothing is read.
        /// </summary>
        private void laserbeamimagetimer_Tick(object sender, System.EventArgs e)
        {
            try
            {
                laserbeamimagetimer.Stop();
                if (VID_List.Items.Count > 0)
                {
                    // Opens the matching HID device so that OpenHIDHandle and OpenCapabilities are
                    // set for the write and reads below.
                    ListForHidDevice(CompareDevice, DeviceType_List.Text, GENERIC_READ + GENERIC_WRITE, FILE_SHARE_READ + FILE_SHARE_WRITE, false, false, 1); //尋找HID

                    int BytesRead;
                    uint SendBytesRead = 0;
                    byte[] SendReport = new byte[65];
                    byte[] ReceiveBuffer = new byte[65];
                    int PixelCntInSubBandImage = 0, Row = 0;
                    Color ColorValueSet;
                    // readimg is 200×150, but the tiles fill only its top-left 192×128: three
                    // tiles across and two down, each 64 pixels square.
                    Bitmap readimg = new Bitmap(200, 150, PixelFormat.Format24bppRgb);
                    Bitmap LastSource = new Bitmap(200, 150, PixelFormat.Format32bppArgb);
                    Rectangle RectArea = new Rectangle(0, 0, 180, 120);//Get the initial point(0,0);
                    Rectangle RectArea1 = new Rectangle(0, 0, 188, 120);//Get the initial point(0,0);
                    Bitmap PicPartial = new Bitmap(188, 120);//PicPartial is the result during copy and update;
                    bool Ret_ReadFile = false;//false=為否，當進行通訊時返回值會改變
                    // A zeroed OVERLAPPED with both offsets set to 0 is passed by reference to
                    // every ReadFile in this frame.
                    Win32Api.OVERLAPPED aOverlapped = new Win32Api.OVERLAPPED();
                    aOverlapped.Offset = 0;
                    aOverlapped.OffsetHigh = 0;
                    // The tile walk uses offsetY 0 and 256 with offsetX 0, 256 and 512, giving six
                    // requests. Each offset is divided by 4 (>>2) to place the tile in readimg, so
                    // offsetX 512 lands at column 128 and offsetY 256 at row 64.
                    for (int offsetY = 0; offsetY < 512; offsetY += 256)
                        for (int offsetX = 0; offsetX < 768; offsetX += 256)
                        {
                            // Builds the tile request. Bytes 5–8 carry offsetX and offsetY as
                            // little-endian 16-bit values; for offsetX = 512, byte 5 = 512 & 0xFF
                            // = 0x00 and byte 6 = 512 >> 8 = 0x02.
                            SendReport[0] = 0x00;
                            SendReport[1] = 0x04;
                            SendReport[2] = 0x31;
                            SendReport[3] = 0x02;
                            SendReport[4] = 0x00;
                            SendReport[5] = (byte)(offsetX & 0XFF);
                            SendReport[6] = (byte)((offsetX >> 8) & 0XFF);
                            SendReport[7] = (byte)(offsetY & 0XFF);
                            SendReport[8] = (byte)((offsetY >> 8) & 0XFF);
                            // The full 65-byte report is written, and neither the return value nor
                            // the byte count is checked.
                            Win32Api.WriteFile(OpenHIDHandle, SendReport, 65, out SendBytesRead, IntPtr.Zero);//送指令

                            #region 解指令
                            PixelCntInSubBandImage = 0;
                            Row = 0;
                            // A tile arrives as 69 reports carrying sequence numbers 0 to 68 in
                            // byte 4. The counters reset for each tile so every tile starts at its
                            // own top-left pixel.
                            int SequenceID = 0;
                            while (SequenceID < 69)
                            {
                                Ret_ReadFile = Win32Api.ReadFile(OpenHIDHandle, ReceiveBuffer, OpenCapabilities.InputReportByteLength, out BytesRead, ref aOverlapped);
                                //當Ret_ReadFile為false時，可利用判斷是否返回錯誤訊息來知道是否無影像輸出。
                                if (!Ret_ReadFile)
                                {
                                    // A failed read shows the device-error box and abandons the
                                    // whole frame, so FinalSource is not updated and DoCapture is
                                    // not called.
                                    Docheck();
                                    return;
                                }

                                // Reports whose byte 1 is not 0x04 are skipped and do not advance
                                // SequenceID.
                                if (ReceiveBuffer[1] == 0x04)
                                {
                                    // An out-of-order report flushes the HID input queue and drops
                                    // the rest of this tile. The outer loop then requests the next
                                    // tile, and this tile's unfilled pixels keep their earlier
                                    // values.
                                    if (ReceiveBuffer[4] != SequenceID)
                                    {
                                        Win32Api.HidD_FlushQueue(OpenHIDHandle);
                                        break;
                                    }
                                    SequenceID++;
                                    // Pixel count per tile: reports 0–67 carry 60 pixels each
                                    // (bytes 5–64), and 68 × 60 = 4080, which is 63 full rows of
                                    // 64 plus 48 pixels. The last report supplies bytes 5–20, 16
                                    // pixels, and the loop stops when the count reaches 64,
                                    // completing row 63.
                                    if (SequenceID == 69)
                                    {
                                        Thread.Sleep(0);
                                        for (int Q = 5; Q <= 20; Q++)
                                        {
                                            // Each byte becomes an opaque gray pixel with equal R,
                                            // G and B.
                                            ColorValueSet = Color.FromArgb(255, ReceiveBuffer[Q], ReceiveBuffer[Q], ReceiveBuffer[Q]);
                                            readimg.SetPixel(PixelCntInSubBandImage + (offsetX >> 2), Row + (offsetY >> 2), ColorValueSet);
                                            PixelCntInSubBandImage = PixelCntInSubBandImage + 1;
                                            if (PixelCntInSubBandImage == 64)
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        Thread.Sleep(0);
                                        for (int P = 5; P <= 64; P++)
                                        {
                                            ColorValueSet = Color.FromArgb(255, ReceiveBuffer[P], ReceiveBuffer[P], ReceiveBuffer[P]);
                                            readimg.SetPixel(PixelCntInSubBandImage + (offsetX >> 2), Row + (offsetY >> 2), ColorValueSet);
                                            PixelCntInSubBandImage = PixelCntInSubBandImage + 1;
                                            // Wraps to the next row every 64 pixels, the tile
                                            // width.
                                            if (PixelCntInSubBandImage == 64)
                                            {
                                                PixelCntInSubBandImage = 0;
                                                Row++;
                                            }
                                        }
                                    }
                                }
                            }
                            #endregion
                        }
                    #region 將影像變成188X120
                    // Disposes the blank placeholder before replacing it with the 188×120 crop
                    // taken from the top-left of readimg.
                    PicPartial.Dispose();
                    PicPartial = readimg.Clone(RectArea1, PixelFormat.Undefined);
                    #endregion

                    // picSizeChanged with a factor of 4 builds the displayed frame, which is kept
                    // in FinalSource. The working bitmaps are disposed immediately afterwards.
                    FinalSource = picSizeChanged(PicPartial, 4d); //重新變大
                    readimg.Dispose();
                    LastSource.Dispose();
                    PicPartial.Dispose();
                    DoCapture();
                }
            }
            catch (Exception EX)
            {
            }
        }
        #endregion
        #endregion        

        private void checktimer_Tick(object sender, System.EventArgs e)
        {
        }
        #region 要畫的東西(Bar框、命名)
        /// <summary>
        /// Draws the mask quadrilateral P1→P2→P3→P4→P1 in green on the laser picture, plus three
        /// red labels chosen by Page5flag. The mask points are held at four times the picture's
        /// scale, so every coordinate is divided by 4.
        /// </summary>
        private void pictureBoxLaser_Paint(object sender, PaintEventArgs e)
        {
            Pen t_Pen1 = new Pen(Brushes.Green, 1f);
            Pen t_Pen2 = new Pen(Brushes.Red, 5f);
            Font t_font = new Font("Arial", 10);
            SolidBrush redBrush = new SolidBrush(Color.Red);
            e.Graphics.DrawLine(t_Pen1, new Point(MaskP1.X / 4, MaskP1.Y / 4), new Point(MaskP2.X / 4, MaskP2.Y / 4));
            e.Graphics.DrawLine(t_Pen1, new Point(MaskP2.X / 4, MaskP2.Y / 4), new Point(MaskP3.X / 4, MaskP3.Y / 4));
            e.Graphics.DrawLine(t_Pen1, new Point(MaskP3.X / 4, MaskP3.Y / 4), new Point(MaskP4.X / 4, MaskP4.Y / 4));
            e.Graphics.DrawLine(t_Pen1, new Point(MaskP4.X / 4, MaskP4.Y / 4), new Point(MaskP1.X / 4, MaskP1.Y / 4));
            if (Page5flag == true)
            {
                e.Graphics.DrawString("bar L1", t_font, redBrush, new Point(MaskP1.X / 4, MaskP1.Y / 4 - 20));
                e.Graphics.DrawString("bar L2", t_font, redBrush, new Point(MaskP4.X / 4, MaskP4.Y / 4 + 10));
                // (MaskP3 + MaskP4) / 8 is the midpoint of the P3–P4 edge (the sum halved) scaled
                // by 1/4. This label is shifted 70 pixels left of that point, and the R set shifts
                // its label 70 pixels right.
                e.Graphics.DrawString("bar L3", t_font, redBrush, new Point((MaskP3.X + MaskP4.X) / 8 - 70, (MaskP4.Y + MaskP3.Y) / 8));
            }
            else
            {
                e.Graphics.DrawString("bar R1", t_font, redBrush, new Point(MaskP2.X / 4 - 35, MaskP2.Y / 4 - 35));
                e.Graphics.DrawString("bar R2", t_font, redBrush, new Point(MaskP3.X / 4 + 15, MaskP3.Y / 4 - 10));
                e.Graphics.DrawString("bar R3", t_font, redBrush, new Point((MaskP3.X + MaskP4.X) / 8 + 70, (MaskP4.Y + MaskP3.Y) / 8 + 20));
            }
            t_Pen1.Dispose();
            t_Pen2.Dispose();
            t_font.Dispose();
            redBrush.Dispose();
        }
        #endregion
        /// <summary>
        /// Leaves calibration by restarting the whole application. The order is: update the
        /// calibration state, stop the image timer, stop image loading, close IR, and close the
        /// preview when detectFlag is false. It then clears the laser dialog and the tray icon.
        /// </summary>
        private void btn_Exit_Click(object sender, System.EventArgs e)
        {
            UpdatePhotoCalibration(false);
            laserbeamimagetimer.Enabled = false;
            laserbeamimagetimer.Stop();

            StopLoadImage();
            IRClose();
            if (!detectFlag)
            {
                previewDialog.Close();
                imagetimer.Dispose();
            }
            Thread.Sleep(0);
            checkBox1.Checked = true;
            laseradjustDialog.Close();
            // Hiding the tray icon and disposing its icon before the process ends removes it from
            // the notification area rather than leaving a stale entry.
            if (notifyIcon1.Icon != null)
            {
                notifyIcon1.Visible = false;
                notifyIcon1.Icon.Dispose();
            }
            Program.Run.Close();
            // Application.Restart launches a new instance, and the current process is then killed
            // so that nothing after this handler runs in it.
            System.Windows.Forms.Application.Restart();
            Process IGui;
            IGui = Process.GetCurrentProcess();
            IGui.Kill();
        }
        private void laseradjustDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        #region FlashCam Erase
        /// <summary>
        /// Erases the camera flash through FlashErase with argument 1.
        /// </summary>
        private void button6_Click(object sender, EventArgs e)
        {
            FlashErase(1);
        }
        #endregion

        #region FlashCam test data
        /// <summary>
        /// Writes a fixed test calibration set to device flash. It erases first, reopens the HID
        /// device, sends eight 65-byte reports, and finally reloads. Every value is hard-coded
        /// below.
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {
            #region testing value
            uint SequencesBytesRead = 0;
            byte[] SendReport = new byte[65];
            Win32Api.OVERLAPPED aOverlapped = new Win32Api.OVERLAPPED();
            aOverlapped.Offset = 0;
            aOverlapped.OffsetHigh = 0;

            int MaxIR = 46;
            int MinIR = 32;   // minimum sensitivity shall not be below 32

            // Threshold works out equal to MinIR, that is 32.
            int Threshold = MinIR - 0;

            int camCaptureLowerBoundOffsetX = 510;
            int camCaptureUpperBoundOffsetX = 622;

            int P1_x = 2447; // Upper Left x coordinate
            int P1_y = 1133; // Upper Left y coordinate
            int P2_x = 651;  // Upper Right x coordinate
            int P2_y = 1491; // Upper Right y coordinate
            int P3_x = 1943; // Lower Right x coordinate
            int P3_y = 1675; // Lower Right y coordinate
            int P4_x = 718;  // Lower Left x coordinate
            int P4_y = 676;  // Lower Left y coordinate

            int P5_x = 2333; // Upper Left x coordinate
            int P5_y = 1102; // Upper Left y coordinate
            int P6_x = 777;  // Upper Right x coordinate
            int P6_y = 1511; // Upper Right y coordinate
            int P7_x = 1854; // Lower Right x coordinate
            int P7_y = 1664; // Lower Right y coordinate
            int P8_x = 516;  // Lower Left x coordinate
            int P8_y = 615;  // Lower Left y coordinate

            int P9_x = 2449; // Upper Left x coordinate
            int P9_y = 1134; // Upper Left y coordinate
            int P10_x = 655;  // Upper Right x coordinate
            int P10_y = 1489; // Upper Right y coordinate
            int P11_x = 1945; // Lower Right x coordinate
            int P11_y = 1675; // Lower Right y coordinate
            int P12_x = 720;  // Lower Left x coordinate
            int P12_y = 679;  // Lower Left y coordinate

            int P13_x = 2332; // Upper Left x coordinate
            int P13_y = 1103; // Upper Left y coordinate
            int P14_x = 776;  // Upper Right x coordinate
            int P14_y = 1513; // Upper Right y coordinate
            int P15_x = 1853; // Lower Right x coordinate
            int P15_y = 1665; // Lower Right y coordinate
            int P16_x = 145;  // Lower Left x coordinate
            int P16_y = 299;  // Lower Left y coordinate

            int P17_x = 2804; // Upper Left x coordinate
            int P17_y = 1070; // Upper Left y coordinate
            int P18_x = 2089; // Upper Right x coordinate
            int P18_y = 1737; // Upper Right y coordinate
            int P19_x = 521;  // Lower Right x coordinate
            int P19_y = 1528; // Lower Right y coordinate
            int P20_x = 1280; // Lower Left x coordinate
            int P20_y = 800;  // Lower Left y coordinate
            #endregion

            // Without any entry in VID_List, nothing is erased or written.
            if (VID_List.Items.Count > 0)
            {
                FlashErase(1);

                ListForHidDevice(CompareDevice, DeviceType_List.Text, GENERIC_READ + GENERIC_WRITE, FILE_SHARE_READ + FILE_SHARE_WRITE, false, false, 1); //尋找HID

                #region Set, Write, and Get
                // 1st block
                SendReport[0] = 0x00;
                // All eight reports share this header: byte 1 = 0x02, byte 2 = 0x01, byte 3
                // stepping by 32 (0, 32 … 224), byte 4 = 0, and byte 5 a block number from 10 to
                // 17. The buffer is never cleared between blocks, so any byte a block does not set
                // keeps the previous block's value.
                SendReport[1] = 0x02;
                SendReport[2] = 0x01;
                SendReport[3] = 0x00;
                SendReport[4] = 0x00;
                SendReport[5] = 10;
                // Every 16-bit value is split low byte first. For example, MaxIR 46 gives 0x2E,
                // 0x00, and P1_x 2447 gives 2447 & 0xFF = 143 (0x8F) and 2447 >> 8 = 9.
                SendReport[6] = (byte)(Convert.ToInt32(MaxIR) & 0xFF);
                SendReport[7] = (byte)((Convert.ToInt32(MaxIR) >> 8) & 0xFF);
                SendReport[8] = (byte)(Convert.ToInt32(MinIR) & 0xFF);
                SendReport[9] = (byte)((Convert.ToInt32(MinIR) >> 8) & 0xFF);

                SendReport[10] = (byte)(Convert.ToInt32(camCaptureLowerBoundOffsetX) & 0xFF);
                SendReport[11] = (byte)((Convert.ToInt32(camCaptureLowerBoundOffsetX) >> 8) & 0xFF);
                SendReport[12] = (byte)(Convert.ToInt32(camCaptureUpperBoundOffsetX) & 0xFF);
                SendReport[13] = (byte)((Convert.ToInt32(camCaptureUpperBoundOffsetX) >> 8) & 0xFF);

                SendReport[14] = (byte)(Convert.ToInt32(P1_x) & 0xFF);
                SendReport[15] = (byte)((Convert.ToInt32(P1_x) >> 8) & 0xFF);
                SendReport[16] = (byte)(Convert.ToInt32(P1_y) & 0xFF);
                SendReport[17] = (byte)((Convert.ToInt32(P1_y) >> 8) & 0xFF);

                SendReport[18] = (byte)(Convert.ToInt32(P2_x) & 0xFF);
                SendReport[19] = (byte)((Convert.ToInt32(P2_x) >> 8) & 0xFF);
                SendReport[20] = (byte)(Convert.ToInt32(P2_y) & 0xFF);
                SendReport[21] = (byte)((Convert.ToInt32(P2_y) >> 8) & 0xFF);

                SendReport[22] = (byte)(Convert.ToInt32(P3_x) & 0xFF);
                SendReport[23] = (byte)((Convert.ToInt32(P3_x) >> 8) & 0xFF);
                SendReport[24] = (byte)(Convert.ToInt32(P3_y) & 0xFF);
                SendReport[25] = (byte)((Convert.ToInt32(P3_y) >> 8) & 0xFF);

                // Block 1 ends with a zero byte and then Threshold. Only the low byte of Threshold
                // is sent, so one byte carries it.
                SendReport[26] = 0;
                SendReport[27] = (byte)(Convert.ToInt32(Threshold) & 0xFF);
                Win32Api.WriteFile(OpenHIDHandle, SendReport, 65, out SequencesBytesRead, IntPtr.Zero);

                // 2nd block
                SendReport[0] = 0x00;
                SendReport[1] = 0x02;
                SendReport[2] = 0x01;
                SendReport[3] = 32;
                SendReport[4] = 0x00;
                SendReport[5] = 11;
                SendReport[6] = 0;
                // Block 2 carries three bytes of the Version array at bytes 7–9, then P16 to P20
                // from byte 10 onwards.
                SendReport[7] = Version[0];
                SendReport[8] = Version[1];
                SendReport[9] = Version[2];

                SendReport[10] = (byte)(Convert.ToInt32(P16_x) & 0xFF);
                SendReport[11] = (byte)((Convert.ToInt32(P16_x) >> 8) & 0xFF);
                SendReport[12] = (byte)(Convert.ToInt32(P16_y) & 0xFF);
                SendReport[13] = (byte)((Convert.ToInt32(P16_y) >> 8) & 0xFF);

                SendReport[14] = (byte)(Convert.ToInt32(P17_x) & 0xFF);
                SendReport[15] = (byte)((Convert.ToInt32(P17_x) >> 8) & 0xFF);
                SendReport[16] = (byte)(Convert.ToInt32(P17_y) & 0xFF);
                SendReport[17] = (byte)((Convert.ToInt32(P17_y) >> 8) & 0xFF);

                SendReport[18] = (byte)(Convert.ToInt32(P18_x) & 0xFF);
                SendReport[19] = (byte)((Convert.ToInt32(P18_x) >> 8) & 0xFF);
                SendReport[20] = (byte)(Convert.ToInt32(P18_y) & 0xFF);
                SendReport[21] = (byte)((Convert.ToInt32(P18_y) >> 8) & 0xFF);

                SendReport[22] = (byte)(Convert.ToInt32(P19_x) & 0xFF);
                SendReport[23] = (byte)((Convert.ToInt32(P19_x) >> 8) & 0xFF);
                SendReport[24] = (byte)(Convert.ToInt32(P19_y) & 0xFF);
                SendReport[25] = (byte)((Convert.ToInt32(P19_y) >> 8) & 0xFF);

                SendReport[26] = (byte)(Convert.ToInt32(P20_x) & 0xFF);
                SendReport[27] = (byte)((Convert.ToInt32(P20_x) >> 8) & 0xFF);
                SendReport[28] = (byte)(Convert.ToInt32(P20_y) & 0xFF);
                SendReport[29] = (byte)((Convert.ToInt32(P20_y) >> 8) & 0xFF);
                SendReport[30] = 0;
                Win32Api.WriteFile(OpenHIDHandle, SendReport, 65, out SequencesBytesRead, IntPtr.Zero);

                // 3rd block
                SendReport[0] = 0x00;
                SendReport[1] = 0x02;
                SendReport[2] = 0x01;
                SendReport[3] = 64;
                SendReport[4] = 0x00;
                SendReport[5] = 12;
                // Block 3 is 25 single-byte constants, written as five groups of five.
                SendReport[6] = 3;
                SendReport[7] = 4;
                SendReport[8] = 4;
                SendReport[9] = 7;
                SendReport[10] = 7;

                SendReport[11] = 3;
                SendReport[12] = 3;
                SendReport[13] = 4;
                SendReport[14] = 5;
                SendReport[15] = 6;

                SendReport[16] = 2;
                SendReport[17] = 2;
                SendReport[18] = 3;
                SendReport[19] = 4;
                SendReport[20] = 5;

                SendReport[21] = 2;
                SendReport[22] = 2;
                SendReport[23] = 3;
                SendReport[24] = 5;
                SendReport[25] = 6;

                SendReport[26] = 2;
                SendReport[27] = 2;
                SendReport[28] = 3;
                SendReport[29] = 5;
                SendReport[30] = 8;
                Win32Api.WriteFile(OpenHIDHandle, SendReport, 65, out SequencesBytesRead, IntPtr.Zero);

                // 4th block
                SendReport[0] = 0x00;
                SendReport[1] = 0x02;
                SendReport[2] = 0x01;
                SendReport[3] = 96;
                SendReport[4] = 0x00;
                SendReport[5] = 13;
                // Block 4 holds twelve 16-bit constants in two runs of six, each run starting at
                // 0. The largest, 752, splits into 0xF0 and 0x02.
                SendReport[6] = (byte)(0 & 0xff);
                SendReport[7] = (byte)((0 >> 8) & 0xff);

                SendReport[8] = (byte)(187 & 0xff);
                SendReport[9] = (byte)((187 >> 8) & 0xff);

                SendReport[10] = (byte)(300 & 0xff);
                SendReport[11] = (byte)((300 >> 8) & 0xff);

                SendReport[12] = (byte)(375 & 0xff);
                SendReport[13] = (byte)((375 >> 8) & 0xff);

                SendReport[14] = (byte)(441 & 0xff);
                SendReport[15] = (byte)((441 >> 8) & 0xff);

                SendReport[16] = (byte)(752 & 0xff);
                SendReport[17] = (byte)((752 >> 8) & 0xff);

                SendReport[18] = (byte)(0 & 0xff);
                SendReport[19] = (byte)((0 >> 8) & 0xff);

                SendReport[20] = (byte)(182 & 0xff);
                SendReport[21] = (byte)((182 >> 8) & 0xff);
                SendReport[22] = (byte)(292 & 0xff);
                SendReport[23] = (byte)((292 >> 8) & 0xff);

                SendReport[24] = (byte)(363 & 0xff);
                SendReport[25] = (byte)((363 >> 8) & 0xff);
                SendReport[26] = (byte)(404 & 0xff);
                SendReport[27] = (byte)((404 >> 8) & 0xff);

                SendReport[28] = (byte)(480 & 0xff);
                SendReport[29] = (byte)((480 >> 8) & 0xff);
                Win32Api.WriteFile(OpenHIDHandle, SendReport, 65, out SequencesBytesRead, IntPtr.Zero);

                // 5th block
                SendReport[0] = 0x00;
                SendReport[1] = 0x02;
                SendReport[2] = 0x01;
                SendReport[3] = 128;
                SendReport[4] = 0x00;
                SendReport[5] = 14;
                // Block 5 sets only byte 6 before starting coordinates at byte 10. Bytes 7–9
                // therefore still hold block 4's values: 0, 187 and 0. It then carries P4 to P7.
                SendReport[6] = 0;

                SendReport[10] = (byte)(Convert.ToInt32(P4_x) & 0xff);
                SendReport[11] = (byte)((Convert.ToInt32(P4_x) >> 8) & 0xff);
                SendReport[12] = (byte)(Convert.ToInt32(P4_y) & 0xff);
                SendReport[13] = (byte)((Convert.ToInt32(P4_y) >> 8) & 0xff);

                SendReport[14] = (byte)(Convert.ToInt32(P5_x) & 0xff);
                SendReport[15] = (byte)((Convert.ToInt32(P5_x) >> 8) & 0xff);
                SendReport[16] = (byte)(Convert.ToInt32(P5_y) & 0xff);
                SendReport[17] = (byte)((Convert.ToInt32(P5_y) >> 8) & 0xff);

                SendReport[18] = (byte)(Convert.ToInt32(P6_x) & 0xff);
                SendReport[19] = (byte)((Convert.ToInt32(P6_x) >> 8) & 0xff);
                SendReport[20] = (byte)(Convert.ToInt32(P6_y) & 0xff);
                SendReport[21] = (byte)((Convert.ToInt32(P6_y) >> 8) & 0xff);

                SendReport[22] = (byte)(Convert.ToInt32(P7_x) & 0xff);
                SendReport[23] = (byte)((Convert.ToInt32(P7_x) >> 8) & 0xff);
                SendReport[24] = (byte)(Convert.ToInt32(P7_y) & 0xff);
                SendReport[25] = (byte)((Convert.ToInt32(P7_y) >> 8) & 0xff);
                Win32Api.WriteFile(OpenHIDHandle, SendReport, 65, out SequencesBytesRead, IntPtr.Zero);

                // 6th block
                SendReport[0] = 0x00;
                SendReport[1] = 0x02;
                SendReport[2] = 0x01;
                SendReport[3] = 160;
                SendReport[4] = 0x00;
                SendReport[5] = 15;
                SendReport[6] = 0;

                // Block 6 repeats block 1's capture bounds and P1 to P3 at the same byte
                // positions, 10 through 25.
                SendReport[10] = (byte)(Convert.ToInt32(camCaptureLowerBoundOffsetX) & 0xff);
                SendReport[11] = (byte)((Convert.ToInt32(camCaptureLowerBoundOffsetX) >> 8) & 0xff);
                SendReport[12] = (byte)(Convert.ToInt32(camCaptureUpperBoundOffsetX) & 0xff);
                SendReport[13] = (byte)((Convert.ToInt32(camCaptureUpperBoundOffsetX) >> 8) & 0xff);

                SendReport[14] = (byte)(Convert.ToInt32(P1_x) & 0xff);
                SendReport[15] = (byte)((Convert.ToInt32(P1_x) >> 8) & 0xff);
                SendReport[16] = (byte)(Convert.ToInt32(P1_y) & 0xff);
                SendReport[17] = (byte)((Convert.ToInt32(P1_y) >> 8) & 0xff);

                SendReport[18] = (byte)(Convert.ToInt32(P2_x) & 0xff);
                SendReport[19] = (byte)((Convert.ToInt32(P2_x) >> 8) & 0xff);
                SendReport[20] = (byte)(Convert.ToInt32(P2_y) & 0xff);
                SendReport[21] = (byte)((Convert.ToInt32(P2_y) >> 8) & 0xff);

                SendReport[22] = (byte)(Convert.ToInt32(P3_x) & 0xff);
                SendReport[23] = (byte)((Convert.ToInt32(P3_x) >> 8) & 0xff);
                SendReport[24] = (byte)(Convert.ToInt32(P3_y) & 0xff);
                SendReport[25] = (byte)((Convert.ToInt32(P3_y) >> 8) & 0xff);
                Win32Api.WriteFile(OpenHIDHandle, SendReport, 65, out SequencesBytesRead, IntPtr.Zero);

                // 7th block
                SendReport[0] = 0x00;
                SendReport[1] = 0x02;
                SendReport[2] = 0x01;
                SendReport[3] = 192;
                SendReport[4] = 0x00;
                SendReport[5] = 16;
                SendReport[6] = 0;

                // Block 7 carries P8 to P11 in block 5's layout. Block 8 below carries P12 to P15
                // in the same layout.
                SendReport[10] = (byte)(Convert.ToInt32(P8_x) & 0xff);
                SendReport[11] = (byte)((Convert.ToInt32(P8_x) >> 8) & 0xff);
                SendReport[12] = (byte)(Convert.ToInt32(P8_y) & 0xff);
                SendReport[13] = (byte)((Convert.ToInt32(P8_y) >> 8) & 0xff);

                SendReport[14] = (byte)(Convert.ToInt32(P9_x) & 0xff);
                SendReport[15] = (byte)((Convert.ToInt32(P9_x) >> 8) & 0xff);
                SendReport[16] = (byte)(Convert.ToInt32(P9_y) & 0xff);
                SendReport[17] = (byte)((Convert.ToInt32(P9_y) >> 8) & 0xff);

                SendReport[18] = (byte)(Convert.ToInt32(P10_x) & 0xff);
                SendReport[19] = (byte)((Convert.ToInt32(P10_x) >> 8) & 0xff);
                SendReport[20] = (byte)(Convert.ToInt32(P10_y) & 0xff);
                SendReport[21] = (byte)((Convert.ToInt32(P10_y) >> 8) & 0xff);

                SendReport[22] = (byte)(Convert.ToInt32(P11_x) & 0xff);
                SendReport[23] = (byte)((Convert.ToInt32(P11_x) >> 8) & 0xff);
                SendReport[24] = (byte)(Convert.ToInt32(P11_y) & 0xff);
                SendReport[25] = (byte)((Convert.ToInt32(P11_y) >> 8) & 0xff);
                Win32Api.WriteFile(OpenHIDHandle, SendReport, 65, out SequencesBytesRead, IntPtr.Zero);

                // 8th block
                SendReport[0] = 0x00;
                SendReport[1] = 0x02;
                SendReport[2] = 0x01;
                SendReport[3] = 224;
                SendReport[4] = 0x00;
                SendReport[5] = 17;
                SendReport[6] = 0;

                SendReport[10] = (byte)(Convert.ToInt32(P12_x) & 0xff);
                SendReport[11] = (byte)((Convert.ToInt32(P12_x) >> 8) & 0xff);
                SendReport[12] = (byte)(Convert.ToInt32(P12_y) & 0xff);
                SendReport[13] = (byte)((Convert.ToInt32(P12_y) >> 8) & 0xff);

                SendReport[14] = (byte)(Convert.ToInt32(P13_x) & 0xff);
                SendReport[15] = (byte)((Convert.ToInt32(P13_x) >> 8) & 0xff);
                SendReport[16] = (byte)(Convert.ToInt32(P13_y) & 0xff);
                SendReport[17] = (byte)((Convert.ToInt32(P13_y) >> 8) & 0xff);

                SendReport[18] = (byte)(Convert.ToInt32(P14_x) & 0xff);
                SendReport[19] = (byte)((Convert.ToInt32(P14_x) >> 8) & 0xff);
                SendReport[20] = (byte)(Convert.ToInt32(P14_y) & 0xff);
                SendReport[21] = (byte)((Convert.ToInt32(P14_y) >> 8) & 0xff);

                SendReport[22] = (byte)(Convert.ToInt32(P15_x) & 0xff);
                SendReport[23] = (byte)((Convert.ToInt32(P15_x) >> 8) & 0xff);
                SendReport[24] = (byte)(Convert.ToInt32(P15_y) & 0xff);
                SendReport[25] = (byte)((Convert.ToInt32(P15_y) >> 8) & 0xff);
                Win32Api.WriteFile(OpenHIDHandle, SendReport, 65, out SequencesBytesRead, IntPtr.Zero);

                // The reload runs after all eight writes, whatever they returned.
                btn_reload_Click(null, null);
                #endregion
            }
        }
        #endregion


        #region Numeric Jitter Change
        /// <summary>
        /// Smoothing changes reach the device only while b_HIDstart is set. The decimal value is
        /// cast to int before it is passed on.
        /// </summary>
        private void numeric_smoothing_ValueChanged(object sender, System.EventArgs e)
        {
            if (b_HIDstart)
            {
                JitterSmooth((int)numeric_smoothing.Value);
            }
        }
        #endregion

        /// <summary>
        /// CheckedChanged also fires when a radio button is unchecked. Each handler therefore runs
        /// on any change to its own button and applies its fixed flip pair whatever the new state.
        /// </summary>
        private void radioFront_CheckedChanged(object sender, System.EventArgs e)
        {
            UpdateImageFlip(false, false);
        }

        /// <summary>
        /// Applies the true, true flip pair to the image.
        /// </summary>
        private void radioCeiling_CheckedChanged(object sender, System.EventArgs e)
        {
            UpdateImageFlip(true, true);
        }


        #region Sensitivity Setting
        /// <summary>
        /// Builds a new ThresholdForm on every menu click and attaches its load, track bar, exit
        /// and closing handlers before Show, so that Load reaches thresholdDialog_Load. The tray
        /// menu is disabled after the dialog is shown.
        /// </summary>
        private void Menu_Threshold_Adjust_Click(object sender, EventArgs e)
        {
            thresholdDialog = new ThresholdForm();
            thresholdDialog.Load += new System.EventHandler(thresholdDialog_Load);
            thresholdDialog.ThresholdtrackBar.ValueChanged += new System.EventHandler(ThresholdtrackBar_ValueChanged);
            thresholdDialog.btn_Threshold_Exit.Click += new System.EventHandler(btn_Threshold_Exit_Click);
            thresholdDialog.FormClosing += new System.Windows.Forms.FormClosingEventHandler(thresholdDialog_FormClosing);
            thresholdDialog.Show();
            notifyIcon1.ContextMenuStrip.Enabled = false;
        }
        /// <summary>
        /// Every close request is cancelled, including the title-bar close box, so closing the
        /// window does not remove the form.
        /// </summary>
        private void thresholdDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// Draws the pts2 points, sets the dialog's texts, and then maps numeric_threshold to a
        /// track bar position from 1 to 10. A higher threshold gives a lower position.
        /// </summary>
        private void thresholdDialog_Load(object sender, EventArgs e)
        {
            DrawPointOnThresholdForm(pts2, 0);
            thresholdDialog.btn_Threshold_Exit.Text = LaserexitStr;
            thresholdDialog.Text = Menu_Threshold_Adjust.Text;
            thresholdDialog.label1.Text = SensitivityStr + ":";
            #region Set the value of Sensitivity
            // Values from 24 to 61 pass the range check, but only the ten listed ones have their
            // own position. Any other in-range value, such as 40, falls to position 4, the same
            // position as 46. The decimal is cast to int, so 46.7 truncates to 46 and also maps to
            // 4. ThresholdtrackBar_ValueChanged is attached before Show, so setting Value here can
            // raise it whenever the position changes.
            if ((numeric_threshold.Value >= 24) && (numeric_threshold.Value <= 61))
            {
                switch ((int)numeric_threshold.Value)
                {
                    case 61: thresholdDialog.ThresholdtrackBar.Value = 1; break;
                    case 56: thresholdDialog.ThresholdtrackBar.Value = 2; break;
                    case 51: thresholdDialog.ThresholdtrackBar.Value = 3; break;
                    case 46: thresholdDialog.ThresholdtrackBar.Value = 4; break;
                    case 42: thresholdDialog.ThresholdtrackBar.Value = 5; break;
                    case 38: thresholdDialog.ThresholdtrackBar.Value = 6; break;
                    case 34: thresholdDialog.ThresholdtrackBar.Value = 7; break;
                    case 30: thresholdDialog.ThresholdtrackBar.Value = 8; break;
                    case 27: thresholdDialog.ThresholdtrackBar.Value = 9; break;
                    case 24: thresholdDialog.ThresholdtrackBar.Value = 10; break;
                    default: thresholdDialog.ThresholdtrackBar.Value = 4; break;
                }
            }
            else
            {
                // A value below 24 or above 61 shows this message, and the track bar is then set
                // to position 4.
                MessageBox.Show(" Sensitivity level is out of range.");
                thresholdDialog.ThresholdtrackBar.Value = 4;
            }
            #endregion
        }
        #endregion
    }
}
