/*
 * Monitors a directory for files matching a filter, using a FileSystemWatcher that the constructor
 * creates and starts, so events can arrive as soon as construction finishes. The path, filter and
 * process name are kept in read-only fields. The four handlers receive change, create, delete and
 * rename notifications on thread-pool threads rather than on the constructing thread.
 */
using System.IO;
using Microsoft.MediaPlayer.Interop;

namespace WMPPlugin
{
	/// <summary>
	/// Summary description for Librarian.
	/// </summary>
	public class WmpLibrarian
	{
        private readonly string _processName;
		private readonly string _path;
        private readonly string _filter;

        private FileSystemWatcher _FileSystemWatcher = null;

        public WmpLibrarian(string path, string filter, string processName)
		{
			_processName=processName;
            _path = path;
            _filter = filter;

            _FileSystemWatcher = new FileSystemWatcher(path, filter);
            _FileSystemWatcher.Changed += new FileSystemEventHandler(_FileSystemWatcher_Changed);
            _FileSystemWatcher.Created += new FileSystemEventHandler(_FileSystemWatcher_Created);
            _FileSystemWatcher.Deleted += new FileSystemEventHandler(_FileSystemWatcher_Deleted);
            _FileSystemWatcher.Renamed += new RenamedEventHandler(_FileSystemWatcher_Renamed);
            // Handlers are attached before raising is enabled, so no notification is raised
            // without a subscriber.
            _FileSystemWatcher.EnableRaisingEvents = true;
		}

        private void _FileSystemWatcher_Changed(object sender, FileSystemEventArgs e)
        {
        }

        private void _FileSystemWatcher_Created(object sender, FileSystemEventArgs e)
        {
        }

        private void _FileSystemWatcher_Deleted(object sender, FileSystemEventArgs e)
        {
        }

        private void _FileSystemWatcher_Renamed(object sender, RenamedEventArgs e)
        {
        }
    }
}
