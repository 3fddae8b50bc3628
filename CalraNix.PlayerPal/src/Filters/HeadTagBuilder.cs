/*
 * The response filter of every BasePage: it passes the page through and writes the tags the page
 * head needs, the current skin's stylesheet link, just before </head>.
 */
using System;
using System.IO;
using System.Text;
using System.Web;

namespace CalraNix.PlayerPal.Filters
{
	/// <summary>
	/// A write-only wrapper around the previous response filter. Every write is forwarded to the
	/// inner stream, and at most one chunk is altered.
	/// </summary>
	public class HeadTagBuilder : Stream
	{
		private Stream _Inner;
		private Encoding _Encoding;
		private string _HeadTags;

		public HeadTagBuilder(Stream inner)
		{
			this._Inner = inner;
			// The encoding and the skin's stylesheet link are captured at construction, so this
			// must be built during a request whose user settings can be read.
			this._Encoding = HttpContext.Current.Response.ContentEncoding;
			this._HeadTags = "<link rel=\"stylesheet\" type=\"text/css\" href=\"" + PlayerPalUser.Settings.Skin.CssHref + "\" />";
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			// An empty tag string means the tags were already inserted, so chunks are passed
			// through without decoding.
			if (this._HeadTags.Length > 0)
			{
				string text = this._Encoding.GetString(buffer, offset, count);
				int head = text.IndexOf("</head>", StringComparison.OrdinalIgnoreCase);
				if (head >= 0)
				{
					// The chunk is re-encoded with the tags inserted before the closing tag. The
					// offset becomes 0, and the count grows by the encoded length of the tags.
					buffer = this._Encoding.GetBytes(text.Insert(head, this._HeadTags));
					offset = 0;
					count = buffer.Length;
					// Clearing the tags means only the first chunk that contains the closing head
					// tag receives them.
					this._HeadTags = "";
				}
			}
			this._Inner.Write(buffer, offset, count);
		}

		public override void Flush()
		{
			this._Inner.Flush();
		}

		public override void Close()
		{
			this._Inner.Close();
		}

		public override bool CanRead { get { return false; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return true; } }
		/// <summary>
		/// Length, position, reading and seeking are unsupported, because the filter only forwards
		/// writes.
		/// </summary>
		public override long Length { get { throw new NotSupportedException(); } }
		public override long Position
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}
		public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
		public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
		public override void SetLength(long value) { throw new NotSupportedException(); }
	}
}
