/*
 * Server controls for client-side image maps. ImageMap writes a map element named by Name around
 * its child controls. Each ImageMapArea writes an area element whose href posts back to the server
 * when a CommandName is set. On postback RaisePostBackEvent hands the command name and
 * CommandArgument to the page's DoCommand. IndexingStatus is a label that reports the search index
 * state only while the index has never been built.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	/// <summary>
	/// With ParseChildren(false), nested markup such as area controls becomes child controls, which
	/// RenderChildren writes inside the map tags.
	/// </summary>
	[ ParseChildren(false) ]
	public class ImageMap : WebControl {
		private string _Name = string.Empty;

		public ImageMap() {}

		public string Name {
			get {
				return _Name;
			}
			set {
				_Name = value;
			}
		}

		protected override void Render(HtmlTextWriter writer) {
			writer.Write( "<Map Name=" + Name + ">" );
			base.RenderChildren (writer);
			writer.Write( "</MAP>" );
		}
	}

	public class ImageMapArea : WebControl, IPostBackEventHandler {
		private string _CommandArgument = "";
		private string _Command = string.Empty;
		private string _Shape = string.Empty;
		private string _Title = string.Empty;
		private string _Coords = string.Empty;
		
		public ImageMapArea() {}

		public string CommandArgument {
			get {
				return _CommandArgument;
			}
			set {
				_CommandArgument = value;
			}
		}
	
		public string CommandName {
			get {
				return _Command;
			}
			set {
				_Command = value;
			}
		}

		public string Shape {
			get {
				return _Shape;
			}
			set {
				_Shape = value;
			}
		}

		public string Title {
			get {
				return _Title;
			}
			set {
				_Title = value;
			}
		}
		
		/// <summary>
		/// VerifyRenderingInServerForm throws when the control is outside a server form, which the
		/// postback link needs. Coords and Href are written only when set. The CommandName is
		/// passed as the postback argument, so it comes back as eventArgument in
		/// RaisePostBackEvent.
		/// </summary>
		protected override void Render(HtmlTextWriter writer) {
			if ( this.Page != null) {
                this.Page.VerifyRenderingInServerForm(this);
            }
			writer.WriteBeginTag("AREA");
			writer.WriteAttribute("SHAPE", Shape);
			writer.WriteAttribute("title",Title);

			if ( Coords != string.Empty ) {
				writer.WriteAttribute("coords", Coords);
			}

			if ( CommandName != string.Empty ) {
				writer.WriteAttribute("Href", this.Page.GetPostBackClientHyperlink(this, CommandName ) );
			}	
			writer.Write(HtmlTextWriter.SelfClosingTagEnd);
		}
		/// <summary>
		/// The page must be a BasePage. The command name is taken from the postback argument and
		/// the argument from this control's CommandArgument.
		/// </summary>
		public void RaisePostBackEvent (string eventArgument) {
			BasePage p = this.Page as BasePage;
			p.DoCommand( this, new System.Web.UI.WebControls.CommandEventArgs( eventArgument, CommandArgument ) );
		}
		
		public string Coords {
			get {
				return _Coords;
			}
			set {
				_Coords  = value;
			}
		}
	}

	public class IndexingStatus : Label {
		public IndexingStatus() {}
		/// <summary>
		/// Text changes only while LastBuilt is still DateTime.MinValue and the status is building
		/// or notBuilt; otherwise the label keeps its current text. The building message ends with
		/// the current time, so a refresh shows that the status was checked again.
		/// </summary>
		protected override void OnPreRender(EventArgs e) {
			base.OnPreRender (e);

			if ( PlayerPalPlugin.RemoteAccess.RemoteSearchIndex.Instance.LastBuilt == DateTime.MinValue ) {
				PlayerPalPlugin.Search.IndexingStatus s = PlayerPalPlugin.RemoteAccess.RemoteSearchIndex.Instance.Status;
				if ( s == PlayerPalPlugin.Search.IndexingStatus.building ) {
					this.Text = "The search index is building for the first time.  PlayerPal will not be very useful until this has completed.  Hit F5 to update this status. " + DateTime.Now.ToLongTimeString();
				} else if ( s == PlayerPalPlugin.Search.IndexingStatus.notBuilt ) {
					this.Text = "The search index has not been built.  You can request it be built from the settings panel.";
				}
			}
		}

	}
}
