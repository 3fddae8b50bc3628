// Part of the Cassini stand-in: one request from the HttpListener, seen by ASP.NET as a worker
// request; the response is buffered and sent when the request ends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Hosting;

namespace Cassini
{
    internal class Request : SimpleWorkerRequest
    {
        private readonly HttpListenerContext _context;
        private readonly byte[] _body;
        private readonly MemoryStream _output = new MemoryStream();

        public Request(HttpListenerContext context, string virtualPath)
            : base(Page(context, virtualPath), context.Request.Url.Query.TrimStart('?'), TextWriter.Null)
        {
            _context = context;
            MemoryStream body = new MemoryStream();
            context.Request.InputStream.CopyTo(body);
            _body = body.ToArray();
        }

        /// <summary>The path below the site's root; a folder gives its default page.</summary>
        private static string Page(HttpListenerContext context, string virtualPath)
        {
            string page = HttpUtility.UrlDecode(context.Request.Url.AbsolutePath).Substring(virtualPath.Length);
            if (page == "" || page.EndsWith("/"))
            {
                foreach (string name in new string[] { "default.aspx", "default.htm", "default.html" })
                {
                    if (File.Exists(Path.Combine(HttpRuntime.AppDomainAppPath, page, name)))
                    {
                        return page + name;
                    }
                }
            }
            return page;
        }

        // All of the path names the file: the base class would take what follows its first folder as path info.
        public override string GetFilePath() { return GetUriPath(); }
        public override string GetPathInfo() { return ""; }

        public override string GetHttpVerbName() { return _context.Request.HttpMethod; }
        public override string GetHttpVersion() { return "HTTP/" + _context.Request.ProtocolVersion; }
        public override string GetRawUrl() { return _context.Request.RawUrl; }
        public override string GetRemoteAddress() { return _context.Request.RemoteEndPoint.Address.ToString(); }
        public override int GetRemotePort() { return _context.Request.RemoteEndPoint.Port; }
        public override string GetLocalAddress() { return _context.Request.LocalEndPoint.Address.ToString(); }
        public override int GetLocalPort() { return _context.Request.LocalEndPoint.Port; }
        public override string GetServerName() { return _context.Request.Url.Host; }

        public override string GetKnownRequestHeader(int index)
        {
            return _context.Request.Headers[GetKnownRequestHeaderName(index)];
        }

        public override string GetUnknownRequestHeader(string name)
        {
            return _context.Request.Headers[name];
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            List<string[]> headers = new List<string[]>();
            foreach (string name in _context.Request.Headers.AllKeys)
            {
                if (GetKnownRequestHeaderIndex(name) < 0)
                {
                    headers.Add(new string[] { name, _context.Request.Headers[name] });
                }
            }
            return headers.ToArray();
        }

        public override byte[] GetPreloadedEntityBody() { return _body; }
        public override int GetPreloadedEntityBodyLength() { return _body.Length; }
        public override int GetTotalEntityBodyLength() { return _body.Length; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        /// <summary>
        /// The constructor reads the whole body, so nothing is left to read here. Cassini preloads
        /// only what arrived with the headers and reads the rest from the connection in this
        /// method.
        /// </summary>
        public override int ReadEntityBody(byte[] buffer, int size) { return 0; }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            _context.Response.StatusCode = statusCode;
            _context.Response.StatusDescription = statusDescription;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            // The listener sets the body's length and framing itself.
            if (name == "Content-Length" || name == "Transfer-Encoding" || name == "Connection" || name == "Keep-Alive")
            {
                return;
            }
            _context.Response.Headers.Add(name, value);
        }

        public override void SendResponseFromMemory(byte[] data, int length)
        {
            _output.Write(data, 0, length);
        }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (FileStream file = File.OpenRead(filename))
            {
                file.Seek(offset, SeekOrigin.Begin);
                byte[] data = new byte[length < 0 ? file.Length - offset : length];
                int read = file.Read(data, 0, data.Length);
                _output.Write(data, 0, read);
            }
        }

        /// <summary>
        /// This stub's flush does nothing, and all output is sent at EndOfRequest. Cassini instead
        /// writes its headers and buffered body to the connection on each flush.
        /// </summary>
        public override void FlushResponse(bool finalFlush)
        {
        }

        public override void EndOfRequest()
        {
            try
            {
                _context.Response.ContentLength64 = _output.Length;
                _output.WriteTo(_context.Response.OutputStream);
                _context.Response.Close();
            }
            catch (Exception)
            {
                // The browser went away.
            }
        }
    }
}
