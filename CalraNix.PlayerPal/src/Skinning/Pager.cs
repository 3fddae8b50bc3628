/*
 * A paging control made of "Page", a drop-down of page numbers (or a literal with the current
 * number), " of N ", and Previous and Next links inside one panel. CurrentPage and PageCount live
 * in view state, so they survive postbacks. The drop-down is rebuilt from them in OnPreRender,
 * after the click handlers have changed them. Previous and Next wrap around at the ends. Setting
 * CurrentPage raises CurrentPageChanged only when it moves from one nonzero value to a different
 * one.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using CalraNix.PlayerPal.Skinning;
namespace CalraNix.PlayerPal.Skinning
{
    public delegate void CurrentPageChangedEventHandler(object sender, System.EventArgs e);
    public delegate void PageCountChangedEventHandler(object sender, System.EventArgs e);

    public class Pager : CompositeControl, IPager
    {
        /// <summary>
        /// These are the backing delegates behind the explicit event accessors below; MultiPager
        /// subscribes to them through those accessors.
        /// </summary>
        private CurrentPageChangedEventHandler _CurrentPageChanged;
        private PageCountChangedEventHandler _PageCountChanaged;

        public event CurrentPageChangedEventHandler CurrentPageChanged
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
        public event PageCountChangedEventHandler PageCountChanged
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
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // This keeps _PageCountChanaged non-null, which matters because the PageCount setter
            // calls it without a null check; setting PageCount to a new value before OnInit throws
            // NullReferenceException.
            _PageCountChanaged += new PageCountChangedEventHandler(Pager_PageCountChanged);
        }

        #region Hierarchy control

        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            Controls.Clear();
            Literal l0 = new Literal();
            l0.Text = "Page&nbsp;";
            _l1 = new Literal();
            _ddl = new DropDownList();
            // Fixed IDs keep the posted values and click events routed to the same child controls
            // on postback.
            _ddl.ID = "_pages";
            _ddl.AutoPostBack = true;
            _ddl.SelectedIndexChanged += new EventHandler(_ddl_SelectedIndexChanged);
            _CurrentPage = new Literal();
            // The drop-down is still created when hidden, so the control tree is the same either
            // way.
            if (!ShowPageDropDownList)
            {
                _ddl.Visible = false;
            }
            _previous = new LinkButton();
            _previous.ID = "_previous";
            _previous.Text = "Previous";
            _previous.Click += new EventHandler(_previous_Click);
            _next = new LinkButton();
            _next.ID = "_next";
            _next.Text = "Next";
            _next.Click += new EventHandler(_next_Click);
            Literal l2 = new Literal();
            l2.Text = "&nbsp;-&nbsp;";


            _panel = new Panel();
            _panel.ID = "_panel";
            _panel.Controls.Add(l0);
            _panel.Controls.Add(_ddl);
            _panel.Controls.Add(_CurrentPage);
            _panel.Controls.Add(_l1);
            _panel.Controls.Add(_previous);
            _panel.Controls.Add(l2);
            _panel.Controls.Add(_next);

            Controls.Add(_panel);
        }
        #endregion Hierarchy control



        private DropDownList _ddl;
        private Panel _panel;
        private LinkButton _previous;
        public LinkButton _next;
        private Literal _l1;
        public Literal _CurrentPage;

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // The items are rebuilt on every render from PageCount; a PageCount of 3 gives the
            // items 1, 2 and 3.
            _ddl.Items.Clear();
            for (int i = 1; i <= PageCount; i++)
            {
                _ddl.Items.Add(new ListItem(i.ToString(), i.ToString()));
            }
            // A CurrentPage of 0 means it was never set, so the drop-down's default first item
            // stays selected.
            if (CurrentPage > 0)
            {
                _ddl.SelectedValue = CurrentPage.ToString();
            }
            // With the drop-down hidden, the literal shows the selected value instead, giving for
            // example "Page 2 of 5 Previous - Next".
            _CurrentPage.Text = ShowPageDropDownList ? "" : _ddl.SelectedValue;
            _l1.Text = " of " + PageCount.ToString() + " ";
            // The whole pager is hidden for zero or one page.
            _panel.Visible = PageCount > 1;
        }

        public int CurrentPage
        {
            get
            {
                // Child controls are created here so that they exist even when the page number is
                // read early in the life cycle.
                EnsureChildControls();
                // The value is parsed from its string form, and a missing value counts as 0.
                int cp = ViewState["_current_page_"] == null ? 0 : int.Parse(ViewState["_current_page_"].ToString());
                return cp;
            }
            set
            {
                int last = CurrentPage;
                ViewState["_current_page_"] = value;
                if (_CurrentPageChanged != null)
                {
                    // The first assignment away from 0 is silent: 0 to 1 raises nothing, 1 to 2
                    // raises the event, and 2 to 2 raises nothing.
                    if (last != CurrentPage && last != 0)
                    {
                        _CurrentPageChanged(this, new EventArgs());
                    }
                }
            }
        }

        private void _previous_Click(object sender, EventArgs e)
        {
            int i = this.CurrentPage;
            i--;
            // Moving back from page 1 of 4 wraps to page 4.
            if (i < 1)
            {
                CurrentPage = this.PageCount;
            }
            else
            {
                CurrentPage = i;
            }
        }

        private void _ddl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Every value in the drop-down is a page number written there by OnPreRender, so it
            // always parses.
            CurrentPage = int.Parse(_ddl.SelectedValue);
        }

        public int PageCount
        {
            get
            {
                if (ViewState["_last_page_"] == null)
                {
                    return 0;
                }
                // This is unboxed directly as an int, unlike CurrentPage, which goes through a
                // string parse.
                return (int)ViewState["_last_page_"];
            }
            set
            {
                int lastPageCount = PageCount;
                ViewState["_last_page_"] = value;
                // Only a real change raises PageCountChanged.
                if (value != lastPageCount)
                {
                    _PageCountChanaged(this, new EventArgs());
                }
            }
        }

        private void _next_Click(object sender, EventArgs e)
        {
            int i = this.CurrentPage;
            i++;
            // Moving on from page 4 of 4 wraps to page 1.
            if (i > this.PageCount)
            {
                CurrentPage = 1;
            }
            else
            {
                CurrentPage = i;
            }
        }

        private void Pager_PageCountChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The visibility of the drop-down is fixed when the child controls are created, but the
        /// literal reads this again at pre-render, so set it before the child controls exist.
        /// </summary>
        private bool _ShowPageDropDownList = true;
        public bool ShowPageDropDownList
        {
            get { return _ShowPageDropDownList; }
            set { _ShowPageDropDownList = value; }
        }
    }
}
