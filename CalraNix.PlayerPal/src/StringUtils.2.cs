/*
 * Helpers that trim whitespace and cut text to a length, adding a suffix. The array overload
 * shares one length budget between an array's first two strings and shortens them in place.
 */
using System;

namespace CalraNix.PlayerPal
{
	public class StringUtils
	{
		public StringUtils ()
		{}

		public static bool IsNullOrEmpty (String test)
		{
			// Strings made only of whitespace count as empty.
			if (test == null || test.Trim().Length == 0)
				return true;

			else 
				return false;

		}

		public static string Trim(object o, int length, string append)
		{
			return Trim((string)o, length,append);
		}

		public static string Trim(string s, int length, string append)
		{
			if (s == null)
				return "";

			s = s.Trim();

			// For example, ("Hello world", 5, "...") gives "Hello..."; the suffix isn't counted
			// within length.
			if (s.Length > length)
				return s.Substring(0, length).Trim() + append;
			else 
				return s;


		}

		public static string Trim(string[] ss, int length, string append, int index)
		{


			try
			{
				if (ss == null)
					return "";

				int totalLength = 0;
				foreach (string s in ss)
				{
					totalLength = totalLength + s.Length;
				}

				if (totalLength <= length)
					return ((string[])ss)[index];
		

				else
				{
					int overBy = totalLength - length;
					// For example, with lengths 10 and 8 and a budget of 12, overBy is 6, so the
					// second string keeps 2 characters plus the suffix.
					if (ss[1].Length > overBy)
					{
						// This writes into ss, so the caller's array changes too.
						ss[1] = ss[1].Substring(0, ss[1].Length - overBy).Trim() + append;  // Trim 
					}
					else if (ss[1].Length > (overBy/2))
					{
						ss[1] = ss[1].Substring(0, ss[1].Length - (overBy/2)).Trim() + append;  // Trim 
						ss[0] = ss[0].Substring(0, ss[0].Length - ( (overBy/2) + append.Length)).Trim() + append; // trim
					}
					else
					{
						ss[0] = ss[0].Substring(0, ss[0].Length-overBy).Trim() + append; // trim
					}
				}
			}
			catch{}

			return ((string[])ss)[index].Trim();



		}


	}
}
