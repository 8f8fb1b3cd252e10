// Stand-in for the cloud image service that node pictures are uploaded to, which can't be had here.
// It takes what Common.Util.ServerSessionUtil posts to <address>image/upload (the token and each
// picture as file name and base64 content), keeps each picture in memory, answers with state "200",
// a fresh token and imageNameMap (each file name to the URL where it serves that picture), and
// serves those URLs. Start: mono ImageServer.exe http://127.0.0.1:8090/
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ImageServer
{
    public class ImageServer
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly ConcurrentDictionary<string, byte[]> _images = new ConcurrentDictionary<string, byte[]>();
        private readonly string _address;

        /// <param name="address">such as http://127.0.0.1:8090/</param>
        public ImageServer(string address)
        {
            _address = address;
            _listener.Prefixes.Add(address);
        }

        public void Start()
        {
            _listener.Start();
            _listener.BeginGetContext(OnContext, null);
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void OnContext(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.EndGetContext(result);
                _listener.BeginGetContext(OnContext, null);
            }
            catch (Exception)
            {
                return; // stopped
            }
            using (HttpListenerResponse response = context.Response)
            {
                byte[] body;
                string path = context.Request.Url.AbsolutePath;
                if (context.Request.HttpMethod == "POST" && path == "/image/upload")
                {
                    body = Encoding.UTF8.GetBytes(Upload(new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd()));
                    response.ContentType = "application/json";
                }
                else if (!_images.TryGetValue(path, out body))
                {
                    response.StatusCode = 404;
                    body = new byte[0];
                }
                response.OutputStream.Write(body, 0, body.Length);
            }
        }

        private string Upload(string request)
        {
            Dictionary<string, string> imageNameMap = new Dictionary<string, string>();
            foreach (JToken image in JObject.Parse(request)["images"])
            {
                string fileName = (string)image["fileName"];
                string path = "/image/" + Guid.NewGuid().ToString("N") + "/" + Uri.EscapeDataString(fileName);
                _images[path] = Convert.FromBase64String((string)image["data"]);
                imageNameMap[fileName] = _address.TrimEnd('/') + path;
            }
            return JsonConvert.SerializeObject(new
            {
                state = "200",
                token = Guid.NewGuid().ToString(),
                imageNameMap,
                imageUrl = imageNameMap.Values.ToList()
            });
        }

        public static void Main(string[] args)
        {
            ImageServer server = new ImageServer(args.Length > 0 ? args[0] : "http://127.0.0.1:8090/");
            server.Start();
            Console.WriteLine("Image server stand-in listening on " + server._address + "; press Ctrl+C to stop.");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
