/*
 * Declares the handler delegate and argument type for provider status changes; the arguments hold
 * the old status, new status and a reason in private fields set once by the constructor.
 */
using System;

namespace PlayerPalPlugin
{
	/// <summary>
	/// Handles a change of a provider's status
	/// </summary>
	public delegate void StatusChangedEventHandler( object sender, StatusChangedEventArgs e );

	public class StatusChangedEventArgs : EventArgs
	{
		private ProviderStatus oldStatus;
		private ProviderStatus newStatus;
		private string reasonForChange = string.Empty;

		public StatusChangedEventArgs( ProviderStatus oldStatus, ProviderStatus newStatus, string reasonForChange )
		{
			this.oldStatus = oldStatus;
			this.newStatus = newStatus;
			this.reasonForChange = reasonForChange;
		}
	}
}
