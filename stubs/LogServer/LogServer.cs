// Stand-in: the log server that LogHelp uploads finished logs to and downloads from, and that
// ValidateHelper checks URLs against. A small HTTP file server on 127.0.0.1: PUT stores the request body
// under its folder by the URL path; GET answers 200 for the root, the stored file, or 404.
// Started by hand: mono LogServer.exe <port> <folder>
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace LogServer
{
    public class FileServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string folder;

        public FileServer(int port, string folder)
        {
            this.folder = Path.GetFullPath(folder);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            Directory.CreateDirectory(folder);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var response = context.Response;
            string name = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
            string file = Path.GetFullPath(Path.Combine(folder, name));
            if (context.Request.HttpMethod == "PUT")
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                using (var output = File.Create(file))
                {
                    context.Request.InputStream.CopyTo(output);
                }
                response.StatusCode = 201;
            }
            else if (name.Length == 0)
            {
                response.StatusCode = 200;
            }
            else if (File.Exists(file))
            {
                byte[] body = File.ReadAllBytes(file);
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            else
            {
                response.StatusCode = 404;
            }
            response.Close();
        }

        public static void Main(string[] args)
        {
            var server = new FileServer(int.Parse(args[0]), args[1]);
            server.Start();
            Console.WriteLine("Serving " + args[1] + " on http://127.0.0.1:" + args[0] + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
