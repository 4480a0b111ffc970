/*
 * Loads the library's close-tab images from PNG resources embedded in the assembly. Each property
 * loads its image on first read, keeps it in a static field and hands back that same Image on
 * later reads. Load opens the resource named "Quaderia.Gui.Resources." plus the file name and
 * copies it into a new Bitmap.
 */
using System.Drawing;
using System.IO;
using System.Reflection;

namespace Quaderia.Gui
{
    /// <summary>
    /// The library's own images, embedded as Resources/*.png.
    /// </summary>
    internal static class GuiResources
    {
        #region Private data

        private static Image g_closeTabSmall;
        private static Image g_closeTabActiveSmall;

        #endregion

        internal static Image Close_Tab_Small
        {
            get
            {
                // The first read loads and caches the image; every later read skips the load.
                if (g_closeTabSmall == null)
                    g_closeTabSmall = Load("Close_Tab_Small.png");
                return g_closeTabSmall;
            }
        }

        internal static Image Close_Tab_Active_Small
        {
            get
            {
                if (g_closeTabActiveSmall == null)
                    g_closeTabActiveSmall = Load("Close_Tab_Active_Small.png");
                return g_closeTabActiveSmall;
            }
        }

        private static Image Load(string name)
        {
            // Image.FromStream needs its stream kept open for the image's lifetime, so the copy
            // into a new Bitmap lets the using block close the resource stream.
            using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaderia.Gui.Resources." + name))
                return new Bitmap(Image.FromStream(s));
        }
    }
}
