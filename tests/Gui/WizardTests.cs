/*
 * Runs a two-page Wizard inside a shown Form and presses its buttons, found by control name. It
 * checks that Cancel closes the form only when the CloseFromCancel handler leaves e.Cancel false,
 * and that Next shows one page at a time and, on the last page, closes with OK.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Quaderia.Gui.Wizard;
using Xunit;

namespace Quaderia.Tests.Gui
{
    public class WizardTests
    {
        private static Form ShowWizard(out Wizard wizard, out WizardPage first, out WizardPage second)
        {
            Form form = new Form();
            wizard = new Wizard();
            wizard.Dock = DockStyle.Fill;
            first = new WizardPage();
            second = new WizardPage();
            wizard.Controls.Add(first);
            wizard.Controls.Add(second);
            // Each page is both a child control and an entry in Pages; Next walks them in the
            // order of Pages.
            wizard.Pages.AddRange(new WizardPage[] { first, second });
            form.Controls.Add(wizard);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Controls.Find searches nested controls, and [0] throws if no button has that name.
        /// DoEvents after PerformClick lets any close finish before the asserts.
        /// </summary>
        private static void Click(Wizard wizard, string buttonName)
        {
            ((Button)wizard.Controls.Find(buttonName, true)[0]).PerformClick();
            Application.DoEvents();
        }

        [Fact]
        public void CancelClosesTheFormOnlyWhenCloseFromCancelAllowsIt()
        {
            Wizard wizard;
            WizardPage first, second;
            Form form = ShowWizard(out wizard, out first, out second);
            try
            {
                bool allow = false;
                int asked = 0;
                // The handler counts each time it is asked and cancels closing while allow is
                // false.
                wizard.CloseFromCancel += delegate(object sender, CancelEventArgs e) { asked++; e.Cancel = !allow; };

                Click(wizard, "m_cancelButton");
                Assert.Equal(1, asked);
                // A cancelled close leaves the form undisposed and still visible.
                Assert.False(form.IsDisposed);
                Assert.True(form.Visible);

                allow = true;
                Click(wizard, "m_cancelButton");
                Assert.Equal(2, asked);
                // A shown, non-modal form is disposed when it closes, so IsDisposed tells that the
                // wizard closed it.
                Assert.Equal(DialogResult.Cancel, form.DialogResult);
                Assert.True(form.IsDisposed);
            }
            finally
            {
                // Disposing again after the form closed itself is harmless, and it cleans up when
                // an assert fails first.
                form.Dispose();
            }
        }

        [Fact]
        public void NextShowsOnePageAtATimeAndFinishClosesWithOk()
        {
            Wizard wizard;
            WizardPage first, second;
            Form form = ShowWizard(out wizard, out first, out second);
            try
            {
                Assert.True(first.Visible);
                Assert.False(second.Visible);

                Click(wizard, "m_nextButton");
                Assert.False(first.Visible);
                Assert.True(second.Visible);
                Assert.False(form.IsDisposed);

                // On the last page Next finishes the wizard.
                Click(wizard, "m_nextButton");
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.True(form.IsDisposed);
            }
            finally
            {
                form.Dispose();
            }
        }
    }
}
