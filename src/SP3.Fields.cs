/*
 * Holds the shared state of the SP3 form, and runs no logic beyond field initializers. Those
 * initializers run whenever an SP3 is constructed, before the constructor body, so every array,
 * list, path, Warper and bitmap created inline already exists when any method runs. Fields without
 * an initializer start at zero, false or null. The forms, controls, timers and culture strings
 * stay null until assigned. Camera corners are kept as four-entry X and Y arrays in one fixed
 * corner order, with one pair per stage or aspect group.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

namespace SPdriver
{
    /// <summary>
    /// Plain state of the main form: device handles, calibration and mask data, image-analysis
    /// buffers, forms and controls built at run time, timers created in code and the strings
    /// loaded by adjustCulture.
    /// </summary>
    public partial class SP3 : System.Windows.Forms.Form
    {
        #region Constants
        // SetWindowPos flag; the capture code also uses it as the 64-pixel tile size.
        private const int SWP_SHOWWINDOW = 0x0040;
        /// <summary>
        /// Extended window style: a window that carries it is not brought to the foreground or
        /// given focus when clicked, so the window that had focus keeps it.
        /// </summary>
        private const int WS_EX_NOACTIVATE = 0x08000000;
        // CS_NOCLOSE class style.
        private const int CP_NOCLOSE_BUTTON = 0x200;
        /// <summary>
        /// Declared uint because 0x80000000 exceeds int.MaxValue. With GENERIC_WRITE these are the
        /// standard CreateFile access rights, and OR-ing the two gives 0xC0000000 for read-write
        /// access.
        /// </summary>
        private const uint GENERIC_READ = 0x80000000;
        private const uint GENERIC_WRITE = 0x40000000;
        /// <summary>
        /// CreateFile share modes. Combined (value 3), they let other handles read and write the
        /// same device while this handle is open.
        /// </summary>
        private const uint FILE_SHARE_READ = 0x00000001;
        private const uint FILE_SHARE_WRITE = 0x00000002;
        #endregion

        #region HID / device state
        /// <summary>
        /// Win32 device handle. It is IntPtr.Zero until assigned, because fields start zeroed.
        /// </summary>
        private IntPtr OpenHIDHandle;
        private Win32Api.HidCaps OpenCapabilities;
        private Win32Api.HIDD_ATTRIBUTES CompareDevice;
        /// <summary>
        /// Written out as System.Threading.Thread instead of being imported: a using for
        /// System.Threading would make the Timer fields below ambiguous with
        /// System.Windows.Forms.Timer.
        /// </summary>
        private System.Threading.Thread Read_Write_Thread;
        /// <summary>
        /// Every bool flag in this region starts false.
        /// </summary>
        private bool b_HIDstart;
        private bool readFlag;
        private bool detectFlag;
        private bool b_IsDeviceOn;
        private bool b_IsPreviewOn;
        private bool b_StartPreview;
        private bool MouseorPoint;
        private bool TouchDeviceFlag;
        private bool LaserONflag;
        private bool shutteropen;
        /// <summary>
        /// Created once for each SP3 instance by its field initializer, before the constructor body
        /// runs.
        /// </summary>
        private GetOsInfo OSver = new GetOsInfo();
        // Flash-layout version stored in block 0x20 bytes 7-9 and checked by readFlash: driver 3.5.0 (GetDriverNewVersion's VersionA = 35).
        private byte[] Version = { 3, 5, 0 };
        // Window title of the companion pen program (LightPenIII.exe), looked up when "LightPenIII" is not found.
        private string AppName = "LightPenIII";
        #endregion

        #region Screen size
        private float screenWidth;
        private float screenHeight;
        private int ScreenWidthInflash;
        private int ScreenHeightInflash;
        #endregion

        #region Calibration (camera to screen)
        // Corners 0 top-left, 1 top-right, 2 bottom-left, 3 bottom-right, in camera space (3008x1920).
        private float[] srcX = new float[4];
        /// <summary>
        /// Parallel to srcX: srcX[i] and srcY[i] together form one camera point.
        /// </summary>
        private float[] srcY = new float[4];
        /// <summary>
        /// The destination corner arrays start at 0.0 and hold no usable point until they are
        /// filled.
        /// </summary>
        private float[] dstX = new float[4];
        private float[] dstY = new float[4];
        // Targets sit this fraction of the screen in from each edge (0.1, as the comments compute).
        private float calibrationMargin = 0.1f;
        // Same inset for the manual mask targets.
        private float calibrationMargin2 = 0.1f;
        private float calibrationMargin3 = 0.1f;
        private int calibrationState;
        /// <summary>
        /// A single Warper is created with the form and kept for its lifetime, so repeated
        /// calibrations reuse the same instance.
        /// </summary>
        private Warper warper = new Warper();
        private float WHRation;
        // Corner-quad area (camera px²) up to which doPointsModify takes the screen as 16:9: half the 3008x1920 frame.
        private double AreaCheckMax = 3008 * 1920 / 2;
        private bool frontceilingflag;
        private bool ModuleCalibration;
        // The pen drives the cursor until a calibration takes it over.
        private bool cursorControl = true;
        private bool IntoCalibration;
        /// <summary>
        /// Integer offsets, one per corner, with four entries like srcX. The XGA pair is a separate
        /// set of the same shape, and all of them start at zero.
        /// </summary>
        private int[] srcXoffset = new int[4];
        private int[] srcYoffset = new int[4];
        private int[] srcXoffsetXGA = new int[4];
        private int[] srcYoffsetXGA = new int[4];
        // Factory camera corners of the targets: the 3008x1920 frame inset by calibrationMargin.
        private float[] srcXdefault = { 301, 2707, 301, 2707 };
        private float[] srcYdefault = { 192, 192, 1728, 1728 };
        private int offsetx;
        private int offsety;
        private int finalsetting;
        #endregion

        #region Per-aspect calibration presets and flash flags
        /// <summary>
        /// One four-corner pair for each aspect group named in the suffix, each starting at zero.
        /// The int flags below carry the same suffixes.
        /// </summary>
        private float[] srcX_43 = new float[4];
        private float[] srcY_43 = new float[4];
        private float[] srcX_1609 = new float[4];
        private float[] srcY_1609 = new float[4];
        private float[] srcX_1610 = new float[4];
        private float[] srcY_1610 = new float[4];
        private float[] srcX_54 = new float[4];
        private float[] srcY_54 = new float[4];
        private float[] srcX_else = new float[4];
        private float[] srcY_else = new float[4];
        /// <summary>
        /// Typed int rather than bool; all of these start at 0.
        /// </summary>
        private int flag43;
        private int flag1609;
        private int flag1610;
        private int flag54;
        private int flagothers;
        private int Reloadcounter;
        private int initialPage;
        private bool Page5flag;
        #endregion

        #region Lens-distortion factors
        // Radial correction in percent for the four corners: -2, the value doPointsModify gives AutoK2.
        private int AutoK = -2;
        private int AutoK2 = -2;
        private int AutoK3 = -2;
        private int AutoK4 = -2;
        private float AutoX;
        private float AutoY;
        private int K;
        private int K2;
        // Per-width correction for ChangeCorrectionK: the same -2 % at every width.
        private int[] LeftK = { -2, -2, -2, -2 };
        /// <summary>
        /// Four entries, like LeftK, so one index reads both sides.
        /// </summary>
        private int[] RightK = { -2, -2, -2, -2 };
        #endregion

        #region Mask (active area)
        /// <summary>
        /// Several pairs of four-corner mask arrays with different prefixes let more than one set
        /// of mask corners be held at once. Each starts at zero.
        /// </summary>
        private float[] MaskdstX = new float[4];
        private float[] MaskdstY = new float[4];
        private float[] FinalMaskdstX = new float[4];
        private float[] FinalMaskdstY = new float[4];
        private float[] PreMaskdstX = new float[4];
        private float[] PreMaskdstY = new float[4];
        private float[] FirstMaskdstX = new float[4];
        private float[] FirstMaskdstY = new float[4];
        private float[] MaskM = new float[4];
        // Camera pixels each auto-mask tick moves a corner (2, as the mask_timer_Tick comment computes).
        private float stepoffset = 2;
        private Point PreMaskP1;
        private Point PreMaskP2;
        private Point PreMaskP3;
        private Point PreMaskP4;
        private Point MaskPP1;
        private Point MaskPP2;
        private Point MaskPP3;
        private Point MaskPP4;
        private Point DMaskP1;
        private Point DMaskP2;
        private Point DMaskP3;
        private Point DMaskP4;
        /// <summary>
        /// Four separate arrays of four Points each, sixteen points in all. Every Point starts at
        /// (0,0).
        /// </summary>
        private Point[] SaverectPoint1 = new Point[4];
        private Point[] SaverectPoint2 = new Point[4];
        private Point[] SaverectPoint3 = new Point[4];
        private Point[] SaverectPoint4 = new Point[4];
        private int MaskcalibrationState;
        private int MaskAutoStep;
        private bool MaskAutoState;
        private bool MaskCalibration;
        private bool MaskCeiling;
        private bool m_DownState;
        private bool m_UPState;
        private bool Firstpoint;
        private bool delayflag;
        private bool ManualMaskState;
        private bool m_ManualMaskImage;
        private bool DarkType;
        private bool CheckMask;
        private int Autocounter;
        private int MThreshold;
        private int MExposure;
        #endregion

        #region Image analysis (auto calibration / auto mask)
        private Bitmap _PointBmp;
        private Bitmap _noPointBmp;
        private Bitmap _PointSource;
        private Bitmap _noPointSource;
        private Bitmap result;
        private Bitmap FinalSource;
        private Bitmap m_ON_Bitmap;
        private Bitmap m_OFF_Bitmap;
        // Merged manual-mask picture, one 752x480 camera frame.
        private Bitmap m_ALL_Bitmap = new Bitmap(752, 480);
        /// <summary>
        /// Three-dimensional pixel arrays that stay null until allocated.
        /// </summary>
        private int[,,] _PointRGBData;
        private int[,,] _noPointRGBData;
        private int[,,] resultRGBData;
        private int[,,] copyResultRGBData;
        /// <summary>
        /// Starts as an empty list rather than null, so it can be added to or counted at once.
        /// </summary>
        private List<Point> centerPoint = new List<Point>();
        private Point bufferPoint;
        private Point startPoint;
        private Point endPoint;
        private Point endXPoint;
        private Point swapPoint;
        private Point[] rowPoints;
        private int count;
        private int gridSide;
        private int sizeProportion;
        private int maxAnalysisValue;
        private int keyValue;
        private int totalCenterPoint;
        private int movX;
        private int movY;
        private int maxX;
        private int maxY;
        private int maxValue;
        private int startX;
        private int searchSize;
        private int centerX;
        private int centerY;
        private bool isStartXValue;
        // Mark scan window: the whole 3008x1920 result image.
        private int minXSearch = 0;
        private int maxXSearch = 3008;
        private int maxYSearch = 1920;
        // eatSuperStar: 10x10 blocks are cleared when they hold over 10 dark pixels per white one.
        private int starNum = 10;
        private int starSize = 10;
        /// <summary>
        /// Because these fields are named x and y, a method that declares a local x or y hides them
        /// within that scope.
        /// </summary>
        private int x;
        private int y;
        #endregion

        #region RM hotkeys and hit areas
        /// <summary>
        /// Twenty slots, matching the twenty hotkey path fields below (hotkeypath, then hotkeypath2
        /// through hotkeypath20).
        /// </summary>
        private Point[] HotkeyList = new Point[20];
        private Point[] HotKeypoints = new Point[20];
        private Point HotKeyBuffer;
        /// <summary>
        /// Each array holds four Points, the corner count of one quadrilateral.
        /// </summary>
        private Point[] ptsbuffer = new Point[4];
        private Point[] pts1 = new Point[4];
        private Point[] pts2 = new Point[4];
        private Point[] pts3 = new Point[4];
        private Point[] pts4 = new Point[4];
        /// <summary>
        /// Every GraphicsPath here is an empty path created with the form, so it can be appended to
        /// or hit-tested without a null check.
        /// </summary>
        private GraphicsPath path1 = new GraphicsPath();
        private GraphicsPath path2 = new GraphicsPath();
        private GraphicsPath hotkeypath = new GraphicsPath();
        private GraphicsPath hotkeypath2 = new GraphicsPath();
        private GraphicsPath hotkeypath3 = new GraphicsPath();
        private GraphicsPath hotkeypath4 = new GraphicsPath();
        private GraphicsPath hotkeypath5 = new GraphicsPath();
        private GraphicsPath hotkeypath6 = new GraphicsPath();
        private GraphicsPath hotkeypath7 = new GraphicsPath();
        private GraphicsPath hotkeypath8 = new GraphicsPath();
        private GraphicsPath hotkeypath9 = new GraphicsPath();
        private GraphicsPath hotkeypath10 = new GraphicsPath();
        private GraphicsPath hotkeypath11 = new GraphicsPath();
        private GraphicsPath hotkeypath12 = new GraphicsPath();
        private GraphicsPath hotkeypath13 = new GraphicsPath();
        private GraphicsPath hotkeypath14 = new GraphicsPath();
        private GraphicsPath hotkeypath15 = new GraphicsPath();
        private GraphicsPath hotkeypath16 = new GraphicsPath();
        private GraphicsPath hotkeypath17 = new GraphicsPath();
        private GraphicsPath hotkeypath18 = new GraphicsPath();
        private GraphicsPath hotkeypath19 = new GraphicsPath();
        private GraphicsPath hotkeypath20 = new GraphicsPath();
        private int N;
        private int ONOFFRecord;
        private bool KeyState;
        private bool UPflag;
        private bool Trigerflag;
        private bool Delayflag;
        private bool flashflag;
        #endregion

        #region Forms and controls created at run time
        /// <summary>
        /// All the forms and controls in this region are null until they are built at run time.
        /// </summary>
        private Form ImageCalibrationForm;
        private Form CalibrationForm;
        private Form HotkeyForm;
        private MaskCalibrationDlg MaskCalibrationForm;
        private DetectInterfereForm detectForm;
        private ThresholdForm thresholdDialog;
        private FullPreviewForm fullpreviewDialog;
        private PreviewForm previewDialog;
        private LaserBeamForm laseradjustDialog;
        private GuidanceForm guidancePageDialog;
        private HaloLaserBeamForm adjustPageDialog;
        private Page3Form haloPageDialog;
        private PictureBox target;
        private PictureBox target2;
        private PictureBox target3;
        private PictureBox target4;
        private PictureBox target5;
        private PictureBox target6;
        private PictureBox target7;
        private PictureBox target8;
        private PictureBox targetred;
        private PictureBox targetarrow;
        private Label DisplayText;
        private Label DisplayTextA;
        private Label DisplayTextB;
        private Label DisplayTextCF;
        private Label DisplayTextCF2;
        private Label DisplayTextD;
        private Label DisplayTextE;
        private Label richText1;
        private Label richText2;
        private Button cancelBut;
        private TweenLibrary tween1;
        #endregion

        #region Timers created in code
        /// <summary>
        /// Resolves to System.Windows.Forms.Timer, the only Timer in the imported namespaces, so
        /// ticks run on the UI thread and can touch controls directly.
        /// </summary>
        private Timer poolingTimer;
        private Timer ScreenpoolingTimer;
        private Timer flashTimer;
        private Timer AutoCalibrationTimer;
        private Timer ManualMaskTimer;
        private Timer DelayTimer;
        private Timer imagetimer;
        private Timer laserbeamimagetimer;
        #endregion

        #region Strings loaded by adjustCulture
        /// <summary>
        /// Null until set. The strings below are also null until loaded.
        /// </summary>
        private CultureInfo culture;
        private string AutoStr;
        private string resStr;
        private string resStr2;
        private string failStr;
        private string USBErrorStr;
        private string Msg_terminate;
        private string Msg_Calibration;
        private string Msg_CalibrationFinish;
        private string Msg_CalibrationFinishTitle;
        private string Msg_MaskProcess;
        private string Msg_Maskpreviewlong;
        private string Msg_Automaskfail;
        private string Msg_Long;
        private string LaserexitStr;
        private string SensitivityStr;
        private string richMsg1;
        private string richMsg2;
        private string PageUPMsg;
        private string PageDownMsg;
        private string LaserExitMsg;
        private string LaserP1PurposeMsg;
        private string LaserP1DirectionMsg;
        private string LaserP2toohighMsg;
        private string LaserP2toolowMsg;
        private string LaserP2CCMsg;
        private string LaserP2CMsg;
        private string LaserP2ACCMsg;
        private string LaserP2ACCMsg2;
        private string LaserP2GoodMsg;
        private string LaserP2ScrewMsg;
        private string LaserP3halo;
        private string LaserP3haloNo;
        private string LaserP3haloGood;
        private string MenuON;
        private string MenuOFF;
        private string InstallMode;
        private string InstallInfo;
        private string TouchOFFInfo;
        private string ToucgFunInfo;
        private string CDROM;
        private string CDUpdate;
        private string RM_Step;
        private string RM_Strip;
        private string RM_Setting;
        private string RM_ESC;
        private string DefaultStr;
        #endregion

        #region Flags, counters, misc
        /// <summary>
        /// Flags start false and counters start at 0.
        /// </summary>
        private bool RTLactive;
        private bool engmode;
        private bool RedoCaliflag;
        private bool RKeyFlag;
        private bool buttonDown;
        private int ScreenpoolingTimerCounter;
        private int previewcounter;
        private int pointcount;
        private int pointcountrow;
        private int pointcountcol;
        #endregion
    }
}
