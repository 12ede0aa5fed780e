using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SPdriver
{
    public partial class SP3 : System.Windows.Forms.Form
    {
        #region Pen input state
        // Screen point where the current touch went down. Once the pen leaves it by more than
        // PenLongPressSlop pixels, the touch no longer counts as a long press.
        private Point penPressPoint;
        private const int PenLongPressSlop = 10;
        #endregion

        #region Input report
        /// <summary>
        /// Handles one camera report on the UI thread (ReadDataThread). A point report has [1] =
        /// 0x01 and [4] = n, then n records of 6 bytes: id, state (1 down, 0 up), X LE16, Y LE16 in
        /// the 3008 x 1920 camera space. The buffer is reused by the reader, so nothing keeps it.
        /// </summary>
        private void ShowHIDData(byte[] buffer)
        {
            if (buffer[1] != 0x01)
                return;

            int n = Math.Min((int)buffer[4], 10);
            byte[] ids = new byte[10];
            byte[] states = new byte[10];
            Point[] cams = new Point[10];
            Point[] screens = new Point[10];
            // Screen points of the contacts that are down; first is the index of the first one.
            List<Point> held = new List<Point>();
            int first = -1;
            for (int i = 0; i < n; i++)
            {
                int o = 5 + 6 * i;
                ids[i] = buffer[o];
                states[i] = buffer[o + 1];
                cams[i] = new Point(buffer[o + 2] | (buffer[o + 3] << 8), buffer[o + 4] | (buffer[o + 5] << 8));
                screens[i] = PenToScreen(cams[i]);
                if (states[i] == 1)
                {
                    if (first < 0)
                        first = i;
                    held.Add(screens[i]);
                }
            }
            bool down = first >= 0;
            // m_DownState holds the pen state of the previous report, so a touch starts here.
            bool touchStart = down && !m_DownState;
            m_DownState = down;

            if (KeyState)
            {
                // RM hotkey setup: each touch arms the capture again; RMHotKeystate starts
                // DelayTimer, whose tick records the slot.
                if (touchStart)
                {
                    UPflag = false;
                    Delayflag = false;
                    Trigerflag = true;
                }
                if (down)
                    RMHotKeystate(screens[first]);
            }
            else if (MaskCalibration)
            {
                // Pen mask calibration in camera space: every sample, and the release report.
                if (n > 0)
                    MaskcalibrationStatus(cams[0].X, cams[0].Y);
            }
            else if (IntoCalibration)
            {
                // Manual and device calibration take the raw camera point of each sample.
                if (down)
                {
                    x = cams[first].X;
                    y = cams[first].Y;
                    calibrationstate();
                }
            }
            else if (cursorControl)
            {
                if (touchStart)
                {
                    // Only a touch that starts inside the touch area counts. One that starts on an
                    // RM hotkey runs the hotkey and sends nothing else.
                    buttonDown = checkPointInMaskArea(cams[first].X, cams[first].Y)
                        && (ONOFFRecord <= 0 || RMcheckHotKeyPointInArea(screens[first].X, screens[first].Y) == 255);
                }
                if (buttonDown)
                {
                    if (MouseorPoint)
                    {
                        SendPenPoints(held);
                    }
                    else if (TouchDeviceFlag)
                    {
                        SendPenTouch(down, ids, states, screens);
                    }
                    else
                    {
                        SendPenMouse(down, touchStart, down ? screens[first] : screens[0]);
                    }
                }
            }
            if (!down)
                buttonDown = false;
        }

        /// <summary>
        /// Camera point to screen pixels through the calibration warp, shifted by the particle
        /// setting (offsetx, offsety).
        /// </summary>
        private Point PenToScreen(Point cam)
        {
            float sx = 0, sy = 0;
            warper.warp(cam.X, cam.Y, ref sx, ref sy);
            return new Point((int)Math.Round(sx) + offsetx, (int)Math.Round(sy) + offsety);
        }

        /// <summary>
        /// The whiteboard program's window gets the points held, at most five.
        /// </summary>
        private void SendPenPoints(List<Point> held)
        {
            switch (held.Count)
            {
                case 0:
                    break;
                case 1:
                    SendLightPoint(held[0]);
                    break;
                case 2:
                    SendDualLightPoint(held[0], held[1]);
                    break;
                case 3:
                    SendLightThreePoint(held[0], held[1], held[2]);
                    break;
                case 4:
                    SendLightFourPoint(held[0], held[1], held[2], held[3]);
                    break;
                default:
                    SendLightFivePoint(held[0], held[1], held[2], held[3], held[4]);
                    break;
            }
        }

        /// <summary>
        /// Touch-device mode: the ten-contact report goes back to the device, each contact with its
        /// own state while any is down; the release goes through processSP10_TenPoints_TouchUP.
        /// </summary>
        private void SendPenTouch(bool down, byte[] ids, byte[] states, Point[] screens)
        {
            byte[] report = new byte[65];
            uint written = 0;
            if (!down)
            {
                processSP10_TenPoints_TouchUP(ids[0], screens[0], ids[1], screens[1], ids[2], screens[2], ids[3], screens[3], ids[4], screens[4],
                    ids[5], screens[5], ids[6], screens[6], ids[7], screens[7], ids[8], screens[8], ids[9], screens[9],
                    ref report, ref OpenHIDHandle, ref OpenCapabilities, ref written);
                return;
            }
            report[1] = 0x01;
            report[2] = 0x02;
            report[4] = 10;
            for (int i = 0; i < 10; i++)
            {
                // Same layout and 0..32768 scaling as processSP10_TenPoints_TouchUP.
                int o = 5 + 6 * i;
                int tx = (int)(screens[i].X * (32768f / screenWidth));
                int ty = (int)(screens[i].Y * (32768f / screenHeight));
                report[o] = ids[i];
                report[o + 1] = states[i];
                report[o + 2] = (byte)(tx & 0xFF);
                report[o + 3] = (byte)((tx & 0xFF00) >> 8);
                report[o + 4] = (byte)(ty & 0xFF);
                report[o + 5] = (byte)((ty & 0xFF00) >> 8);
            }
            Win32Api.WriteFile(OpenHIDHandle, report, OpenCapabilities.OutputReportByteLength, out written, IntPtr.Zero);
        }

        /// <summary>
        /// Mouse mode: the touch start moves and presses the left button, samples move, the release
        /// lets go. A touch held within PenLongPressSlop until XP_RKey_timer sets RKeyFlag ends
        /// with a right click from click_timer after the release.
        /// </summary>
        private void SendPenMouse(bool down, bool touchStart, Point p)
        {
            uint flags;
            if (down)
            {
                // MOUSEEVENTF_MOVE | MOUSEEVENTF_ABSOLUTE, plus LEFTDOWN at the touch start.
                flags = 0x8001;
                if (touchStart)
                {
                    flags |= 0x0002;
                    penPressPoint = p;
                    RKeyFlag = false;
                    XP_RKey_timer.Stop();
                    XP_RKey_timer.Start();
                }
                else if (Math.Abs(p.X - penPressPoint.X) > PenLongPressSlop || Math.Abs(p.Y - penPressPoint.Y) > PenLongPressSlop)
                {
                    XP_RKey_timer.Stop();
                    RKeyFlag = false;
                }
            }
            else
            {
                // MOUSEEVENTF_LEFTUP where the cursor is.
                flags = 0x0004;
                XP_RKey_timer.Stop();
            }

            int w = (int)screenWidth;
            int h = (int)screenHeight;
            INPUT[] inputs = new INPUT[1];
            inputs[0].type = (int)Win32Api.InputType.INPUT_MOUSE;
            // Absolute coordinates are 0..65535 over the screen, rounded up so that the pixel
            // (dx * width / 65536) comes back exactly.
            inputs[0].mi.dx = (int)(((long)p.X * 65536 + w - 1) / w);
            inputs[0].mi.dy = (int)(((long)p.Y * 65536 + h - 1) / h);
            inputs[0].mi.dwFlags = flags;
            Win32Api.SendInput(1, inputs, Marshal.SizeOf(inputs[0]));

            if (!down && RKeyFlag)
            {
                RKeyFlag = false;
                click_timer.Start();
            }
        }
        #endregion

        #region Calibration marks
        /// <summary>
        /// Takes the white pixels (3008 x 1920 space) found around one calibration mark and adds
        /// the middle of their bounds to centerPoint, unless it lies within keyValue of a mark
        /// already there (check_CenterPoints_Diatance's rule). With the fifth mark, the middle
        /// one by X (the centre target) moves to index 1, where checkfrontceiling and
        /// ModifyAutoMaskPoint take the lens centre. The outermost pixels over all marks of the
        /// scan are the auto-mask corners ModifyAutoMaskPoint reads: SaverectPoint1[0] top-left
        /// (least x + y), SaverectPoint2[1] top-right (most x - y), SaverectPoint4[2]
        /// bottom-right (most x + y) and SaverectPoint3[3] bottom-left (least x - y). markIndex
        /// is not needed: the check after this call compares the mark with its own centre, so it
        /// stays 0.
        /// </summary>
        private void sortRectPoint(List<Point> pixels, int markIndex)
        {
            if (centerPoint.Count == 0)
            {
                SaverectPoint1[0] = SaverectPoint2[1] = SaverectPoint4[2] = SaverectPoint3[3] = pixels[0];
            }
            int minX = pixels[0].X, maxX = pixels[0].X, minY = pixels[0].Y, maxY = pixels[0].Y;
            foreach (Point p in pixels)
            {
                minX = Math.Min(minX, p.X);
                maxX = Math.Max(maxX, p.X);
                minY = Math.Min(minY, p.Y);
                maxY = Math.Max(maxY, p.Y);
                if (p.X + p.Y < SaverectPoint1[0].X + SaverectPoint1[0].Y)
                    SaverectPoint1[0] = p;
                if (p.X - p.Y > SaverectPoint2[1].X - SaverectPoint2[1].Y)
                    SaverectPoint2[1] = p;
                if (p.X + p.Y > SaverectPoint4[2].X + SaverectPoint4[2].Y)
                    SaverectPoint4[2] = p;
                if (p.X - p.Y < SaverectPoint3[3].X - SaverectPoint3[3].Y)
                    SaverectPoint3[3] = p;
            }
            // A piece closer than keyValue to a mark already found is what the box blackout left
            // of that mark (a tilted mark reaches below it), not a new mark.
            Point centre = new Point((minX + maxX) / 2, (minY + maxY) / 2);
            foreach (Point c in centerPoint)
            {
                if (Math.Sqrt(Math.Pow(centre.X - c.X, 2) + Math.Pow(centre.Y - c.Y, 2)) < keyValue)
                    return;
            }
            centerPoint.Add(centre);

            if (centerPoint.Count == 5)
            {
                List<Point> byX = new List<Point>(centerPoint);
                byX.Sort((a, b) => a.X.CompareTo(b.X));
                centerPoint.Remove(byX[2]);
                centerPoint.Insert(1, byX[2]);
            }
        }
        #endregion

        #region Preview overlay
        /// <summary>
        /// Draws on the 752 x 480 preview: the mask (touch area) in green at a quarter of the
        /// camera space, as on the laser view, and with PreviewForm.Showflag the calibration
        /// corners (red) and the active area (blue), which UpdateToPreviewForm keeps at an eighth.
        /// </summary>
        private void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawPolygon(Pens.Green, new Point[]
            {
                new Point(MaskP1.X / 4, MaskP1.Y / 4), new Point(MaskP2.X / 4, MaskP2.Y / 4),
                new Point(MaskP3.X / 4, MaskP3.Y / 4), new Point(MaskP4.X / 4, MaskP4.Y / 4)
            });
            if (PreviewForm.Showflag)
            {
                // Corners 0 top-left, 1 top-right, 3 bottom-right, 2 bottom-left.
                e.Graphics.DrawPolygon(Pens.Red, new Point[]
                {
                    new Point(PreviewForm.srcp0.X * 2, PreviewForm.srcp0.Y * 2), new Point(PreviewForm.srcp1.X * 2, PreviewForm.srcp1.Y * 2),
                    new Point(PreviewForm.srcp3.X * 2, PreviewForm.srcp3.Y * 2), new Point(PreviewForm.srcp2.X * 2, PreviewForm.srcp2.Y * 2)
                });
                e.Graphics.DrawPolygon(Pens.Blue, new Point[]
                {
                    new Point(PreviewForm.Rsrcp0.X * 2, PreviewForm.Rsrcp0.Y * 2), new Point(PreviewForm.Rsrcp1.X * 2, PreviewForm.Rsrcp1.Y * 2),
                    new Point(PreviewForm.Rsrcp2.X * 2, PreviewForm.Rsrcp2.Y * 2), new Point(PreviewForm.Rsrcp3.X * 2, PreviewForm.Rsrcp3.Y * 2)
                });
            }
        }
        #endregion
    }
}
