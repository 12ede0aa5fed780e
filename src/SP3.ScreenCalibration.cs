/*
 * Keeps the camera-to-screen warp matched to the primary display, and pulls grayscale frames from
 * the HID device into bitmaps. CheckScreenCaliFlag copies the four source corners for the current
 * aspect ratio into srcX/srcY and builds four destination corners inset from the screen edges by
 * calibrationMargin. It passes both sets to warper, computes the warp, then sets cursorControl and
 * calls StartHID. If the ratio's flag is zero, or an unlisted ratio's resolution differs from the
 * size stored in flash, it first asks the user in an OK/Cancel box, and on OK it opens image
 * calibration. ScreenpoolingTimer_Tick runs the device check every seventh tick while nothing else
 * is busy. The three image loaders send one 64-byte request per 80-pixel-wide tile and write each
 * accepted report byte as a gray pixel, using the x and y fields as the tile origin and
 * OpenHIDHandle as the device.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Management;
using System.Diagnostics;
using Microsoft.Win32;
using System.Windows.Forms;

namespace SPdriver
{
    public partial class SP3 : Form
    {
        /// <summary>
        /// Does nothing unless no "Info." window is open and b_IsDeviceOn is set. After filling
        /// srcX/srcY and the labels, it takes one of three paths: a forced prompt, a
        /// resolution-change prompt for unlisted ratios, or applying the warp with no prompt. Every
        /// path that applies the warp ends with the same steps: setDestination, setSource,
        /// computeWarp, UpdateTrackingUtilization, cursorControl on, IntoCalibration off, StartHID.
        /// </summary>
        void CheckScreenCaliFlag()
        {
            // The result is compared as an exact string against "4:3", "16:9", "16:10" and "5:4".
            // Any other string takes the srcX_else/srcY_else tables and the flagothers check.
            string aspectRatio = CheckAspectRatio();
            // Set to true only in the branch for unlisted ratios. It gates the resolution-change
            // prompt further down.
            bool flag = false;
            
            // Read once, before any dialog. These values appear in both prompts and are compared
            // with ScreenWidthInflash/ScreenHeightInflash.
            int w = Screen.PrimaryScreen.Bounds.Width;
            int h = Screen.PrimaryScreen.Bounds.Height;
            
            // Both calibration prompts below use the caption "Info.". Finding a window with that
            // title means a prompt is already on screen, and returning here keeps a second one
            // from opening on top of it.
            IntPtr UsbInfoHandle = FindWindow(null, "Info.");
            if(UsbInfoHandle == System.IntPtr.Zero && b_IsDeviceOn)
            {
                // Set to true when the per-ratio flag of the chosen branch is zero. When true, the
                // method always ends in the prompt block and returns before reaching the rest.
                bool bforceChange = false;
                
                // The labels show the ratio and the current size before any prompt, so they are
                // correct even if the user cancels.
                label17.Text = aspectRatio;
                label18.Text = Screen.PrimaryScreen.Bounds.Width + "x" + Screen.PrimaryScreen.Bounds.Height;
                // The four corners are copied pair by pair into srcX/srcY at indices 0 to 3. The
                // Pt labels below then show the points for the current ratio.
                if(aspectRatio == "4:3")
                {
                    srcX[0] = srcX_43[0];
                    srcY[0] = srcY_43[0];
                    srcX[1] = srcX_43[1];
                    srcY[1] = srcY_43[1];
                    srcX[2] = srcX_43[2];
                    srcY[2] = srcY_43[2];
                    srcX[3] = srcX_43[3];
                    srcY[3] = srcY_43[3];
                    
                    // A zero flag43 forces the prompt, and the same test is made on flag1609,
                    // flag1610, flag54 and flagothers in the other branches.
                    if(flag43 == 0)
                    {
                        bforceChange = true;
                    }
                    
                }
                else if(aspectRatio == "16:9")
                {
                    srcX[0] = srcX_1609[0];
                    srcY[0] = srcY_1609[0];
                    srcX[1] = srcX_1609[1];
                    srcY[1] = srcY_1609[1];
                    srcX[2] = srcX_1609[2];
                    srcY[2] = srcY_1609[2];
                    srcX[3] = srcX_1609[3];
                    srcY[3] = srcY_1609[3];
                    
                    if(flag1609 == 0)
                    {
                        bforceChange = true;
                    }
                }
                else if(aspectRatio == "16:10")
                {
                    srcX[0] = srcX_1610[0];
                    srcY[0] = srcY_1610[0];
                    srcX[1] = srcX_1610[1];
                    srcY[1] = srcY_1610[1];
                    srcX[2] = srcX_1610[2];
                    srcY[2] = srcY_1610[2];
                    srcX[3] = srcX_1610[3];
                    srcY[3] = srcY_1610[3];
                    
                    if(flag1610 == 0)
                    {
                        bforceChange = true;
                    }
                }
                else if(aspectRatio == "5:4")
                {
                    srcX[0] = srcX_54[0];
                    srcY[0] = srcY_54[0];
                    srcX[1] = srcX_54[1];
                    srcY[1] = srcY_54[1];
                    srcX[2] = srcX_54[2];
                    srcY[2] = srcY_54[2];
                    srcX[3] = srcX_54[3];
                    srcY[3] = srcY_54[3];
                    
                    if(flag54 == 0)
                    {
                        bforceChange = true;
                    }
                }
                else
                {
                    // Any ratio not matched above lands here, including a ratio string none of the
                    // four comparisons accept.
                    srcX[0] = srcX_else[0];
                    srcY[0] = srcY_else[0];
                    srcX[1] = srcX_else[1];
                    srcY[1] = srcY_else[1];
                    srcX[2] = srcX_else[2];
                    srcY[2] = srcY_else[2];
                    srcX[3] = srcX_else[3];
                    srcY[3] = srcY_else[3];
                    
                    // Only this branch sets flag, so only unlisted ratios reach the check against
                    // the resolution stored in flash.
                    flag = true;
                    
                    if(flagothers == 0)
                    {
                        bforceChange = true;
                    }
                }
                
                // Each label shows one source corner as "(x,y)", in index order 0 to 3, using the
                // values just copied.
                Pt1_list.Text = "(" + srcX[0].ToString() + "," + srcY[0].ToString() + ")";
                Pt2_list.Text = "(" + srcX[1].ToString() + "," + srcY[1].ToString() + ")";
                Pt3_list.Text = "(" + srcX[2].ToString() + "," + srcY[2].ToString() + ")";
                Pt4_list.Text = "(" + srcX[3].ToString() + "," + srcY[3].ToString() + ")";
                
                // This path always returns at the end, whichever button is pressed. The
                // resolution-change check and the plain apply are skipped.
                if(bforceChange)
                {
                    // The text is resStr2 followed by the target size: on a 1920x1080 screen it
                    // ends in "< 0 x 0---->1920x1080>". The caption "Info." is the same title the
                    // FindWindow guard looks for.
                    DialogResult mydesktopsize = MessageBox.Show(resStr2 + Environment.NewLine + "< 0 x 0---->" + w.ToString() + "x" + h.ToString() + ">",
                                                                 "Info.",
                                                                 MessageBoxButtons.OKCancel);
                    
                    // On OK the warp is applied in the usual way, and Menu_ImageCalibration_Click
                    // is then called with null sender and args to open image calibration.
                    if(mydesktopsize == DialogResult.OK)
                    {
                        // Updates the screenWidth/screenHeight fields to the current primary
                        // bounds. These are the values the resolution-change prompt later shows as
                        // the old size.
                        screenWidth = Screen.PrimaryScreen.Bounds.Width;
                        screenHeight = Screen.PrimaryScreen.Bounds.Height;
                        
                        // Destination corners are index 0 top-left, 1 top-right, 2 bottom-left and
                        // 3 bottom-right, each inset by calibrationMargin of the width or height.
                        // For example, 1920x1080 with a margin of 0.05 gives x values 96 and 1824
                        // and y values 54 and 1026.
                        dstX[0] = (int) (screenWidth * calibrationMargin);
                        dstY[0] = (int) (screenHeight * calibrationMargin);
                        dstX[1] = screenWidth - (screenWidth * calibrationMargin);
                        dstY[1] = (int) (screenHeight * calibrationMargin);
                        dstX[2] = (int) (screenWidth * calibrationMargin);
                        dstY[2] = screenHeight - (int) (screenHeight * calibrationMargin);
                        dstX[3] = screenWidth - (int) (screenWidth * calibrationMargin);
                        dstY[3] = screenHeight - (int) (screenHeight * calibrationMargin);
                        
                        // setDestination and setSource take their points in the same argument
                        // order. Corner i of the source is paired with corner i of the
                        // destination, so both arrays must keep the same corner order.
                        warper.setDestination(dstX[0], dstY[0], dstX[1], dstY[1], dstX[2], dstY[2], dstX[3], dstY[3]);
                        
                        label17.Text = aspectRatio;
                        label18.Text = Screen.PrimaryScreen.Bounds.Width.ToString() + "x" + Screen.PrimaryScreen.Bounds.Height.ToString();
                        
                        // Selects the source corners again with the same aspectRatio string as at
                        // the top. The result matches the first selection unless the per-ratio
                        // tables changed while the box was open.
                        if(aspectRatio == "4:3")
                        {
                            srcX[0] = srcX_43[0];
                            srcY[0] = srcY_43[0];
                            srcX[1] = srcX_43[1];
                            srcY[1] = srcY_43[1];
                            srcX[2] = srcX_43[2];
                            srcY[2] = srcY_43[2];
                            srcX[3] = srcX_43[3];
                            srcY[3] = srcY_43[3];
                        }
                        else if(aspectRatio == "16:9")
                        {
                            srcX[0] = srcX_1609[0];
                            srcY[0] = srcY_1609[0];
                            srcX[1] = srcX_1609[1];
                            srcY[1] = srcY_1609[1];
                            srcX[2] = srcX_1609[2];
                            srcY[2] = srcY_1609[2];
                            srcX[3] = srcX_1609[3];
                            srcY[3] = srcY_1609[3];
                        }
                        else if(aspectRatio == "16:10")
                        {
                            srcX[0] = srcX_1610[0];
                            srcY[0] = srcY_1610[0];
                            srcX[1] = srcX_1610[1];
                            srcY[1] = srcY_1610[1];
                            srcX[2] = srcX_1610[2];
                            srcY[2] = srcY_1610[2];
                            srcX[3] = srcX_1610[3];
                            srcY[3] = srcY_1610[3];
                        }
                        else if(aspectRatio == "5:4")
                        {
                            srcX[0] = srcX_54[0];
                            srcY[0] = srcY_54[0];
                            srcX[1] = srcX_54[1];
                            srcY[1] = srcY_54[1];
                            srcX[2] = srcX_54[2];
                            srcY[2] = srcY_54[2];
                            srcX[3] = srcX_54[3];
                            srcY[3] = srcY_54[3];
                        }
                        else
                        {
                            srcX[0] = srcX_else[0];
                            srcY[0] = srcY_else[0];
                            srcX[1] = srcX_else[1];
                            srcY[1] = srcY_else[1];
                            srcX[2] = srcX_else[2];
                            srcY[2] = srcY_else[2];
                            srcX[3] = srcX_else[3];
                            srcY[3] = srcY_else[3];
                        }
                        
                        // computeWarp is called only after both setSource and setDestination, so
                        // it works from the new corner pair and not a half-updated one.
                        warper.setSource(srcX[0], srcY[0], srcX[1], srcY[1], srcX[2], srcY[2], srcX[3], srcY[3]);
                        warper.computeWarp();
                        
                        UpdateTrackingUtilization();
                        
                        // Clearing IntoCalibration lets ScreenpoolingTimer_Tick run its periodic
                        // device check again. That check is skipped while IntoCalibration is true.
                        cursorControl = true;
                        IntoCalibration = false;
                        
                        // StartHID runs before the calibration screen is opened on the next line.
                        StartHID();
                        Menu_ImageCalibration_Click(null, null);
                    }
                    else
                    {
                        // Cancel applies the same warp setup without opening calibration. Unlike
                        // the OK branch, it asks CheckAspectRatio again before choosing the source
                        // tables.
                        screenWidth = Screen.PrimaryScreen.Bounds.Width;
                        screenHeight = Screen.PrimaryScreen.Bounds.Height;
                        
                        dstX[0] = (int) (screenWidth * calibrationMargin);
                        dstY[0] = (int) (screenHeight * calibrationMargin);
                        dstX[1] = screenWidth - (screenWidth * calibrationMargin);
                        dstY[1] = (int) (screenHeight * calibrationMargin);
                        dstX[2] = (int) (screenWidth * calibrationMargin);
                        dstY[2] = screenHeight - (int) (screenHeight * calibrationMargin);
                        dstX[3] = screenWidth - (int) (screenWidth * calibrationMargin);
                        dstY[3] = screenHeight - (int) (screenHeight * calibrationMargin);
                        
                        warper.setDestination(dstX[0], dstY[0], dstX[1], dstY[1], dstX[2], dstY[2], dstX[3], dstY[3]);
                        
                        // Asking again after the dialog means that if the display mode changed
                        // while the box was open, the tables match the new ratio. The label then
                        // shows that new ratio as well.
                        aspectRatio = CheckAspectRatio();
                        
                        label17.Text = aspectRatio;
                        label18.Text = Screen.PrimaryScreen.Bounds.Width.ToString() + "x" + Screen.PrimaryScreen.Bounds.Height.ToString();
                        
                        if(aspectRatio == "4:3")
                        {
                            srcX[0] = srcX_43[0];
                            srcY[0] = srcY_43[0];
                            srcX[1] = srcX_43[1];
                            srcY[1] = srcY_43[1];
                            srcX[2] = srcX_43[2];
                            srcY[2] = srcY_43[2];
                            srcX[3] = srcX_43[3];
                            srcY[3] = srcY_43[3];
                        }
                        else if(aspectRatio == "16:9")
                        {
                            srcX[0] = srcX_1609[0];
                            srcY[0] = srcY_1609[0];
                            srcX[1] = srcX_1609[1];
                            srcY[1] = srcY_1609[1];
                            srcX[2] = srcX_1609[2];
                            srcY[2] = srcY_1609[2];
                            srcX[3] = srcX_1609[3];
                            srcY[3] = srcY_1609[3];
                        }
                        else if(aspectRatio == "16:10")
                        {
                            srcX[0] = srcX_1610[0];
                            srcY[0] = srcY_1610[0];
                            srcX[1] = srcX_1610[1];
                            srcY[1] = srcY_1610[1];
                            srcX[2] = srcX_1610[2];
                            srcY[2] = srcY_1610[2];
                            srcX[3] = srcX_1610[3];
                            srcY[3] = srcY_1610[3];
                        }
                        else if(aspectRatio == "5:4")
                        {
                            srcX[0] = srcX_54[0];
                            srcY[0] = srcY_54[0];
                            srcX[1] = srcX_54[1];
                            srcY[1] = srcY_54[1];
                            srcX[2] = srcX_54[2];
                            srcY[2] = srcY_54[2];
                            srcX[3] = srcX_54[3];
                            srcY[3] = srcY_54[3];
                        }
                        else
                        {
                            srcX[0] = srcX_else[0];
                            srcY[0] = srcY_else[0];
                            srcX[1] = srcX_else[1];
                            srcY[1] = srcY_else[1];
                            srcX[2] = srcX_else[2];
                            srcY[2] = srcY_else[2];
                            srcX[3] = srcX_else[3];
                            srcY[3] = srcY_else[3];
                        }
                        
                        warper.setSource(srcX[0], srcY[0], srcX[1], srcY[1], srcX[2], srcY[2], srcX[3], srcY[3]);
                        warper.computeWarp();
                        
                        UpdateTrackingUtilization();
                        
                        cursorControl = true;
                        IntoCalibration = false;
                        
                        StartHID();
                    }
                    // Ends the forced path here, so the flash-resolution comparison and the plain
                    // apply below never run after a prompt.
                    return;
                }
                
                // Reached only when no prompt was forced. For unlisted ratios, a nonzero
                // flagothers means corners are stored, so the stored resolution is checked next;
                // the four listed ratios skip straight to the plain apply.
                if(flag)
                {
                    if(flagothers != 0)
                    {
                        // A mismatch in either dimension triggers the prompt. For example, a
                        // stored 1280x1024 against a current 1280x960 differs only in height and
                        // still prompts.
                        if(ScreenWidthInflash != w || ScreenHeightInflash != h)
                        {
                            // screenWidth/screenHeight have not been refreshed yet on this path,
                            // so the box shows the previous size from the fields, then an arrow,
                            // then the current w x h.
                            DialogResult mydesktopsize = MessageBox.Show(resStr + "   <" + screenWidth.ToString() + "x" + screenHeight.ToString() + "---->" + w.ToString() + "x" + h.ToString() + ">",
                                                                         "Info.",
                                                                         MessageBoxButtons.OKCancel);
                            
                            // Same steps as the OK branch of the forced prompt: rebuild the
                            // destination, reselect the source, compute, start HID and open image
                            // calibration.
                            if(mydesktopsize == DialogResult.OK)
                            {
                                screenWidth = Screen.PrimaryScreen.Bounds.Width;
                                screenHeight = Screen.PrimaryScreen.Bounds.Height;
                                
                                dstX[0] = (int) (screenWidth * calibrationMargin);
                                dstY[0] = (int) (screenHeight * calibrationMargin);
                                dstX[1] = screenWidth - (screenWidth * calibrationMargin);
                                dstY[1] = (int) (screenHeight * calibrationMargin);
                                dstX[2] = (int) (screenWidth * calibrationMargin);
                                dstY[2] = screenHeight - (int) (screenHeight * calibrationMargin);
                                dstX[3] = screenWidth - (int) (screenWidth * calibrationMargin);
                                dstY[3] = screenHeight - (int) (screenHeight * calibrationMargin);
                                
                                warper.setDestination(dstX[0], dstY[0], dstX[1], dstY[1], dstX[2], dstY[2], dstX[3], dstY[3]);
                                
                                label17.Text = aspectRatio;
                                label18.Text = Screen.PrimaryScreen.Bounds.Width.ToString() + "x" + Screen.PrimaryScreen.Bounds.Height.ToString();
                                
                                if(aspectRatio == "4:3")
                                {
                                    srcX[0] = srcX_43[0];
                                    srcY[0] = srcY_43[0];
                                    srcX[1] = srcX_43[1];
                                    srcY[1] = srcY_43[1];
                                    srcX[2] = srcX_43[2];
                                    srcY[2] = srcY_43[2];
                                    srcX[3] = srcX_43[3];
                                    srcY[3] = srcY_43[3];
                                }
                                else if(aspectRatio == "16:9")
                                {
                                    srcX[0] = srcX_1609[0];
                                    srcY[0] = srcY_1609[0];
                                    srcX[1] = srcX_1609[1];
                                    srcY[1] = srcY_1609[1];
                                    srcX[2] = srcX_1609[2];
                                    srcY[2] = srcY_1609[2];
                                    srcX[3] = srcX_1609[3];
                                    srcY[3] = srcY_1609[3];
                                }
                                else if(aspectRatio == "16:10")
                                {
                                    srcX[0] = srcX_1610[0];
                                    srcY[0] = srcY_1610[0];
                                    srcX[1] = srcX_1610[1];
                                    srcY[1] = srcY_1610[1];
                                    srcX[2] = srcX_1610[2];
                                    srcY[2] = srcY_1610[2];
                                    srcX[3] = srcX_1610[3];
                                    srcY[3] = srcY_1610[3];
                                }
                                else if(aspectRatio == "5:4")
                                {
                                    srcX[0] = srcX_54[0];
                                    srcY[0] = srcY_54[0];
                                    srcX[1] = srcX_54[1];
                                    srcY[1] = srcY_54[1];
                                    srcX[2] = srcX_54[2];
                                    srcY[2] = srcY_54[2];
                                    srcX[3] = srcX_54[3];
                                    srcY[3] = srcY_54[3];
                                }
                                else
                                {
                                    srcX[0] = srcX_else[0];
                                    srcY[0] = srcY_else[0];
                                    srcX[1] = srcX_else[1];
                                    srcY[1] = srcY_else[1];
                                    srcX[2] = srcX_else[2];
                                    srcY[2] = srcY_else[2];
                                    srcX[3] = srcX_else[3];
                                    srcY[3] = srcY_else[3];
                                }
                                
                                warper.setSource(srcX[0], srcY[0], srcX[1], srcY[1], srcX[2], srcY[2], srcX[3], srcY[3]);
                                warper.computeWarp();
                                
                                UpdateTrackingUtilization();
                                
                                cursorControl = true;
                                IntoCalibration = false;
                                
                                StartHID();
                                Menu_ImageCalibration_Click(null, null);
                            }
                            else
                            {
                                // Same steps as the cancel branch of the forced prompt. The warp
                                // is refreshed for the current screen, but calibration is not
                                // opened.
                                screenWidth = Screen.PrimaryScreen.Bounds.Width;
                                screenHeight = Screen.PrimaryScreen.Bounds.Height;
                                
                                dstX[0] = (int) (screenWidth * calibrationMargin);
                                dstY[0] = (int) (screenHeight * calibrationMargin);
                                dstX[1] = screenWidth - (screenWidth * calibrationMargin);
                                dstY[1] = (int) (screenHeight * calibrationMargin);
                                dstX[2] = (int) (screenWidth * calibrationMargin);
                                dstY[2] = screenHeight - (int) (screenHeight * calibrationMargin);
                                dstX[3] = screenWidth - (int) (screenWidth * calibrationMargin);
                                dstY[3] = screenHeight - (int) (screenHeight * calibrationMargin);
                                
                                warper.setDestination(dstX[0], dstY[0], dstX[1], dstY[1], dstX[2], dstY[2], dstX[3], dstY[3]);
                                
                                aspectRatio = CheckAspectRatio();
                                
                                label17.Text = aspectRatio;
                                label18.Text = Screen.PrimaryScreen.Bounds.Width.ToString() + "x" + Screen.PrimaryScreen.Bounds.Height.ToString();
                                
                                if(aspectRatio == "4:3")
                                {
                                    srcX[0] = srcX_43[0];
                                    srcY[0] = srcY_43[0];
                                    srcX[1] = srcX_43[1];
                                    srcY[1] = srcY_43[1];
                                    srcX[2] = srcX_43[2];
                                    srcY[2] = srcY_43[2];
                                    srcX[3] = srcX_43[3];
                                    srcY[3] = srcY_43[3];
                                }
                                else if(aspectRatio == "16:9")
                                {
                                    srcX[0] = srcX_1609[0];
                                    srcY[0] = srcY_1609[0];
                                    srcX[1] = srcX_1609[1];
                                    srcY[1] = srcY_1609[1];
                                    srcX[2] = srcX_1609[2];
                                    srcY[2] = srcY_1609[2];
                                    srcX[3] = srcX_1609[3];
                                    srcY[3] = srcY_1609[3];
                                }
                                else if(aspectRatio == "16:10")
                                {
                                    srcX[0] = srcX_1610[0];
                                    srcY[0] = srcY_1610[0];
                                    srcX[1] = srcX_1610[1];
                                    srcY[1] = srcY_1610[1];
                                    srcX[2] = srcX_1610[2];
                                    srcY[2] = srcY_1610[2];
                                    srcX[3] = srcX_1610[3];
                                    srcY[3] = srcY_1610[3];
                                }
                                else if(aspectRatio == "5:4")
                                {
                                    srcX[0] = srcX_54[0];
                                    srcY[0] = srcY_54[0];
                                    srcX[1] = srcX_54[1];
                                    srcY[1] = srcY_54[1];
                                    srcX[2] = srcX_54[2];
                                    srcY[2] = srcY_54[2];
                                    srcX[3] = srcX_54[3];
                                    srcY[3] = srcY_54[3];
                                }
                                else
                                {
                                    srcX[0] = srcX_else[0];
                                    srcY[0] = srcY_else[0];
                                    srcX[1] = srcX_else[1];
                                    srcY[1] = srcY_else[1];
                                    srcX[2] = srcX_else[2];
                                    srcY[2] = srcY_else[2];
                                    srcX[3] = srcX_else[3];
                                    srcY[3] = srcY_else[3];
                                }
                                
                                warper.setSource(srcX[0], srcY[0], srcX[1], srcY[1], srcX[2], srcY[2], srcX[3], srcY[3]);
                                warper.computeWarp();
                                
                                UpdateTrackingUtilization();
                                
                                cursorControl = true;
                                IntoCalibration = false;
                                
                                StartHID();
                            }
                            // Returns so the plain apply below does not run the same setup a
                            // second time.
                            return;
                        }
                    }
                }
                
                // Plain apply, with no dialog. It is reached by a listed ratio whose flag is
                // nonzero, or by an unlisted ratio with nonzero flagothers whose stored size
                // equals w x h.
                screenWidth = Screen.PrimaryScreen.Bounds.Width;
                screenHeight = Screen.PrimaryScreen.Bounds.Height;
                
                // Same inset corner layout as in the prompt paths, computed from the size just
                // read.
                dstX[0] = (int) (screenWidth * calibrationMargin);
                dstY[0] = (int) (screenHeight * calibrationMargin);
                dstX[1] = screenWidth - (screenWidth * calibrationMargin);
                dstY[1] = (int) (screenHeight * calibrationMargin);
                dstX[2] = (int) (screenWidth * calibrationMargin);
                dstY[2] = screenHeight - (int) (screenHeight * calibrationMargin);
                dstX[3] = screenWidth - (int) (screenWidth * calibrationMargin);
                dstY[3] = screenHeight - (int) (screenHeight * calibrationMargin);
                
                warper.setDestination(dstX[0], dstY[0], dstX[1], dstY[1], dstX[2], dstY[2], dstX[3], dstY[3]);
                
                // The ratio is read again here as in the cancel branches, then shown in label17
                // and used to pick the source tables.
                aspectRatio = CheckAspectRatio();
                
                label17.Text = aspectRatio;
                label18.Text = Screen.PrimaryScreen.Bounds.Width.ToString() + "x" + Screen.PrimaryScreen.Bounds.Height.ToString();
                
                if(aspectRatio == "4:3")
                {
                    srcX[0] = srcX_43[0];
                    srcY[0] = srcY_43[0];
                    srcX[1] = srcX_43[1];
                    srcY[1] = srcY_43[1];
                    srcX[2] = srcX_43[2];
                    srcY[2] = srcY_43[2];
                    srcX[3] = srcX_43[3];
                    srcY[3] = srcY_43[3];
                }
                else if(aspectRatio == "16:9")
                {
                    srcX[0] = srcX_1609[0];
                    srcY[0] = srcY_1609[0];
                    srcX[1] = srcX_1609[1];
                    srcY[1] = srcY_1609[1];
                    srcX[2] = srcX_1609[2];
                    srcY[2] = srcY_1609[2];
                    srcX[3] = srcX_1609[3];
                    srcY[3] = srcY_1609[3];
                }
                else if(aspectRatio == "16:10")
                {
                    srcX[0] = srcX_1610[0];
                    srcY[0] = srcY_1610[0];
                    srcX[1] = srcX_1610[1];
                    srcY[1] = srcY_1610[1];
                    srcX[2] = srcX_1610[2];
                    srcY[2] = srcY_1610[2];
                    srcX[3] = srcX_1610[3];
                    srcY[3] = srcY_1610[3];
                }
                else if(aspectRatio == "5:4")
                {
                    srcX[0] = srcX_54[0];
                    srcY[0] = srcY_54[0];
                    srcX[1] = srcX_54[1];
                    srcY[1] = srcY_54[1];
                    srcX[2] = srcX_54[2];
                    srcY[2] = srcY_54[2];
                    srcX[3] = srcX_54[3];
                    srcY[3] = srcY_54[3];
                }
                else
                {
                    srcX[0] = srcX_else[0];
                    srcY[0] = srcY_else[0];
                    srcX[1] = srcX_else[1];
                    srcY[1] = srcY_else[1];
                    srcX[2] = srcX_else[2];
                    srcY[2] = srcY_else[2];
                    srcX[3] = srcX_else[3];
                    srcY[3] = srcY_else[3];
                }
                
                // Source and destination are both set before computeWarp here too, so the warp is
                // built from the new pair.
                warper.setSource(srcX[0], srcY[0], srcX[1], srcY[1], srcX[2], srcY[2], srcX[3], srcY[3]);
                warper.computeWarp();
                
                UpdateTrackingUtilization();
                
                cursorControl = true;
                IntoCalibration = false;
                
                // Every path that passes the initial guard ends by calling StartHID, with
                // cursorControl true and IntoCalibration false.
                StartHID();
            }
        }
        
        /// <summary>
        /// Counts ticks and fires the device check on the seventh one. The check runs only when
        /// OSver.getOSLegacy() gives "7" or "8"; the counter is reset inside that OS test.
        /// </summary>
        void ScreenpoolingTimer_Tick(object sender, EventArgs e)
        {
            ScreenpoolingTimerCounter++;
            
            // On other OS values the counter is never reset, so after passing 7 this branch is not
            // entered again.
            if(ScreenpoolingTimerCounter == 7)
            {
                if(OSver.getOSLegacy().ToString() == "8" || OSver.getOSLegacy().ToString() == "7")
                {
                    // The same "Info." caption used by the calibration prompts. While one of those
                    // boxes is open, the device check is held off.
                    IntPtr UsbInfoHandle = FindWindow(null, "Info.");
                    
                    // Resetting the counter before the guard means the next attempt comes seven
                    // ticks later, whether or not the check runs now.
                    ScreenpoolingTimerCounter = 0;
                    
                    // The check is skipped while a prompt is showing, the device is off, preview
                    // is on, or calibration is in progress. CheckScreenCaliFlag clears
                    // IntoCalibration when it finishes.
                    if(UsbInfoHandle == System.IntPtr.Zero && b_IsDeviceOn && !b_IsPreviewOn && !IntoCalibration)
                    {
                        deviceCheckToolStripMenuItem_Click(null, null);
                    }
                }
            }
        }
        
        /// <summary>
        /// Test Send & Receive
        /// </summary>
        private void PreLoadFullShrunkImage()
        {
            // Reads one row of eight 80x60 tiles into _PointBmp, with x from 0 to 560 and y fixed
            // at 0, so pixels span columns 0 to 639 and rows 0 to 59. _PointBmp must be at least
            // 640x60, or SetPixel throws.
            int ReceivedCount = 0;
            uint Sendconter = 0;
            // One zeroed OVERLAPPED is passed by ref to every ReadFile call in this method.
            Win32Api.OVERLAPPED overLappedNull = new Win32Api.OVERLAPPED();
            overLappedNull.Offset = 0;
            overLappedNull.OffsetHigh = 0;
            // Both buffers are the 64-byte report size used for every WriteFile and ReadFile here.
            // outbuf is reused for each tile request.
            byte[] outbuf = new byte[64];
            byte[] inbuf = new byte[64];
            
            // The y loop body runs once, since y goes from 0 to 60 in a single step. x and y are
            // class fields, not locals, so other members see their values after this method ends.
            for(y = 0; y < 60; y += 60)
            {
                for(x = 0; x < 20 * 29; x += 80)
                {
                    // Byte 0 is 0x04, the same value each accepted input report must start with.
                    // Byte 1 is 0x07 when shutteropen is true and 0x03 otherwise. Bytes 2 to 6 are
                    // fixed.
                    outbuf[0] = 0x04;
                    outbuf[1] = (shutteropen == true)? (byte)0x07 : (byte)0x03;
                    outbuf[2] = 0xFF;
                    outbuf[3] = Convert.ToByte(0x03);
                    outbuf[4] = Convert.ToByte(0x02);
                    outbuf[5] = 0x16;
                    outbuf[6] = Convert.ToByte(0x00);
                    // Byte 7 is ((x-4)>>2) masked to 8 bits: x=0 gives -1, which becomes 255; x=80
                    // gives 19; x=560 gives 139. The mask keeps Convert.ToByte from throwing
                    // OverflowException on the negative value.
                    outbuf[7] = Convert.ToByte(Convert.ToInt32((x - 4) >> 2) & 0xFF);
                    // The shift binds before the AND, so this is (((y-4)>>2) & 0x7F) with the top
                    // bit set. For y=0 that is 0xFF, and for y=60 it is 14|0x80 = 142.
                    outbuf[8] = (byte)(Convert.ToInt32((y - 4) >> 2 & 0x7F) | 0x80);
                    
                    // Bytes 9 to 63 are zeroed on every request so nothing is left over from an
                    // earlier tile.
                    for(int SendNullarray = 9; SendNullarray < 64; SendNullarray++)
                    {
                        outbuf[SendNullarray] = Convert.ToByte(0x00);
                    }
                    
                    // Neither the return value nor Sendconter is checked. The code goes straight
                    // on to read the reply.
                    Win32Api.WriteFile(OpenHIDHandle, outbuf, 64, out Sendconter, IntPtr.Zero);
                    
                    // Both restart at 0 for each tile. reportID is the column inside the 80-pixel
                    // tile and pixelY the row, and pixelY rises each time reportID wraps at 80.
                    int pixelY = 0;
                    int reportID = 0;
                    
                    // One reply is taken as 80 accepted reports of 60 samples, which is 4800
                    // samples and exactly one 80x60 tile. The loop ends once 80 reports starting
                    // with 0x04 have arrived, or at a failed read, which ends the preload.
                    for(int reportCount = 0;reportCount < 20*4; )
                    {
                        if (!Win32Api.ReadFile(OpenHIDHandle , inbuf , 64 , out ReceivedCount, ref overLappedNull ))
                        {
                            // A failed read abandons the remaining tiles. x and y are left at the
                            // tile being read.
                            return;
                        }
                        
                        // Reports that do not start with 0x04 are dropped without counting, so the
                        // loop keeps reading until 80 matching reports have arrived.
                        if(inbuf[0] == 0x04)
                        {
                            ++ reportCount;
                            for(int groupindex = 1; groupindex <= 60; ++ groupindex)
                            {
                                // Each sample byte becomes an opaque gray pixel with R = G = B, so
                                // 0 is black and 255 is white.
                                Color pixel = Color.FromArgb(255, inbuf[groupindex], inbuf[groupindex], inbuf[groupindex]);
                                // Bytes 1 to 60 fill one report's worth of pixels; 60 per report
                                // and 80 per row means rows break partway through reports.
                                _PointBmp.SetPixel(reportID + x , pixelY + y , pixel);
                                
                                ++reportID;
                                if(reportID == 80)
                                {
                                    reportID = 0;
                                    ++pixelY;
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Requests a grid of 6 tile rows (y 0 to 300) by 8 tile columns (x 0 to 560), 48 requests
        /// in all, and draws the replies into _PointBmp. The column x=560 and the row y=0 are read
        /// but not drawn.
        /// </summary>
        private void LoadFullShrunkImage()
        {
            int ReceivedCount = 0;
            uint Sendconter = 0;
            Win32Api.OVERLAPPED overLappedNull = new Win32Api.OVERLAPPED();
            overLappedNull.Offset = 0;
            overLappedNull.OffsetHigh = 0;
            byte[] outbuf = new byte[64];
            byte[] inbuf = new byte[64];
            int counter = 0; // Counter for Send Send
            
            // x and y are the class fields, so at the end they hold the values that ended the
            // loops.
            for(y = 0; y < 60 * 6; y += 60)
            {
                for(x = 0; x < 20 * 32; x += 80)
                {
                    outbuf[0] = 0x04;
                    outbuf[1] = 0x07;
                    outbuf[2] = 0xFF;
                    outbuf[3] = 0x03;
                    outbuf[4] = 0x02;
                    
                    // y is never negative here, so the test means y up to 120. Tile rows 0, 60 and
                    // 120 send 0x12 in byte 5, and rows 180, 240 and 300 send 0x16.
                    if(y >= 0 && y <= 60 * 2)
                    {
                        outbuf[5] = 0x12;
                    }
                    else
                    {
                        outbuf[5] = 0x16;
                    }
                    
                    outbuf[6] = 0x00;
                    // Same byte 7 and 8 encoding as in PreLoadFullShrunkImage. For example, x=480
                    // gives 119, and y=300 gives 74|0x80 = 202.
                    outbuf[7] = Convert.ToByte(Convert.ToInt32((x - 4) >> 2) & 0xFF);
                    outbuf[8] = (byte)(Convert.ToInt32((y - 4) >> 2 & 0x7F) | 0x80);
                    
                    counter++;
                    
                    for(int SendNullarray = 9; SendNullarray < 64; SendNullarray++)
                    {
                        outbuf[SendNullarray] = Convert.ToByte(0x00);
                    }
                    
                    Win32Api.WriteFile(OpenHIDHandle, outbuf, 64, out Sendconter, IntPtr.Zero);
                    
                    // Restart per request. With 320 reports per reply, pixelY ends at 240 for
                    // every tile.
                    int pixelY = 0;
                    int reportID = 0;
                    
                    // 320 accepted reports of 60 samples each are read per request. That is 19200
                    // samples, and at 80 samples per row pixelY reaches 240. A failed read does
                    // not advance reportCount, so ReadFile is called again.
                    for(int reportCount = 0;reportCount < 4 * 80; )
                    {
                        if(Win32Api.ReadFile(OpenHIDHandle , inbuf , 64 , out ReceivedCount, ref overLappedNull))
                        {
                            // For column 560 and row 0, the reply is still read in full and
                            // counted, so the next request starts after all 320 reports. The
                            // counters advance, but nothing is drawn.
                            if(x == 560 || y == 0)
                            {
                                if(inbuf[0] == 0x04)
                                {
                                    ++ reportCount;
                                    
                                    for(int groupindex = 1; groupindex <= 60; ++ groupindex)
                                    {
                                        ++reportID;
                                        if(reportID == 80)
                                        {
                                            reportID = 0;
                                            ++pixelY;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if(inbuf[0] == 0x04)
                                {
                                    ++ reportCount;
                                    
                                    for(int groupindex = 1; groupindex <= 60; ++ groupindex)
                                    {
                                        Color pixel = Color.FromArgb(255, inbuf[groupindex], inbuf[groupindex], inbuf[groupindex]);
                                        // Drawn pixels reach up to x 480+79 = 559 and y 300+239 =
                                        // 539, so _PointBmp must be at least 560x540. Each reply
                                        // fills 240 rows while y advances by 60, so later tile
                                        // rows overwrite rows written by earlier ones, and the
                                        // last write stays.
                                        _PointBmp.SetPixel(reportID + x , pixelY + y , pixel);
                                        
                                        ++reportID;
                                        if(reportID == 80)
                                        {
                                            reportID = 0;
                                            ++pixelY;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // On a failed read, Read_Write_Thread is aborted first, if it is still
                            // running, before any dialog.
                            if(Read_Write_Thread.IsAlive) {
                                Read_Write_Thread.Abort();
                            }
                            
                            // Looks for the window caption used by the error box below. While one
                            // is already open, or if b_IsDeviceOn is false, no new box appears and
                            // the loop retries the read.
                            IntPtr UsbInfoHandle = FindWindow(null, "USB Info.");
                            
                            if(UsbInfoHandle == System.IntPtr.Zero && b_IsDeviceOn)
                            {
                                // Makes the pointer visible so the user can press OK.
                                Cursor.Show();
                                
                                // The box has only an OK button. Any OK result takes the restart
                                // path below.
                                DialogResult UsbResult = MessageBox.Show(USBErrorStr, "USB Info.", MessageBoxButtons.OK);
                                if(UsbResult == DialogResult.OK)
                                {
                                    // Hides the tray icon and closes Program.Run before
                                    // restarting. Application.Restart starts a new instance, and
                                    // Kill then ends this process at once, so nothing after this
                                    // point runs.
                                    notifyIcon1.Visible = false;
                                    Program.Run.Close();
                                    Application.Restart();
                                    Process currentproc = Process.GetCurrentProcess();
                                    currentproc.Kill();
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Same requests, grid, skipped column and row, and read loop as LoadFullShrunkImage, but
        /// the pixels go into _noPointBmp, which must also be at least 560x540.
        /// </summary>
        private void LoadFullShrunkImage2()
        {
            int ReceivedCount = 0;
            uint Sendconter = 0;
            Win32Api.OVERLAPPED overLappedNull = new Win32Api.OVERLAPPED();
            overLappedNull.Offset = 0;
            overLappedNull.OffsetHigh = 0;
            byte[] outbuf = new byte[64];
            byte[] inbuf = new byte[64];
            
            for(y = 0; y < 60 * 6; y += 60)
            {
                for(x = 0; x < 20 * 32; x += 80)
                {
                    outbuf[0] = 0x04;
                    outbuf[1] = 0x07;
                    outbuf[2] = 0xFF;
                    outbuf[3] = 0x03;
                    outbuf[4] = 0x02;
                    
                    if(y >= 0 && y <= 60 * 2)
                    {
                        outbuf[5] = 0x12;
                    }
                    else
                    {
                        outbuf[5] = 0x16;
                    }
                    
                    outbuf[6] = 0x00;
                    // The tile origin is encoded exactly as in the other loaders. For example, x=0
                    // and y=0 both encode to 0xFF.
                    outbuf[7] = Convert.ToByte(Convert.ToInt32((x - 4) >> 2) & 0xFF);
                    outbuf[8] = (byte)(Convert.ToInt32((y - 4) >> 2 & 0x7F) | 0x80);
                    
                    for(int SendNullarray = 9; SendNullarray < 64; SendNullarray++)
                    {
                        outbuf[SendNullarray] = Convert.ToByte(0x00);
                    }
                    
                    Win32Api.WriteFile(OpenHIDHandle, outbuf, 64, out Sendconter, IntPtr.Zero);
                    
                    int pixelY = 0;
                    int reportID = 0;
                    
                    // Reads until 320 reports starting with 0x04 have been counted. A failed read
                    // does not advance reportCount, so ReadFile is tried again after the error
                    // handling.
                    for(int reportCount = 0;reportCount < 4 * 80; )
                    {
                        if(Win32Api.ReadFile(OpenHIDHandle , inbuf , 64 , out ReceivedCount, ref overLappedNull ))
                        {
                            // As in LoadFullShrunkImage, the reply for column 560 or row 0 is
                            // consumed so the next request starts fresh, but it is not drawn.
                            if(x == 560 || y == 0)
                            {
                                if(inbuf[0] == 0x04)
                                {
                                    ++ reportCount;
                                    
                                    for(int groupindex = 1; groupindex <= 60; ++ groupindex)
                                    {
                                        ++reportID;
                                        if(reportID == 80)
                                        {
                                            reportID = 0;
                                            ++pixelY;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if(inbuf[0] == 0x04)
                                {
                                    ++ reportCount;
                                    
                                    for(int groupindex = 1; groupindex <= 60; ++ groupindex)
                                    {
                                        Color pixel = Color.FromArgb(255, inbuf[groupindex], inbuf[groupindex], inbuf[groupindex]);
                                        // Same gray mapping and tile layout as the other loaders.
                                        // Only the target bitmap differs.
                                        _noPointBmp.SetPixel(reportID + x , pixelY + y , pixel);
                                        
                                        ++reportID;
                                        if(reportID == 80)
                                        {
                                            reportID = 0;
                                            ++pixelY;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Same failure handling as LoadFullShrunkImage: abort the worker
                            // thread, show one "USB Info." box while the device is on, and on OK
                            // restart the application and kill this process.
                            if(Read_Write_Thread.IsAlive) {
                                Read_Write_Thread.Abort();
                            }
                            
                            IntPtr UsbInfoHandle = FindWindow(null, "USB Info.");
                            
                            if(UsbInfoHandle == System.IntPtr.Zero && b_IsDeviceOn)
                            {
                                Cursor.Show();
                                
                                DialogResult UsbResult = MessageBox.Show(USBErrorStr, "USB Info.", MessageBoxButtons.OK);
                                if(UsbResult == DialogResult.OK)
                                {
                                    notifyIcon1.Visible = false;
                                    Program.Run.Close();
                                    Application.Restart();
                                    Process currentproc = Process.GetCurrentProcess();
                                    currentproc.Kill();
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
