/*
 * Exceptions implementing this supply their own explanation, which FromException uses directly.
 */
using CalraNix.PlayerPal;

namespace CalraNix.PlayerPal
{
	public interface IErrorInformationContainer
	{
		ErrorInformation ErrorInformation{get;}
	}
}
