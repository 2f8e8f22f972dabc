// Stand-in for the AR configuration server that NetServer talks to. Serves a folder on 127.0.0.1:
// GET /<interface>?<query> answers the file <folder>/<interface>/<key of the query> (404 when there is none);
// POST /<interface> stores what is posted under the key of its text fields: the file when one is posted,
// each file under the fields plus part=<its field name> when several are, else the fields themselves.
// A key is the query's name=value pairs sorted by name, escaped, joined by '&'; an empty query's key is "_".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace ARServer
{
    public class ConfigServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly Thread loop;
        public readonly string Folder;
        public readonly int Port;
        public Action<string> Log = Console.WriteLine;

        // Port 0 takes a free one.
        public ConfigServer(int port, string folder)
        {
            Folder = Path.GetFullPath(folder);
            Directory.CreateDirectory(Folder);
            Port = port > 0 ? port : FreePort();
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            loop = new Thread(Serve) { IsBackground = true, Name = "ARServer" };
            loop.Start();
        }

        public string Address { get { return "http://127.0.0.1:" + Port + "/"; } }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public static string Key(IEnumerable<KeyValuePair<string, string>> pairs)
        {
            var parts = pairs.OrderBy(p => p.Key, StringComparer.Ordinal).ThenBy(p => p.Value, StringComparer.Ordinal)
                .Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? ""));
            var key = string.Join("&", parts);
            return key.Length == 0 ? "_" : key;
        }

        // The file that answers GET /<iface>?<query>.
        public string PathFor(string iface, IEnumerable<KeyValuePair<string, string>> query)
        {
            return Path.Combine(Folder, iface, Key(query));
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try { Handle(context); }
                catch (Exception e) { Answer(context, 500, Encoding.UTF8.GetBytes(e.Message), context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery); }
            }
        }

        void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var iface = Uri.UnescapeDataString(request.Url.AbsolutePath.Trim('/'));
            string what = request.HttpMethod + " " + request.Url.PathAndQuery;
            if (iface.Length == 0 || iface.Contains('/') || iface.Contains('\\') || iface.StartsWith("."))
            {
                Answer(context, 404, new byte[0], what);
                return;
            }
            if (request.HttpMethod == "GET")
            {
                var file = PathFor(iface, Pairs(HttpUtility.ParseQueryString(request.Url.Query)));
                if (File.Exists(file)) Answer(context, 200, File.ReadAllBytes(file), what);
                else Answer(context, 404, Encoding.UTF8.GetBytes("nothing stored for " + request.Url.PathAndQuery), what);
            }
            else if (request.HttpMethod == "POST")
            {
                var fields = new List<KeyValuePair<string, string>>();
                var files = new List<KeyValuePair<string, byte[]>>();
                byte[] body;
                using (var ms = new MemoryStream()) { request.InputStream.CopyTo(ms); body = ms.ToArray(); }
                var type = request.ContentType ?? "";
                if (type.StartsWith("multipart/form-data")) ReadMultipart(body, type, fields, files);
                else fields.AddRange(Pairs(HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body))));
                var stored = new List<string>();
                Directory.CreateDirectory(Path.Combine(Folder, iface));
                if (files.Count == 0) Store(iface, fields, Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => f.Key + "=" + f.Value))), stored);
                else if (files.Count == 1) Store(iface, fields, files[0].Value, stored);
                else foreach (var f in files)
                        Store(iface, fields.Concat(new[] { new KeyValuePair<string, string>("part", f.Key) }), f.Value, stored);
                Answer(context, 200, Encoding.UTF8.GetBytes("stored " + string.Join(" ", stored)), what);
            }
            else Answer(context, 405, new byte[0], what);
        }

        void Store(string iface, IEnumerable<KeyValuePair<string, string>> fields, byte[] data, List<string> stored)
        {
            var key = Key(fields);
            File.WriteAllBytes(Path.Combine(Folder, iface, key), data);
            stored.Add(iface + "/" + key);
        }

        static IEnumerable<KeyValuePair<string, string>> Pairs(System.Collections.Specialized.NameValueCollection c)
        {
            foreach (string k in c.AllKeys)
                if (k != null) yield return new KeyValuePair<string, string>(k, c[k]);
        }

        // multipart/form-data: parts split by the boundary, each with a Content-Disposition naming the field
        // (and a filename for a file), a blank line, then the content.
        static void ReadMultipart(byte[] body, string contentType, List<KeyValuePair<string, string>> fields, List<KeyValuePair<string, byte[]>> files)
        {
            var boundary = contentType.Split(';').Select(s => s.Trim()).First(s => s.StartsWith("boundary=")).Substring(9).Trim('"');
            var latin = Encoding.Latin1.GetString(body);   // one char a byte, so indexes are byte offsets
            var delimiter = "--" + boundary;
            int at = latin.IndexOf(delimiter, StringComparison.Ordinal);
            while (at >= 0)
            {
                int start = at + delimiter.Length;
                if (latin.Length >= start + 2 && latin.Substring(start, 2) == "--") break;
                int next = latin.IndexOf("\r\n" + delimiter, start, StringComparison.Ordinal);
                if (next < 0) break;
                int headEnd = latin.IndexOf("\r\n\r\n", start, StringComparison.Ordinal);
                var head = latin.Substring(start, headEnd - start);
                var content = body.Skip(headEnd + 4).Take(next - headEnd - 4).ToArray();
                var disposition = head.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries)
                    .FirstOrDefault(l => l.StartsWith("Content-Disposition", StringComparison.OrdinalIgnoreCase)) ?? "";
                string name = Param(disposition, "name"), fileName = Param(disposition, "filename");
                if (name != null)
                {
                    if (fileName != null) files.Add(new KeyValuePair<string, byte[]>(name, content));
                    else fields.Add(new KeyValuePair<string, string>(name, Encoding.UTF8.GetString(content)));
                }
                at = next + 2;
            }
        }

        static string Param(string disposition, string name)
        {
            foreach (var p in disposition.Split(';').Select(s => s.Trim()))
                if (p.StartsWith(name + "=", StringComparison.OrdinalIgnoreCase)) return p.Substring(name.Length + 1).Trim('"');
            return null;
        }

        void Answer(HttpListenerContext context, int status, byte[] data, string what)
        {
            if (Log != null) Log(what + " -> " + status + " (" + data.Length + " bytes)");
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            if (listener.IsListening) listener.Stop();
            listener.Close();
        }
    }
}
