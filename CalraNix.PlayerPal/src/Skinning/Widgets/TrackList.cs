/*
 * Page widgets that read the shared search index and the remote player. TrackList queries the
 * index for one album's tracks and hands the hits to a paged provider. ShuffleLinkButton shows and
 * flips the player's shuffle setting. PlaylistDropDownList lists the library's playlists and makes
 * the chosen one current. ImageMapArea renders an AREA element whose link posts back, and turns
 * that postback into a command on the hosting page.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lucene.Net.Search;
using Lucene.Net.Index;
using PlayerPalPlugin;
using PlayerPalPlugin.RemoteAccess;
using CalraNix.PlayerPal.Skinning.Data;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class TrackList : PaginatedDataList
	{
		public string _AlbumTitle;
		public TrackList()
		{
			
		}

		/// <summary>
		/// Kept in view state so it survives postbacks; it is empty until set.
		/// </summary>
		public string AlbumTitle
		{
			get
			{
				if (ViewState["AlbumTitle"] != null)
				{
					return (string)ViewState["AlbumTitle"];
				}
				else
				{
					return string.Empty;
				}
			}
			set { ViewState["AlbumTitle"] = value; }
		}
		public override IPagedDataProvider GetPagedDataProvider()
		{
			BooleanQuery booleanQuery = new BooleanQuery();
			// The two flags make each clause required and not prohibited, so a hit must have this
			// album key and be of type track.
			booleanQuery.Add(new TermQuery(new Term("albumtitlekey", AlbumTitle)),true,false);
			booleanQuery.Add(new TermQuery(new Term("type", "track")),true,false);

			// The index keeps the track number zero-padded, so it sorts as text.
			Hits hits = IndexSearcherSingleton.Instance.Search(booleanQuery, new Sort("tracknumber"));
			return new HitsPagedDataProvider(hits);
		}
	}

	public class ShuffleLinkButton : LinkButton
	{
		public ShuffleLinkButton()
		{
			
		}

		protected override void OnPreRender(System.EventArgs e)
		{
			base.OnPreRender (e);

			// The text is set at PreRender, which runs after click events, so it already shows a
			// change made by a click in the same request.
			Text = (RemotePlayer.Instance.Settings.Shuffle? "Shuffle is on": "Shuffle is off");
		}
		
		
		protected override void OnClick (System.EventArgs e)
		{
			base.OnClick (e);
			// Flips the shared player setting, not state held by this control.
			RemotePlayer.Instance.Settings.Shuffle = !RemotePlayer.Instance.Settings.Shuffle;
		}

	}

	public class PlaylistDropDownList : DropDownList
	{
		private bool _AutoPlay = false;
		private string _NoSelectionText = string.Empty;

		public PlaylistDropDownList()
		{
		}

		public string NoSelectionText
		{
			get { return _NoSelectionText; }
			set { _NoSelectionText = value; }
		}

		public bool AutoPlay
		{
			get { return _AutoPlay;}
			set { _AutoPlay = value; }
		}

		protected override void OnLoad (System.EventArgs e)
		{
			base.OnLoad (e);
			// Posting back on every change makes a selection take effect at once.
			AutoPostBack = true;
			EnableViewState = true;
			// Items are filled only on the first request; view state restores them on postbacks.
			if (! Page.IsPostBack)
			{
				IPlaylist[] playlists = RemoteLibrary.Instance.Playlists;
				// Walking backwards while inserting at position 0 keeps the library's order. A
				// playlist whose Name throws is skipped.
				for(int i = playlists.Length-1; i >=0; --i)
				{
					try
					{
						string name = playlists[i].Name;
						Items.Insert(0, new ListItem(name,name));
					}
					catch {}
				}

				// The placeholder is inserted last so it ends up first in the list.
				if (NoSelectionText != string.Empty)
				{
					Items.Insert(0,NoSelectionText);
				}
			}
		}
		
		protected override void OnSelectedIndexChanged (System.EventArgs e)
		{
			// Choosing the placeholder, or a playlist with the same name as it, changes nothing.
			if (SelectedValue == NoSelectionText)
			{
				return;
			}
			RemotePlayer.Instance.CurrentPlaylist = RemoteLibrary.Instance.PlaylistNamed(SelectedValue);
			if (AutoPlay)
			{
				RemotePlayer.Instance.Controls.Play();
			}
		}
	}

	public class ImageMapArea : WebControl, IPostBackEventHandler
	{
		private string _CommandArgument = "";
		private string _Command = string.Empty;
		private string _Shape = string.Empty;
		private string _Title = string.Empty;
		private string _Coords = string.Empty;

		public ImageMapArea()
		{
		}

		#region Public methods

		public string CommandArgument
		{
			get { return _CommandArgument; }
			set { _CommandArgument = value; }
		}

		public string CommandName
		{
			get { return _Command; }
			set { _Command = value; }
		}

		public string Shape
		{
			get { return _Shape; }
			set { _Shape = value; }
		}

		public string Title
		{
			get { return _Title; }
			set { _Title = value; }
		}
		#endregion

		protected override void Render (HtmlTextWriter writer)
		{
			// A postback link only works inside a server form, so this check throws otherwise.
			if (Page != null) Page.VerifyRenderingInServerForm(this);
			
			writer.WriteBeginTag("AREA");
			
			//attributes
			writer.WriteAttribute("SHAPE", Shape);
			writer.WriteAttribute("title", Title);
			if (Coords != string.Empty)
			{
				writer.WriteAttribute("coords", Coords);
			}

			if (CommandName != string.Empty)
			{
				// CommandName becomes the postback argument, which RaisePostBackEvent receives and
				// passes on as the command name.
				writer.WriteAttribute("Href",Page.ClientScript.GetPostBackClientHyperlink(this, CommandName));
			}
			writer.Write(HtmlTextWriter.SelfClosingTagEnd);
		}

		public void RaisePostBackEvent(string eventArgument)
		{
			// The hosting page must derive from BasePage, since the command is handed to its
			// DoCommand together with CommandArgument.
			BasePage page = Page as BasePage;
			page.DoCommand(this,new CommandEventArgs(eventArgument,CommandArgument));
		}


		public string Coords
		{
			get { return _Coords; }
			set { _Coords = value; }
		}
	}

}
