/*
 * Container that puts a "Browse by" label, a browse-by drop-down and a hidden sort drop-down ahead
 * of its LibraryBrowser children. On the first request it lists each browser's display name and
 * field, restores the last choice from an inter-session setting and binds only that browser.
 * Changing the choice shows and binds just the chosen browser and saves the choice again.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	[ParseChildren(ChildrenAsProperties = false)]
	public class LibraryBrowserGroup : CompositeControl
	{
		#region Members
		private DropDownList _BrowseByList;
		private Literal _BrowseByText;
		private DropDownList _SortByList;
		private ArrayList _Browsers = new ArrayList();
		/// <summary>
		/// Pairs are separated by colons, and each pair is a label and a sort expression in the
		/// "value ASC" form the paged provider uses.
		/// </summary>
		private string _SortOptions = "Ascending,value ASC:Descending,value DESC";

		#endregion

		public LibraryBrowserGroup()
		{
		}

		protected override void OnLoad (EventArgs e)
		{
			base.OnLoad (e);
			if (!Page.IsPostBack)
			{
				ArrayList browsers = GetLibraryBrowsers();
				foreach (LibraryBrowser browser in browsers)
				{
					this._BrowseByList.Items.Add(new ListItem(browser.NameToDisplay,browser.FieldToBrowseBy));
				}
				// The saved value must be one of the listed fields; without a saved value, the
				// current selection (the first item) is kept.
				_BrowseByList.SelectedValue = GetInterSessionSetting(_BrowseByList.ClientID, _BrowseByList.SelectedValue);
				// Shows and binds only the chosen browser, as a change of choice does.
				_BrowseByList_SelectedIndexChanged(_BrowseByList, e);
				
			}
		}

		
		/// <summary>
		/// Gets a list of all LibraryBrowser controls that are contained within this control.
		/// This method is a memoizer, so on the second or onward calls, it will return immediately
		/// by simply returning the items from the private array member.
		/// </summary>
		private ArrayList GetLibraryBrowsers()
		{
			// The list is memoized, so it is built once per control instance.
			if (_Browsers.Count > 0)
			{
				return _Browsers;
			}
			
			  
			int numberOfBrowsers = 0;
			// Only direct children count, and the added label and drop-downs are never
			// LibraryBrowsers.
			foreach (Control c in this.Controls)
			{
				LibraryBrowser l = c as LibraryBrowser;
				if (l != null)
				{
					_Browsers.Add(l);
					++numberOfBrowsers;
				}
			}

			// A group with no browser fails here, on the first call.
			if (numberOfBrowsers <= 0)
			{
				throw new Exception("No " + typeof(LibraryBrowser).ToString() + " controls found inside control ID " + this.ID + ".  You must have at least direct child control of this type.");
			}

			return _Browsers;
		}
		
		protected override void CreateChildControls ()
		{
			base.CreateChildControls ();
			Controls.Clear();
			
			// sort by drop down list
			_SortByList = new DropDownList();
			_SortByList.ID = "sort";
			_SortByList.AutoPostBack = true;
			_SortByList.Visible = false;
			// Each control is inserted at position 0, so the final order is the text, then the
			// browse list, then the sort list.
			this.Controls.AddAt(0, _SortByList);
			
			// browse by drop down list
			_BrowseByList = new DropDownList();
			_BrowseByList.ID = "browse_by";
			_BrowseByList.AutoPostBack = true;
			_BrowseByList.EnableViewState = true;
			_BrowseByList.SelectedIndexChanged += new EventHandler(_BrowseByList_SelectedIndexChanged);
			this.Controls.AddAt(0, _BrowseByList);
		
			// Browse by text
			_BrowseByText = new Literal();
			_BrowseByText.ID = "text";
			_BrowseByText.Text = "Browse&nbsp;by&nbsp;";
			this.Controls.AddAt(0, _BrowseByText);
			
		}

		private void _BrowseByList_SelectedIndexChanged(object sender, EventArgs e)
		{
			ArrayList browsers = GetLibraryBrowsers();
			int selectedIndex = ((DropDownList) sender).SelectedIndex;
			for (int i = 0; i < browsers.Count; ++i)
			{
				LibraryBrowser l = browsers[i] as LibraryBrowser;
				// List positions match browser order, because the items were added in that order.
				l.Visible = (i == selectedIndex);
				if (l.Visible)
				{
					l.DataBind();
				}
			}
			// The choice is stored under the drop-down's ClientID, so each group instance keeps
			// its own choice.
			SetInterSessionSetting(_BrowseByList.ClientID, _BrowseByList.SelectedValue);
		}
		
		public string SortOptions
		{
			get
			{
				return _SortOptions;
			}
			set 
			{ 
				this._SortOptions = value;
			}
		}
	}
}
