// Stand-in support, not part of any real player: reads the plain-text music library that the
// iTunes and Windows Media Player stand-ins play from. Both stand-ins compile this one file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace PlayerPalStubs
{
	/// <summary>One line of the library file.</summary>
	public class LibraryTrack
	{
		public string Location, Name, Artist, Album, Genre;
		public int Year, TrackNumber;
		public double Duration;
		public DateTime DateAdded;

		/// <summary>folder.jpg beside the track, or null when there is none.</summary>
		public string ArtFile
		{
			get
			{
				string file = Path.Combine(Path.GetDirectoryName(Location) ?? "", "folder.jpg");
				return File.Exists(file) ? file : null;
			}
		}
	}

	/// <summary>
	/// The library file holds one track a line, its fields separated by tabs: location, name,
	/// artist, album, genre, year, track number, duration in seconds and date added (yyyy-MM-dd).
	/// Blank lines and lines starting with # are skipped.
	/// </summary>
	public static class MusicLibraryFile
	{
		/// <summary>The environment variable that names the library file.</summary>
		public const string Setting = "PLAYERPAL_MUSIC_LIBRARY";

		public static List<LibraryTrack> Read()
		{
			return Read(Environment.GetEnvironmentVariable(Setting));
		}

		public static List<LibraryTrack> Read(string path)
		{
			List<LibraryTrack> tracks = new List<LibraryTrack>();
			if (string.IsNullOrEmpty(path) || !File.Exists(path)) return tracks;
			foreach (string line in File.ReadAllLines(path))
			{
				if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
				string[] f = line.Split('\t');
				if (f.Length < 9) throw new FormatException("A library line needs 9 tab-separated fields: " + line);
				LibraryTrack t = new LibraryTrack();
				t.Location = f[0]; t.Name = f[1]; t.Artist = f[2]; t.Album = f[3]; t.Genre = f[4];
				t.Year = int.Parse(f[5], CultureInfo.InvariantCulture);
				t.TrackNumber = int.Parse(f[6], CultureInfo.InvariantCulture);
				t.Duration = double.Parse(f[7], CultureInfo.InvariantCulture);
				t.DateAdded = DateTime.ParseExact(f[8], "yyyy-MM-dd", CultureInfo.InvariantCulture);
				tracks.Add(t);
			}
			return tracks;
		}
	}
}
