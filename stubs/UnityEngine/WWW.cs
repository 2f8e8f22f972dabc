// Stand-in for the Unity engine: WWW and WWWForm over real HTTP (HttpClient), and AssetBundle holding downloaded bytes.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        sealed class Field
        {
            internal string name, text, fileName, mimeType;
            internal byte[] data;
        }

        readonly List<Field> fields = new List<Field>();
        bool binary;

        public void AddField(string fieldName, string value) { fields.Add(new Field { name = fieldName, text = value ?? "" }); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            fields.Add(new Field { name = fieldName, data = contents ?? new byte[0], fileName = fileName ?? "file.dat", mimeType = mimeType ?? "application/octet-stream" });
            binary = true;
        }

        // multipart/form-data when a file is attached, else application/x-www-form-urlencoded.
        internal HttpContent Content()
        {
            if (!binary)
            {
                var pairs = new List<KeyValuePair<string, string>>();
                foreach (var f in fields) pairs.Add(new KeyValuePair<string, string>(f.name, f.text));
                return new FormUrlEncodedContent(pairs);
            }
            var multi = new MultipartFormDataContent();
            foreach (var f in fields)
            {
                if (f.data == null) { multi.Add(new StringContent(f.text), f.name); continue; }
                var part = new ByteArrayContent(f.data);
                part.Headers.ContentType = MediaTypeHeaderValue.Parse(f.mimeType);
                multi.Add(part, f.name, f.fileName);
            }
            return multi;
        }
    }

    // The request starts when the object is made; isDone turns true when the answer (or a failure) is in.
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        readonly string address;
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Task request;
        byte[] body = new byte[0];
        string failure;
        AssetBundle bundle;

        public WWW(string url) : this(url, null, false) { }
        public WWW(string url, WWWForm form) : this(url, form, true) { }

        WWW(string url, WWWForm form, bool post)
        {
            address = url;
            HttpRequestMessage message;
            try
            {
                message = new HttpRequestMessage(post ? HttpMethod.Post : HttpMethod.Get, url);
                if (post) message.Content = form.Content();
            }
            catch (Exception e)
            {
                failure = e.Message;
                request = Task.CompletedTask;
                return;
            }
            request = Send(message);
        }

        async Task Send(HttpRequestMessage message)
        {
            try
            {
                using (message)
                using (var response = await client.SendAsync(message, cancel.Token).ConfigureAwait(false))
                {
                    body = await response.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (OperationCanceledException) { failure = "Request aborted"; }
            catch (Exception e) { failure = e.InnerException != null ? e.Message + " (" + e.InnerException.Message + ")" : e.Message; }
        }

        public bool isDone { get { return request.IsCompleted; } }
        // Before the download is done: no error, empty text and bytes.
        public string error { get { return isDone ? failure : null; } }
        public byte[] bytes { get { return isDone ? body : new byte[0]; } }
        public string text
        {
            get
            {
                if (!isDone) return "";
                var s = System.Text.Encoding.UTF8.GetString(body);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }
        public AssetBundle assetBundle
        {
            get
            {
                if (!isDone || failure != null) return null;
                // Any finished, successful body becomes a bundle here, named after the last path
                // segment of the URL; Unity instead loads the bundle format from the bytes and
                // gives null when they do not hold one.
                if (bundle == null) bundle = new AssetBundle(body, address);
                return bundle;
            }
        }

        public void Dispose() { if (!request.IsCompleted) cancel.Cancel(); }
    }

    // Holds a downloaded bundle's bytes; Unload lets them go.
    public class AssetBundle : Object
    {
        byte[] content;

        internal AssetBundle(byte[] data, string url)
        {
            content = data;
            var path = url.Split('?')[0].TrimEnd('/');
            name = path.Substring(path.LastIndexOf('/') + 1);
        }

        public byte[] bytes { get { return content; } }
        /// <summary>
        /// unloadAllLoadedObjects is ignored, and only the bytes are dropped, whereas in Unity true
        /// also destroys the objects already loaded from the bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            content = null;
            destroyed = true;
        }
    }
}
