/*
 * Keeps several Pager controls in step behind one IPager. Reads come from the first pager, and
 * writes go to all of them. It subscribes to every pager's events and raises them again as its
 * own. When any pager's page changes, it copies that page to all the others before raising
 * CurrentPageChanged.
 */
using System;

namespace CalraNix.PlayerPal.Skinning
{
    public class MultiPager : IPager
    {
        /// <summary>
        /// The array must not be empty: both getters read pagers[0], which throws
        /// IndexOutOfRangeException on an empty array.
        /// </summary>
        Pager[] pagers;

        public MultiPager(Pager[] pagers)
        {
            this.pagers = pagers;
            foreach (Pager p in this.pagers)
            {
                p.PageCountChanged += new PageCountChangedEventHandler(pager_PageCountChanged);
                p.CurrentPageChanged += new CurrentPageChangedEventHandler(pager_CurrentPageChanged);
            }
        }

        #region Events / Delegates

        private CurrentPageChangedEventHandler _CurrentPageChanged;
        private PageCountChangedEventHandler _PageCountChanaged;
        #endregion

        #region IPager Members

        public event CalraNix.PlayerPal.Skinning.CurrentPageChangedEventHandler CurrentPageChanged
        {
            add
            {
                _CurrentPageChanged += value;
            }
            remove
            {
                _CurrentPageChanged -= value;
            }
        }

        public event CalraNix.PlayerPal.Skinning.PageCountChangedEventHandler PageCountChanged
        {
            add
            {
                _PageCountChanaged += value;
            }
            remove
            {
                _PageCountChanaged -= value;
            }
        }

        public int CurrentPage
        {
            get
            {
                return pagers[0].CurrentPage;
            }
            set
            {
                foreach(Pager p in this.pagers)
                {
                    // Each pager whose value changes raises its own event, which reenters
                    // pager_CurrentPageChanged and copies the value to the rest.
                    p.CurrentPage = value;
                }
            }
        }

        public int PageCount
        {
            get
            {
                return pagers[0].PageCount;
            }
            set
            {
                foreach(Pager p in this.pagers)
                {
                    p.PageCount = value;
                }
            }
        }

        private void pager_PageCountChanged(object sender, EventArgs e)
        {
            // The null check covers the case where no one has subscribed.
            if (_PageCountChanaged != null)
            {
                this._PageCountChanaged(this, new EventArgs());
            }
        }

        private void pager_CurrentPageChanged(object sender, EventArgs e)
        {
            // If the bottom pager goes from 2 to 3, the top pager is set to 3 here. That raises
            // its own event, and the nested call finds every pager already at 3, so the chain
            // stops. Subscribers are notified from both the nested call and this outer one.
            foreach (Pager p in this.pagers)
            {
                p.CurrentPage = ((Pager)sender).CurrentPage;
            }
            if (_CurrentPageChanged != null)
            {
                this._CurrentPageChanged(this, new EventArgs());
            }
        }
        #endregion
    }
}
