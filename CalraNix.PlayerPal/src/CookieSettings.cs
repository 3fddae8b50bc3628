/*
 * Holds two helpers. PlayerPalUser exposes the settings object for the current request, stored in
 * HttpContext.Items under ContextCacheKeys.SettingsKey. NoIndexException carries user-facing text
 * for an empty library through IErrorInformationContainer.
 */
using System;
using System.Web;
using CalraNix.PlayerPal.Settings;

namespace CalraNix.PlayerPal
{
    public class PlayerPalUser
    {
        public static ISettings Settings
        {
            get
            {
                // This works only during a request, and after the settings have been placed in
                // Items: outside a request HttpContext.Current is null, and a missing key gives
                // null.
                return (ISettings)HttpContext.Current.Items[ContextCacheKeys.SettingsKey];
            }
        }
    }

    public class NoIndexException : System.Exception, CalraNix.Interfaces.IErrorInformationContainer
    {
        public CalraNix.Interfaces.ErrorInformation _ErrorInformation;

        public NoIndexException(string message)
            : base(message)
        {
            // The error text is the same whatever message is given; the parameterless constructor
            // passes an empty message.
            _ErrorInformation = new CalraNix.Interfaces.ErrorInformation();
            _ErrorInformation.WhatHappened = "There is no music in the PlayerPal library.  The library exists but there is nothing in it.";
            _ErrorInformation.WhatCanIDo = "Check that you have some music in your iTunes or WMP library.  Then tell PlayerPal to sync with your music library.  You do this by right clicking the PlayerPal icon on the PC it is installed on, and selecting \"Sync PlayerPal with music player\"";
            _ErrorInformation.HowWillThisAffectYou = "You will not be able to use PlayerPal until at least one track is successfully added by PlayerPal to it's library";
        }
        public NoIndexException()
            : this("")
        {
        }

        #region IErrorInformationContainer Members

        /// <summary>
        /// Returns the object the constructor filled, which can also be replaced through the public
        /// field.
        /// </summary>
        public CalraNix.Interfaces.ErrorInformation ErrorInformation
        {
            get { return this._ErrorInformation; }
        }
        #endregion
    }

}
