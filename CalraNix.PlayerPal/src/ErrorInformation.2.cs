/*
 * Turns an exception into the text and links an error page shows: what happened, how it affects
 * the user, what they can do, further details, and a list of HyperLink controls. FromException
 * prefers the error information an exception supplies through IErrorInformationContainer.
 * Otherwise it picks canned text by the exception's exact type, then appends the exception message
 * and records the message, stack trace and source as further details. Every result, including the
 * one for a null exception, then gets the report, FAQ and skin-reset links from AddStandardLinks,
 * which needs a current HTTP request.
 */
using System;
using System.Collections;
using System.Web.UI.WebControls;

namespace CalraNix.PlayerPal
{
	public class ErrorInformation
	{

		#region Properties
		public string WhatHappened
		{
			get
			{
				return this._WhatHappened;
			}
			set
			{
				this._WhatHappened = value;
			}
		}

		public string HowWillThisAffectYou
		{
			get
			{
				return this._HowWillThisAffectYou;
			}
			set
			{
				this._HowWillThisAffectYou = value;
			}
		}
		public string WhatCanIDo
		{
			get
			{
				return this._WhatCanIDo;
			}
			set
			{
				this._WhatCanIDo = value;
			}
		}

		/// <summary>
		/// Holds HyperLink controls. The field starts as an empty list, and FromException and
		/// AddStandardLinks call Add on it, so setting it to null would make those calls throw.
		/// </summary>
		public ArrayList Links
		{
			get
			{
				return this._Links;
			}
			set
			{
				this._Links = value;
			}
		}


		public string FurtherDetails
		{
			get
			{
				return this._FurtherDetails;
			}
			set
			{
				this._FurtherDetails = value;
			}
		}

		#endregion

		/// <summary>
		/// These public backing fields are written directly by FromException. Each starts as an
		/// empty string rather than null, so the concatenations below never meet null.
		/// </summary>
		public string _WhatHappened = "";
		public string _HowWillThisAffectYou = "";
		public string _WhatCanIDo = "";
		ArrayList _Links = new System.Collections.ArrayList();
		public string _FurtherDetails = "";
    
