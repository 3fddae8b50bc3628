namespace PlayerPalPlugin
{
	/// <summary>
	/// Provider interface for PlayerPal providers
	/// </summary>
	public interface IPlayerPalProvider
	{
		/// <summary>
		/// The name of the provider
		/// </summary>
		string Name{ get; }

		/// <summary>
		/// The current status of the provider.
		/// </summary>
		ProviderStatus Status { get; }
	}
}
