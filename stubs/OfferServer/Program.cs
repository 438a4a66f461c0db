// Stand-in for the offer server (an ad service): "OfferServer.exe PREFIX" listens on PREFIX; a request
// for a file beside it (the stand-in installer) gets that file, any other request gets offers.json
// with {server} replaced by PREFIX.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace OfferServer
{
    class Program
    {
        static void Main(string[] args)
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            var listener = new HttpListener();
            listener.Prefixes.Add(args[0]);
            listener.Start();
            Console.WriteLine("Offer server listening on " + args[0]);
            while (true)
            {
                var context = listener.GetContext();
                var file = Path.Combine(folder, Path.GetFileName(context.Request.Url.LocalPath));
                var body = File.Exists(file)
                    ? File.ReadAllBytes(file)
                    : Encoding.UTF8.GetBytes(File.ReadAllText(Path.Combine(folder, "offers.json")).Replace("{server}", args[0]));
                Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url.PathAndQuery}");
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}
