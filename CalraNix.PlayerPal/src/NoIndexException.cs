/*
 * Signals that the PlayerPal library holds no tracks. The constructor fills an ErrorInformation
 * with user-facing text, and the exception exposes it through IErrorInformationContainer.
 */
using System;

namespace CalraNix.PlayerPal
{
	public class NoIndexException:Exception, IErrorInformationContainer
	{ 
		public ErrorInformation _ErrorInformation;

		public NoIndexException (string message) : base(message)
		{
			_ErrorInformation = new ErrorInformation ();
			_ErrorInformation.WhatHappened = "There is no music in the PlayerPal library.  The library exists but there is nothing in it.";
			_ErrorInformation.WhatCanIDo = "Check that you have some music in your iTunes or WMP library.  Then tell PlayerPal to sync with your music library.  You do this by right clicking the PlayerPal icon on the PC it is installed on, and selecting \"Sync PlayerPal with music player\"";
			_ErrorInformation.HowWillThisAffectYou = "You will not be able to use PlayerPal until at least one track is successfully added by PlayerPal to it's library";

		}

		/// <summary>
		/// This passes an empty message; the ErrorInformation text is the same either way.
		/// </summary>
		public NoIndexException () : this("")
		{

		}


		#region IErrorInformationContainer Members

		public ErrorInformation ErrorInformation
		{
			get
			{
				return this._ErrorInformation;
			}
		}

		#endregion



	}
}
