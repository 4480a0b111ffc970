/*
 * Checks that TabControlEx closes a tab only through its close image. The page left without an
 * image index has an empty close rectangle, a click on a tab's text only selects it, and a click
 * in the middle of GetCloseRect removes that page. ClickableTabs calls the protected mouse
 * handlers directly, so no real input is needed.
 */
using System.Drawing;
using System.Windows.Forms;
using Quaderia.Gui;
using Xunit;

namespace Quaderia.Tests.Gui
{
    public class TabControlExTests
    {
        /// <summary>
        /// Lets the test press and release the mouse where a user would.
        /// </summary>
        private class ClickableTabs : TabControlEx
        {
            public void ClickAt(Point p)
            {
                // Down then up at the same point makes one left click, with a click count of 1 and
                // no wheel delta.
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
            }
        }

        private static Point Center(Rectangle r)
        {
            // Integer halves: for a 16x16 rectangle at (100,4) the center is (108,12).
            return new Point(r.Left + r.Width / 2, r.Top + r.Height / 2);
        }

        [Fact]
        public void CloseImageClosesItsTabButNotAFixedTab()
        {
            using (Form form = new Form())
            {
                ClickableTabs tabs = new ClickableTabs();
                tabs.Dock = DockStyle.Fill;
                ImageList images = new ImageList();
                // One blank 16x16 image is enough for the peer tab to have an image index, and so
                // a close image.
                images.Images.Add(new Bitmap(16, 16));
                tabs.ImageList = images;
                TabPage fixedTab = new TabPage("People Near Me");
                TabPage peerTab = new TabPage("fa_1002@quaderia.example");
                peerTab.ImageIndex = 0;
                tabs.Controls.Add(fixedTab);
                tabs.Controls.Add(peerTab);
                form.Controls.Add(tabs);
                form.Show();
                // DoEvents lets the shown control lay out its tabs, so GetTabRect and GetCloseRect
                // return real positions.
                Application.DoEvents();

                // the fixed tab has no close image: a click where it would be selects, never closes
                Assert.True(tabs.GetCloseRect(0).IsEmpty);
                Rectangle fixedRect = tabs.GetTabRect(0);
                // The click lands 8 px in from the right edge, where a close image would sit.
                tabs.ClickAt(new Point(fixedRect.Right - 8, fixedRect.Top + fixedRect.Height / 2));
                Assert.Equal(2, tabs.TabPages.Count);

                // the peer tab's text does not close it, its close image does
                Rectangle peerRect = tabs.GetTabRect(1);
                // The click lands 5 px in from the left edge, on the tab text.
                tabs.ClickAt(new Point(peerRect.Left + 5, peerRect.Top + peerRect.Height / 2));
                Assert.Equal(2, tabs.TabPages.Count);

                tabs.ClickAt(Center(tabs.GetCloseRect(1)));
                Assert.Equal(1, tabs.TabPages.Count);
                Assert.Same(fixedTab, tabs.TabPages[0]);
                // After the close, the one remaining tab is also the selected one.
                Assert.Same(fixedTab, tabs.SelectedTab);
            }
        }
    }
}
