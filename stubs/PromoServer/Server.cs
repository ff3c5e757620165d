// Stand-in for the publisher's promo server (not available here): a small HTTP server on 127.0.0.1 that answers getpromosetjson.php with the promo set read from a file and serves the icon files it names.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Web;

namespace PromoServer
{
    /// <summary>
    /// The set file is JSON: {"promo_set": [{"app_bundle", "app_name", "app_alias", "icon_url",
    /// "app_weight"}, ...], "pub"}, each icon_url a file name beside it. A request must carry the
    /// hash the game signs it with (MD5 of bundle, platform, locale and the key); the set is answered
    /// with each icon_url made a URL on this server. The file is read on each request.
    /// </summary>
    public sealed class Server : IDisposable
    {
        readonly TcpListener listener;
        readonly string setFile, key;
        readonly Action<string> log;

        public Server(string setFile, string key, int port = 0, Action<string> log = null)
        {
            this.setFile = Path.GetFullPath(setFile);
            this.key = key;
            this.log = log;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Root = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            _ = Serve();
        }

        public string Root { get; }

        /// <summary>
        /// What the game's PROMO_HOST is set to.
        /// </summary>
        public string Url => Root + "Scr/";

        public void Dispose() { listener.Stop(); }

        async Task Serve()
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                _ = Answer(client);
            }
        }

        async Task Answer(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string[] request = ((await reader.ReadLineAsync()) ?? "").Split(' ');
                    while (!string.IsNullOrEmpty(await reader.ReadLineAsync())) { }
                    int status;
                    byte[] body;
                    if (request.Length < 2 || request[0] != "GET")
                        (status, body) = (405, new byte[0]);
                    else
                        (status, body) = Respond(request[1]);
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + " " + (HttpStatusCode)status + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                    await stream.WriteAsync(head);
                    await stream.WriteAsync(body);
                    log?.Invoke((request.Length > 1 ? request[1] : "?") + " " + status);
                }
                catch (IOException) { }
            }
        }

        (int, byte[]) Respond(string target)
        {
            int q = target.IndexOf('?');
            string path = Uri.UnescapeDataString(q < 0 ? target : target.Substring(0, q));
            JsonObject set;
            try { set = JsonNode.Parse(File.ReadAllText(setFile)).AsObject(); }
            catch (Exception) { return (500, new byte[0]); }
            JsonArray items = set["promo_set"] as JsonArray ?? new JsonArray();
            if (path.EndsWith("/getpromosetjson.php"))
            {
                NameValueCollection query = HttpUtility.ParseQueryString(q < 0 ? "" : target.Substring(q));
                string sign = Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(query["bundle"] + query["platform"] + query["locale"] + key)));
                if (query["hash"] != sign)
                    return (403, new byte[0]);
                foreach (JsonNode item in items)
                    if (item?["icon_url"] != null)
                        item["icon_url"] = Root + Uri.EscapeDataString((string)item["icon_url"]);
                return (200, Encoding.UTF8.GetBytes(set.ToJsonString()));
            }
            foreach (JsonNode item in items)
                if (item?["icon_url"] != null && path == "/" + (string)item["icon_url"])
                {
                    string file = Path.Combine(Path.GetDirectoryName(setFile), (string)item["icon_url"]);
                    return File.Exists(file) ? (200, File.ReadAllBytes(file)) : (404, new byte[0]);
                }
            return (404, new byte[0]);
        }

        /// <summary>
        /// PromoServer SET_FILE KEY [PORT]: serves until standard input ends.
        /// </summary>
        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: PromoServer SET_FILE KEY [PORT]");
                Environment.Exit(2);
            }
            using (Server server = new Server(args[0], args[1], args.Length > 2 ? int.Parse(args[2]) : 0, Console.WriteLine))
            {
                Console.WriteLine("promo server: set PROMO_HOST=" + server.Url);
                while (Console.ReadLine() != null) { }
            }
        }
    }
}
