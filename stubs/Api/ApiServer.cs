// Stand-in for the app's web back end: the HTTP side. Each request is routed by the last
// segment of its path (the stage and area segments before it vary between the app's
// addresses); a PUT is an S3 object upload, path style: /bucket/key.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MeldeTia.Api
{
    public sealed class ApiServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();

        public Store Store { get; } = Store.Seeded();

        public ApiServer(int port)
        {
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Task.Run(Loop);
        }

        public void Dispose() => listener.Close();

        async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(context));
            }
        }

        void Serve(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                byte[] body;
                using (var memory = new MemoryStream())
                {
                    request.InputStream.CopyTo(memory);
                    body = memory.ToArray();
                }
                // Any PUT is stored under its full path with no check of bucket or credentials.
                // S3, unlike this, rejects an unknown bucket or a bad signature with an error.
                if (request.HttpMethod == "PUT")
                {
                    var data = S3Object(request, body);
                    Store.PutObject(request.Url.AbsolutePath.TrimStart('/'), data);
                    response.AddHeader("ETag", "\"" + Convert.ToHexString(MD5.HashData(data)).ToLowerInvariant() + "\"");
                    response.StatusCode = 200;
                    response.Close();
                    return;
                }
                var path = request.Url.AbsolutePath.TrimEnd('/');
                var segments = path.Split('/');
                string reply;
                lock (Store)
                {
                    if (segments.Length == 3 && segments[1] == "push")
                        reply = JsonConvert.SerializeObject(Store.TakePush(segments[2]));
                    else
                    {
                        var json = body.Length == 0 ? new JObject() : JObject.Parse(Encoding.UTF8.GetString(body));
                        var query = request.QueryString;
                        foreach (var key in query.AllKeys)
                            json[key] = query[key];
                        reply = JsonConvert.SerializeObject(Store.Handle(segments[segments.Length - 1], json));
                    }
                }
                var bytes = Encoding.UTF8.GetBytes(reply);
                response.ContentType = "application/json";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine($"{request.HttpMethod} {request.Url}: {ex}");
                response.StatusCode = ex is RouteNotFoundException ? 404 : 500;
                response.Close();
            }
        }

        /// <summary>
        /// The object's bytes: over plain HTTP the AWS SDK streams the body in aws-chunked
        /// framing ("size;chunk-signature=...\r\n" then the bytes and "\r\n", ending with a
        /// chunk of size 0), which is taken off here.
        /// </summary>
        static byte[] S3Object(HttpListenerRequest request, byte[] body)
        {
            var sha = request.Headers["x-amz-content-sha256"] ?? "";
            var encoding = request.Headers["Content-Encoding"] ?? "";
            if (!sha.StartsWith("STREAMING-") && !encoding.Contains("aws-chunked"))
                return body;
            var data = new MemoryStream();
            int at = 0;
            while (at < body.Length)
            {
                int lineEnd = IndexOf(body, at);
                var header = Encoding.ASCII.GetString(body, at, lineEnd - at);
                // Only the hex chunk size is read. The chunk-signature after the semicolon is
                // never checked, unlike S3, which refuses a chunk whose signature does not match.
                int size = Convert.ToInt32(header.Split(';')[0].Trim(), 16);
                if (size == 0)
                    break;
                data.Write(body, lineEnd + 2, size);
                at = lineEnd + 2 + size + 2;
            }
            return data.ToArray();
        }

        static int IndexOf(byte[] body, int from)
        {
            for (int i = from; i < body.Length - 1; i++)
                if (body[i] == '\r' && body[i + 1] == '\n')
                    return i;
            return body.Length;
        }
    }

    public class RouteNotFoundException : Exception
    {
        public RouteNotFoundException(string route) : base("no route " + route) { }
    }
}
