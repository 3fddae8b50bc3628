namespace PlayerPalPlugin
{
	/// <summary>
	/// the status of a provider
	/// </summary>
	public enum ProviderStatus
	{
		/// <summary>
		/// The two values are not consecutive, so do not treat them as a contiguous range.
		/// </summary>
		ReadyForUse = 2,
		NotReadyForUse = 4,
	}
}
