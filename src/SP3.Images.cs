using System.Drawing;
using System.Windows.Forms;

namespace SPdriver
{
    public partial class SP3 : System.Windows.Forms.Form
    {
        #region Shown pictures
        /// <summary>
        /// Shows a new picture in the box and disposes the one it replaces. m_ALL_Bitmap stays, as
        /// the manual mask draws into it again.
        /// </summary>
        private void ShowImage(PictureBox box, Image image)
        {
            Image shown = box.Image;
            box.Image = image;
            if (shown != null && shown != image && shown != m_ALL_Bitmap)
            {
                shown.Dispose();
            }
        }
        #endregion
    }
}
