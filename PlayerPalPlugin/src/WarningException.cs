/*
 * A serializable exception carrying only a message; the protected constructor lets the runtime
 * rebuild it during deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace PlayerPalPlugin
{
    [Serializable]
	public class WarningException : Exception
	{
        protected WarningException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {

        }


        public WarningException(string message) : base(message) {}
	}
}
