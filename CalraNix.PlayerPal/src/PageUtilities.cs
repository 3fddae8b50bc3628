using System;
using System.Text;
using System.Web.UI;

namespace CalraNix.PlayerPal
{
	public class PageUtilities
	{
		public static String Truncate(String toTruncate, int length)
		{
			if (toTruncate.Length > length)
			{
				return toTruncate.Substring(0,length) + "...";
			}
			else 
				return toTruncate;
		}
		public static void TieButton(Control TextBoxToTie, Control ButtonToTie)
		{
			string formName = "forms[0]";
			try
			{
				Control current = ButtonToTie.Parent;
				int loops = 0;
				while (!(current is System.Web.UI.HtmlControls.HtmlForm || current is System.Web.UI.Page) && loops++ < 500)
				{
					current = current.Parent;
				}
				formName = "forms[0]";
			}
			catch
			{
				formName = "forms[0]";
			}

			TieButton(TextBoxToTie, ButtonToTie, formName);
		}

		public static void TieButton(Control TextBoxToTie, Control ButtonToTie, string formName)
		{
			string clientScript = "if ((event.which && event.which == 13) || (event.keyCode && event.keyCode == 13)) {document." + formName + ".elements['" + ButtonToTie.UniqueID + "'].click();return false;} else return true; ";
			if (TextBoxToTie is System.Web.UI.HtmlControls.HtmlControl)
			{
				((System.Web.UI.HtmlControls.HtmlControl)TextBoxToTie).Attributes.Add("onkeydown" , clientScript);
			}
			else if (TextBoxToTie is System.Web.UI.WebControls.WebControl)
			{
				((System.Web.UI.WebControls.WebControl)TextBoxToTie).Attributes.Add("onkeydown" , clientScript);
			}
			else
			{
				throw new ArgumentException("Control TextBoxToTie should be derived from either System.Web.UI.HtmlControls.HtmlControl or System.Web.UI.WebControls.WebControl", "TextBoxToTie");
			}

		}


		public static void SetInitialFocus(Control control)
		{
			if (control.Page == null)
			{
				throw new ArgumentException("The Control must be added to a Page before you can set the IntialFocus to it.");
			}

			if (control.Page.Request.Browser.JavaScript)
			{
				StringBuilder script = new StringBuilder();
				script.Append("\n<SCRIPT type='text/javascript'>\n");
				script.Append("<!--\n");
				script.Append("function SetInitialFocus()\n");
				script.Append("{\n");
				script.Append("   document.");
				script.Append("forms[0]");
				script.Append("['");
				script.Append(control.UniqueID);
				if (control is System.Web.UI.WebControls.RadioButtonList)
				{
					// If it's a radio button list, then we have to focus on one of the radio
					// buttons, but which one?  If one of the buttons has been selected, then
					// we'll focus that one.  Otherwise, we'll focus on the first button.

					System.Web.UI.WebControls.RadioButtonList radioButtonList = (System.Web.UI.WebControls.RadioButtonList)control;
				
					string selected = "_0";
					int index = 0;
					foreach (System.Web.UI.WebControls.ListItem item in radioButtonList.Items)
					{
						if (item.Selected)
						{
							selected = "_" + index.ToString();
							break;
						}
						index++;
					}
					script.Append(selected);
				}

				if (control is System.Web.UI.WebControls.CheckBoxList)
				{
					// Use the id of the first element of the CheckboxList
					script.Append("_0");
				}

				script.Append("'].focus();\n");
				script.Append("}\n");
				if (control.Page.SmartNavigation)
				{
					script.Append("window.setTimeout(SetInitialFocus, 500);\n");
				}
				else
				{
					script.Append("window.onload = SetInitialFocus;\n");
				}
				script.Append("// -->\n");
				script.Append("</SCRIPT>");

				control.Page.RegisterClientScriptBlock("InitialFocus",
					script.ToString());

			}
		}

		public static void SetInitialSelect(Control control)
		{
			if (control.Page == null)
			{
				throw new ArgumentException("The Control must be added to a Page before you can set the IntialFocus to it.");
			}

			if (control.Page.Request.Browser.JavaScript)
			{
				StringBuilder script = new StringBuilder();
				script.Append("\n<SCRIPT LANGUAGE='JavaScript'>\n");
				script.Append("<!--\n");
				script.Append("function SetInitialFocus()\n");
				script.Append("{\n");
				script.Append("   document.");
				script.Append("forms[0]");
				script.Append("['");
				script.Append(control.UniqueID);
				if (control is System.Web.UI.WebControls.RadioButtonList)
				{
					// If it's a radio button list, then we have to focus on one of the radio
					// buttons, but which one?  If one of the buttons has been selected, then
					// we'll focus that one.  Otherwise, we'll focus on the first button.

					System.Web.UI.WebControls.RadioButtonList radioButtonList = (System.Web.UI.WebControls.RadioButtonList)control;
				
					string selected = "_0";
					int index = 0;
					foreach (System.Web.UI.WebControls.ListItem item in radioButtonList.Items)
					{
						if (item.Selected)
						{
							selected = "_" + index.ToString();
							break;
						}
						index++;
					}
					script.Append(selected);
				}

				if (control is System.Web.UI.WebControls.CheckBoxList)
				{
					// Use the id of the first element of the CheckboxList
					script.Append("_0");
				}

				script.Append("'].select();\n");
				script.Append("}\n");
				if (control.Page.SmartNavigation)
				{
					script.Append("window.setTimeout(SetInitialFocus, 500);\n");
				}
				else
				{
					script.Append("window.onload = SetInitialFocus;\n");
				}
				script.Append("// -->\n");
				script.Append("</SCRIPT>");

				control.Page.RegisterClientScriptBlock("InitialFocus",
					script.ToString());

			}
		}
	}
}
