// Stand-in for the update server that Update.exe asks (api.vendor.example), which is not part of this code.
// It answers only the requests of Update's MainWindow, from its arguments:
// UpdateServer.exe <listener prefix> <newest version> <release notes file> <update archive>
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace UpdateServer
{
    public class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 4)
            {
                Console.WriteLine("UpdateServer.exe <listener prefix> <newest version> <release notes file> <update archive>");
                return 1;
            }
            double version = double.Parse(args[1], CultureInfo.InvariantCulture);
            string content = File.ReadAllText(args[2], Encoding.UTF8);
            string archiveName = Path.GetFileName(args[3]);
            byte[] archive = File.ReadAllBytes(args[3]);

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(args[0]);
            listener.Start();
            Console.WriteLine("Listening on " + args[0]);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                HttpListenerRequest request = context.Request;
                HttpListenerResponse response = context.Response;
                try
                {
                    string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
                    byte[] body = null;
                    if (request.HttpMethod == "GET")
                    {
                        if (path == "/api/user/ChcekMainFile")
                        {
                            body = Encoding.UTF8.GetBytes(version.ToString(CultureInfo.InvariantCulture));
                            response.ContentType = "text/plain; charset=utf-8";
                        }
                        else if (path == "/api/user/ChcekMainFileInfo")
                        {
                            body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { ver = version, content = content }));
                            response.ContentType = "application/json; charset=utf-8";
                        }
                        else if (path.StartsWith("/api/user/DownLoad/mainfile/", StringComparison.Ordinal))
                        {
                            // The archive's address on this same server, as the client reached it.
                            body = Encoding.UTF8.GetBytes("http://" + request.Headers["Host"] + "/" + archiveName);
                            response.ContentType = "text/plain; charset=utf-8";
                        }
                        else if (path == "/" + archiveName)
                        {
                            body = archive;
                            response.ContentType = "application/zip";
                        }
                    }
                    response.StatusCode = body == null ? 404 : 200;
                    Console.WriteLine("{0:HH:mm:ss} {1} {2} {3}", DateTime.Now, request.HttpMethod, request.RawUrl, response.StatusCode);
                    if (body != null)
                    {
                        response.ContentLength64 = body.Length;
                        response.OutputStream.Write(body, 0, body.Length);
                    }
                    response.Close();
                }
                catch (Exception e)
                {
                    // The client went away, or the listener has answered the request itself.
                    Console.WriteLine(e.Message);
                }
            }
        }
    }
}
