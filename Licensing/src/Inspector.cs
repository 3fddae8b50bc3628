namespace Licensing
{
	using System;
	using System.IO;

	/// <summary>
	/// Checks the machine before a license date is trusted.
	/// </summary>
	public class Inspector
	{
		/// <summary>
		/// False when the clock is earlier than this assembly was built, so it can't be relied on.
		/// </summary>
		public static bool DateTimeIsGood()
		{
			return DateTime.Now >= File.GetLastWriteTime(typeof(Inspector).Assembly.Location);
		}
	}
}
