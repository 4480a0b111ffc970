using System.ComponentModel;
using System.Windows.Forms;

namespace Quaderia.Gui.Wizard
{
    /// <summary>
    /// One page of a Wizard; the wizard shows one page at a time.
    /// </summary>
    public class WizardPage : Panel
    {
        #region Private data

        private bool m_isFinishPage;

        #endregion

        /// <summary>
        /// A finish page turns the wizard's Next button into Finish even when pages follow it.
        /// </summary>
        [Category("Wizard"), DefaultValue(false)]
        public bool IsFinishPage
        {
            get { return m_isFinishPage; }
            set { m_isFinishPage = value; }
        }
    }
}
