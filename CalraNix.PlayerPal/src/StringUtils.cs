/*
 * Static string helpers for display text. They treat whitespace-only strings as blank, shorten one
 * string to a length with a suffix, and share a length budget between the first two entries of an
 * array.
 */
using System;

namespace CalraNix.PlayerPal
{
	public class StringUtils
	{
		public StringUtils()
		{
			
		}

		public static bool IsNullOrEmpty(string test)
		{
			return (test == null || test.Trim().Length == 0);
		}

        public static string Trim(object o, int length, string append)
        {
            return Trim((string)o, length, append);
        }
		/// <summary>
		/// Whitespace is trimmed before measuring, so "Hello World" with length 5 and "..." gives
		/// "Hello..."; a shortened result is up to length plus the suffix long.
		/// </summary>
		public static string Trim(string s, int length ,string append)
		{
			if (s == null)
			{
				return "";
			}

            s = s.Trim();
            if (s.Length > length)
			{
				return s.Substring(0,length).Trim() + append;
			}

			return s;
		}

		/// <summary>
		/// The array is changed in place and any exception is swallowed. Example: {"Artist Name",
		/// "Song Title"} with length 15 totals 21, extra 6; entry 1 (10 chars) exceeds 6, so it
		/// becomes "Song" plus the suffix.
		/// </summary>
		public static string Trim(string[] ss, int length, string append,int index)
		{
			try
			{
				if (ss == null)
				{
					return "";
				}

				int total = 0;
				foreach (string s in ss)
				{
					total += s.Length;
				}

				if (total <= length)
				{
					return ss[index];
				}

				int extra = total - length;
				if (ss[1].Length > extra)
				{
					ss[1] = ss[1].Substring(0,ss[1].Length - extra).Trim() + append;
				}
				else if (ss[1].Length > extra/2) // > half the artist name left.
				{
					// take the title
					ss[1] = ss[1].Substring(0,ss[1].Length - extra/2).Trim() + append;
					// trim the artist
					ss[0] = ss[0].Substring(0,ss[0].Length - (extra/2 + append.Length)).Trim() + append;
				}
				else
				{
					// title has >> half the artist name left
					// take the artist
					ss[0] = ss[0].Substring(0,ss[0].Length - extra).Trim() + append;
				}
			}
			catch {}
			return ss[index].Trim();
		}
	}
}
