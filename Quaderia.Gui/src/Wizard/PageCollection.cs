/*
 * Keeps a typed list of WizardPage objects. It tells its owning Wizard after every insertion, so
 * the wizard can re-activate a page.
 */
using System.Collections;

namespace Quaderia.Gui.Wizard
{
    /// <summary>
    /// The wizard's pages in the order they are shown.
    /// </summary>
    public class PageCollection : CollectionBase
    {
        #region Private data

        private Wizard m_owner;

        #endregion

        internal PageCollection(Wizard owner)
        {
            m_owner = owner;
        }

        public WizardPage this[int index]
        {
            get { return (WizardPage)this.List[index]; }
        }

        public int Add(WizardPage page)
        {
            return this.List.Add(page);
        }

        public void AddRange(WizardPage[] pages)
        {
            foreach (WizardPage page in pages)
                Add(page);
        }

        /// <summary>
        /// This runs once per inserted page, so AddRange calls PagesChanged once for each page in
        /// the array.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            m_owner.PagesChanged();
        }
    }
}
