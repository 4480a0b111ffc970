using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Quaderia.Gui
{
    /// <summary>
    /// Puts images into a RichTextBox's text as RTF pictures (PNG data in a \pict group).
    /// </summary>
    public class RichTextImageInserter
    {
        #region Constants

        /// <summary>
        /// RTF measures picture goals in twips, 1440 to the inch.
        /// </summary>
        private const int TWIPS_PER_INCH = 1440;

        #endregion

        /// <summary>
        /// Appends the image at the end of the box's text, on a line of its own, leaving the caret
        /// after it.
        /// </summary>
        public void AppendImage(RichTextBox box, Image img)
        {
            if (box == null || img == null)
                return;

            // Mono's RichTextBox puts an RTF picture at the start of the caret's line and breaks the
            // line after it, so the image gets a line of its own at the end and the extra break is
            // taken out again.
            if (box.TextLength > 0 && !box.Text.EndsWith("\n"))
                box.AppendText("\n");
            int before = box.TextLength;
            box.SelectionStart = before;
            box.SelectionLength = 0;
            box.SelectedRtf = GetImageRtf(img);
            if (box.TextLength - before > 1 && box.Text.EndsWith("\n"))
            {
                box.Select(box.TextLength - 1, 1);
                box.SelectedText = "";
            }
            box.SelectionStart = box.TextLength;
        }

        private static string GetImageRtf(Image img)
        {
            byte[] png;
            using (MemoryStream ms = new MemoryStream())
            {
                img.Save(ms, ImageFormat.Png);
                png = ms.ToArray();
            }

            float dpiX = img.HorizontalResolution > 0 ? img.HorizontalResolution : 96f;
            float dpiY = img.VerticalResolution > 0 ? img.VerticalResolution : 96f;
            int goalW = (int)Math.Round(img.Width * TWIPS_PER_INCH / dpiX);
            int goalH = (int)Math.Round(img.Height * TWIPS_PER_INCH / dpiY);

            StringBuilder rtf = new StringBuilder();
            rtf.Append(@"{\rtf1\ansi{\pict\pngblip");
            rtf.AppendFormat(@"\picw{0}\pich{1}\picwgoal{2}\pichgoal{3} ", img.Width, img.Height, goalW, goalH);
            foreach (byte b in png)
                rtf.Append(b.ToString("x2"));
            rtf.Append("}}");
            return rtf.ToString();
        }
    }
}