		public ErrorInformation ()
		{}
		public static ErrorInformation FromException(Exception ex)
		{

			// A null exception keeps this empty instance, so the result then holds only the
			// standard links.
			ErrorInformation errorInfo = new ErrorInformation();


			if (ex != null)
			{
				IErrorInformationContainer errorInfoContainer = ex as IErrorInformationContainer;

				// If the exception types itself provides an appropriate error message then use that.
				if (errorInfoContainer != null)
				{
					// Uses the object the exception supplies in place of the new instance. The
					// standard links are added to that object, and none of the canned text or
					// message appending below applies to it.
					errorInfo = errorInfoContainer.ErrorInformation;
				}
				else 
				{  
					// Compares exact types, so a subclass of any of these exceptions falls through
					// to the generic unexpected-error text.
					if (ex.GetType() == typeof(System.Net.Sockets.SocketException))
					{
						errorInfo._WhatHappened = "The PlayerPal web server is unable to connect to the PlayerPal music server.";

						errorInfo._HowWillThisAffectYou = "You will not be able to use PlayerPal until this problem is rectified.";

						errorInfo._WhatCanIDo = "First, check that the PlayerPal server is running.  If it is check that your firewall is allowing the PlayerPal server ports (by default 9999).";
	 
					}
					else if(ex.GetType() == typeof(Licensing.RemoteLicenseException))
					{
						errorInfo._WhatHappened = "There is something wrong with your PlayerPal license.";

						errorInfo._HowWillThisAffectYou = "You will not be able to use the playback features of PlayerPal until you install a valid license.";

						errorInfo._WhatCanIDo = "If this is the first time you have installed PlayerPal you can download a trial license.  If your license has expired you need to buy a new license.";

						HyperLink buyLink = new HyperLink();
						buyLink.ID = "Buy";
						buyLink.Text = "Buy a license";
						buyLink.NavigateUrl = "http://www.musicremote.example/PermaLink,guid,ab2be38f-e033-4fc5-b4f9-654f6dbffb16.aspx";
						errorInfo.Links.Add(buyLink);


						HyperLink trialLink = new HyperLink();
						trialLink.ID = "trial";
						trialLink.NavigateUrl = "http://www.musicremote.example/PermaLink,guid,bcd75c25-9cdc-41ed-a9ce-1651a690a842.aspx";
						trialLink.Text = "Request a trial license";
						errorInfo.Links.Add(trialLink);
         
					}
					else if (ex.GetType() == typeof(System.Runtime.InteropServices.COMException))
					{
						// A COM error other than the busy case matches no inner branch. Its three
						// texts stay empty, and only the appended message and further details get
						// filled in.
						System.Runtime.InteropServices.COMException comEx = ex as System.Runtime.InteropServices.COMException;
						// RPC_E_SERVERCALL_RETRYLATER
						if ((comEx.ErrorCode == unchecked((int)0x8001010A)) || (comEx.Message == "The message filter indicated that the application is busy."))
						{
							errorInfo._WhatHappened = "Your media player (iTunes or Windows Media Player) is busy and can't do what we want right now.  I asked it to do something, and it said \"No way dude.  I'm busy.\"";
							errorInfo._HowWillThisAffectYou = "You will not be able to use PlayerPal until the player has enough time to respond to us again.";
							errorInfo._WhatCanIDo = "This usually happens when the player has opened a dialog window (e.g. like the one that asks \"Do you want to make me the default player?\" so check you media player on the PC PlayerPal is installed on to see.  Close any open dialog windows and then try PlayerPal again.  If this does not work you may have to resort to closing the media player and PlayerPal and restarting them.  Oh dear.";
						}
					}
					else
					{
						errorInfo._WhatHappened = "An unexpected error was reported.";
						errorInfo._HowWillThisAffectYou = "This error is not expected and as a result the impact on PlayerPal operation is unknown.";
						errorInfo._WhatCanIDo = "If you are not doing anything uncommon, like writing a skin, I suggest going back in the browser and trying a different task.  It may be a rare or intermittent problem that does not cause you too much trouble.  However, please report it using one of the links below.\n\nIf you are skinning you should check your code and try again.  You may also want to reset to PDAClassic by using the link below or navigating to reset.aspx";
					}

					// Message, stack trace and source, separated by newlines.
					errorInfo._FurtherDetails = ex.Message + "\n" + ex.StackTrace + "\n" + ex.Source;

					// Two spaces go between the canned text and the appended message only when
					// there is canned text. For an unmatched COM error, WhatHappened becomes just
					// the blank lines, the label and the message.
					errorInfo._WhatHappened = errorInfo._WhatHappened + (( StringUtils.IsNullOrEmpty(errorInfo._WhatHappened))?"":"  ") + "\n\nThe specific error message reported was:\n" + ex.Message;
				}
			}

			AddStandardLinks(ex, errorInfo);

			return errorInfo;
		}
		/// <summary>
		/// Appends three links in a fixed order: an email report, the FAQ page, and reset.aspx. It
		/// returns the same instance it was given, after changing it.
		/// </summary>
		private static ErrorInformation AddStandardLinks (Exception ex, ErrorInformation errorInfo)
		{
			HyperLink errorReport = new HyperLink();
			// The subject carries the HTML-encoded exception message, or nothing for a null
			// exception. HttpContext.Current is used here, so this throws when called outside a
			// request.
			errorReport.NavigateUrl = "mailto:error@musicremote.example?subject=Report error " + System.Web.HttpContext.Current.Server.HtmlEncode(ex != null ? ex.Message : "") ;
			errorReport.ID = "error_report";
			errorReport.Text = "Email error report to PlayerPal (using your mail client)";
			errorInfo.Links.Add(errorReport);

			HyperLink faqLink = new HyperLink();
			faqLink.NavigateUrl = "http://www.musicremote.example/CategoryView,category,FAQ.aspx";
			faqLink.Text = "PlayerPal Frequently Asked Questions (online)";
			errorInfo.Links.Add(faqLink);


			HyperLink resetLink = new HyperLink();
			resetLink.Text="Reset skin selection";
			resetLink.NavigateUrl = "reset.aspx";
			errorInfo.Links.Add(resetLink);

			return errorInfo;
		}
	}
}
