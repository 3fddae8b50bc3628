/*
 * Turns an exception into a plain explanation (what happened, its impact, what to do), a list of
 * HyperLink controls and technical details. FromException takes the explanation from the exception
 * itself when it implements IErrorInformationContainer, uses fixed texts for a few exact exception
 * types and a generic text otherwise, then appends the raw message and adds the standard email,
 * FAQ and reset links.
 */
using System;
using System.Collections;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.UI.WebControls;

namespace CalraNix.PlayerPal
{
	public class ErrorInformation
	{
		public string _WhatHappened = "";
		public string _HowWillThisAffectYou = "";
		public string _WhatCanIDo = "";
		private ArrayList _Links = new ArrayList();
		public string _FurtherDetails = "";

		public ErrorInformation()
		{
		}

		/// <summary>
		/// A null exception yields empty texts with only the standard links. Type tests compare
		/// exact runtime types, so a subclass of SocketException, for example, falls through to the
		/// generic branch.
		/// </summary>
		public static ErrorInformation FromException(Exception ex)
		{
			ErrorInformation information = new ErrorInformation();

			if (ex != null)
			{
				IErrorInformationContainer info = ex as IErrorInformationContainer;
				if (info != null)
				{
					// The container's own object is used and then extended below, so its texts
					// keep whatever the container set.
					information = info.ErrorInformation;
				}
				else if (ex.GetType() == typeof(SocketException))
				{
					information._WhatHappened = "The PlayerPal web server is unable to connect to the PlayerPal music server.";
					information._HowWillThisAffectYou = "You will not be able to use PlayerPal until this problem is rectified.";
					information._WhatCanIDo = "First, check that the PlayerPal server is running.  If it is check that your firewall is allowing the PlayerPal server ports (by default 9999).";
				}
				else if (ex.GetType() == typeof(global::Licensing.RemoteLicenseException))
				{
					information._WhatHappened = "There is something wrong with your PlayerPal license.";
					information._HowWillThisAffectYou = "You will not be able to use the playback features of PlayerPal until you install a valid license.";
					information._WhatCanIDo = "If this is the first time you have installed PlayerPal you can download a trial license.  If your license has expired you need to buy a new license.";
					HyperLink buy = new HyperLink();
					buy.ID = "Buy";
					buy.Text = "Buy a license";
					buy.NavigateUrl = "http://www.musicremote.example/PermaLink,guid,ab2be38f-e033-4fc5-b4f9-654f6dbffb16.aspx";
					information.Links.Add(buy);
					HyperLink trial = new HyperLink();
					trial.ID = "trial";
					trial.NavigateUrl = "http://www.musicremote.example/PermaLink,guid,bcd75c25-9cdc-41ed-a9ce-1651a690a842.aspx";
					trial.Text = "Request a trial license";
					information.Links.Add(trial);
				}
				else if (ex.GetType() == typeof(COMException))
				{
					COMException comEx = ex as COMException;
					// Matches either the COM error code or the busy message text; any other
					// COMException leaves the three texts empty, so the user sees only the
					// specific error message appended below.
					if (comEx.ErrorCode == -2147417846 || comEx.Message == "The message filter indicated that the application is busy.")
					{
						information._WhatHappened = "Your media player (iTunes or Windows Media Player) is busy and can't " +
							"do what we want right now.  I asked it to do something, and it said \"No way dude.  I'm busy.\"";
						information._HowWillThisAffectYou = "You will not be able to use PlayerPal until the player has enough time " +
							"to respond to us again.";
						information._WhatCanIDo = "This usually happens when the player has opened a dialog window (e.g. like the one that asks \"Do you want to make me the default player?\" so check you media player on the PC PlayerPal is installed on to see.  Close any open dialog windows and then try PlayerPal again.  If this does not work you may have to resort to closing the media player and PlayerPal and restarting them.  Oh dear.";
					}
				}
				else
				{
					information._WhatHappened = "An unexpected error was reported.";
					information._HowWillThisAffectYou = "This error is not expected and as a result the impact on PlayerPal operation is unknown.";
					information._WhatCanIDo = "If you are not doing anything uncommon, like writing a skin, I suggest going back in the browser and trying a different task.  It may be a rare or intermittent problem that does not cause you too much trouble.  However, please report it using one of the links below." + "\n\n" +
						"If you are skinning you should check your code and try again.  You may also want to reset to PDAClassic by using the link below or navigating to reset.aspx";
				}

				// Details are message, stack trace and source, one per line, whichever branch ran.
				information._FurtherDetails = ex.Message + "\n" +
					ex.StackTrace + "\n" +
					ex.Source;
				// Two spaces separate existing text from the appended message; when the text is
				// empty nothing is added, so it starts with the two line breaks. For example
				// "Busy." becomes "Busy." plus two spaces, two line breaks, "The specific error
				// message reported was:", a line break and the message.
				information._WhatHappened += StringUtils.IsNullOrEmpty(information._WhatHappened) ? "" : "  ";
				information._WhatHappened += "\n\nThe specific error message reported was:\n" + ex.Message;
			}

			// Runs even when ex is null, so every result ends with the standard links after any
			// branch-specific ones.
			AddStandardLinks(ex, information);

			return information;
		}

		public string WhatHappened
		{
			get{return _WhatHappened;}
			set{_WhatHappened = value;}
		}

		public string HowWillThisAffectYou
		{
			get{return _HowWillThisAffectYou;}
			set{_HowWillThisAffectYou = value;}
		}

		public string WhatCanIDo
		{
			get{return _WhatCanIDo;}
			set{_WhatCanIDo = value;}
		}

		public ArrayList Links
		{
			get{return _Links;}
			set{_Links = value;}
		}

		public string FurtherDetails
		{
			get{return _FurtherDetails;}
			set{_FurtherDetails = value;}
		}

		/// <summary>
		/// Appends to the Links list already on errorInfo and returns the same object; it reads
		/// HttpContext.Current, so it needs a current web request.
		/// </summary>
		private static ErrorInformation AddStandardLinks(Exception ex, ErrorInformation errorInfo)
		{
			// Add standard links
			HyperLink email = new HyperLink();
			// The subject carries the HTML-encoded exception message, or nothing when ex is null.
			email.NavigateUrl = "mailto:error@musicremote.example?subject=Report error " + HttpContext.Current.Server.HtmlEncode(ex != null ? ex.Message : "");
			email.ID = "error_report";
			email.Text = "Email error report to PlayerPal (using your mail client)";
			errorInfo.Links.Add(email);
			
			HyperLink faq = new HyperLink();
			faq.NavigateUrl = "http://www.musicremote.example/CategoryView,category,FAQ.aspx";
			faq.Text = "PlayerPal Frequently Asked Questions (online)";
			errorInfo.Links.Add(faq);

			HyperLink reset = new HyperLink();
			reset.Text = "Reset skin selection";
			reset.NavigateUrl = "reset.aspx";
			errorInfo.Links.Add(reset);

			return errorInfo;
		}
	}
}
