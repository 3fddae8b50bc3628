namespace CalraNix.PlayerPal
{
	/// <summary>
	/// Implemented by exceptions that describe themselves to the user.
	/// </summary>
	public interface IErrorInformationContainer
	{
		ErrorInformation ErrorInformation { get; }
	}
}
