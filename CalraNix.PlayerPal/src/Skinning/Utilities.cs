/*
 * Client-side helpers for skin pages. SetInitialSelect registers a script that selects a control
 * when the page loads. TieButton makes Enter in an input click a chosen button. FindFormName walks
 * the control tree for the ID of the form the script addresses. SetInitialSelect builds its script
 * from FindFormName and SetFormInitialFocus, so the control must already sit in a page.
 */
using System;
using System.Web.UI;
using System.Text;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
namespace CalraNix.PlayerPal.Skinning
{
	 public class Utilities
	{
		 public Utilities()
		{
		}

		 public static void SetInitialSelect(Control control)
		{
			// The page supplies the browser capabilities and the client-script registration used
			// below.
			if (control.Page == null)
				throw new ArgumentException("The Control must be added to a Page before you can set the IntialFocus to it.");

			// Script is emitted only when the browser reports JavaScript support; otherwise
			// nothing happens.
			if(control.Page.Request.Browser.JavaScript)
			{
				StringBuilder sb = new StringBuilder();
			    sb.Append("\n<SCRIPT LANGUAGE='JavaScript'>\n");
				sb.Append("<!--\n");
				sb.Append("function SetInitialFocus()\n");
				sb.Append("{\n");
				sb.Append("   document.");
				sb.Append(FindFormName(control.Page.Controls, Type.GetType("CalraNix.PlayerPal.Skinning.PlayerPalForm")));
				sb.Append("['");
				sb.Append(control.UniqueID);

                // For list controls this appends an item suffix to UniqueID, so one item is
                // selected rather than the list.
                Utilities.SetFormInitialFocus(control, sb);

				sb.Append("'].select();\n");
				sb.Append("}\n");

			    // Under SmartNavigation the select is delayed by 500 ms with setTimeout instead of
			    // being hooked to window.onload.
			    if (control.Page.SmartNavigation)
				{
					sb.Append("window.setTimeout(SetInitialFocus, 500);\n");
				}
				else
				{
					sb.Append("window.onload = SetInitialFocus;\n");
				}
				sb.Append("// -->\n");
				sb.Append("</SCRIPT>");
			    // The block is registered under the key InitialFocus, so only the first call on a
			    // page takes effect.
			    control.Page.RegisterClientScriptBlock("InitialFocus", sb.ToString());
			}
		}

		private static void SetFormInitialFocus( Control control, StringBuilder sb)
		{
			// Picks the first selected item's index, e.g. a selected third item gives _2; with
			// nothing selected it stays _0.
			RadioButtonList list = control as RadioButtonList;
			if (list != null)
			{
				// find the selected radiobutton (default to the 0th button if one isn't found)
				string radioSelector = "_0";
				int radioIndex = 0;
				foreach(ListItem radioItem in list.Items)
				{
					if (radioItem.Selected)
					{
						radioSelector = "_" + radioIndex.ToString();
						break;
					}
					radioIndex += 1;
				}
				sb.Append(radioSelector);
			}
			if (control is CheckBoxList)
			{
				// always focus to the 0th checkbox in a list, since we don't know which
				// one is checked or not.
				sb.Append("_0");
			}
		}

		 public static void TieButton(Control TextBoxToTie, Control ButtonToTie, string formName)
		{
			// Key code 13 is Enter; which and keyCode cover both browser event models, and
			// returning false stops Enter's default action after the click.
			string script = "if ((event.which && event.which == 13) "
				+ "|| (event.keyCode && event.keyCode == 13)) {document."
				+ formName
				+ ".elements['"
				+ ButtonToTie.UniqueID
				+ "'].click();return false;} else return true; ";

			// Only HtmlControl and WebControl expose Attributes here; any other control throws
			// ArgumentException.
			if (TextBoxToTie is HtmlControl)
			{
				((HtmlControl)TextBoxToTie).Attributes.Add("onkeydown", script);
			}
			else if (TextBoxToTie is WebControl)
			{
				((WebControl)TextBoxToTie).Attributes.Add("onkeydown", script);
			}
			else
			{
				throw new ArgumentException("Control TextBoxToTie should be derived from either System.Web.UI.HtmlControls.HtmlControl or System.Web.UI.WebControls.WebControl", "TextBoxToTie");
			}
		}

		 /// <summary>
		 /// Checks direct children for an exact type match first, then recurses into each child
		 /// that has children. Returns the first ID found, or null. Subclasses of the type do not
		 /// match.
		 /// </summary>
		 public static string FindFormName(
             ControlCollection controls, 
             Type form)
		{
			Type t;
			string formFound = null;
			foreach (Control c in controls)
			{
				t = c.GetType();
				if (t == form)
				{
					formFound = c.ID;
					break;
				}
			}
			if (formFound == null)
			{
				foreach (Control c in controls)
				{
					if (c.Controls.Count > 0)
					{
						string sub = FindFormName(c.Controls, form);
                        if (sub != null)
                        {
                            formFound = sub;
                            break;
                        }
					}
				}
			}
            return formFound;
		}
	}
}
