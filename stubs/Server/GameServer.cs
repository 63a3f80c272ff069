// Stand-in for the game's server: a small HTTP server on 127.0.0.1 that receives what the game sends (its logs,
// question answers, anything else) and keeps each request for the host or a test to read. Engine.HttpProxy
// pointed at it makes it the proxy for all of the game's HTTP, so fixed hosts in the code reach it too.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public sealed class GameServer : IDisposable
{
    public sealed class Request
    {
        public string Method, Url, Body;
        public Dictionary<string, string> Form = new Dictionary<string, string>();
        public override string ToString() => Method + " " + Url + (Form.Count > 0 ? " " + string.Join("&", Form.Select(kv => kv.Key + "=" + kv.Value)) : "");
    }

    readonly TcpListener listener;
    readonly List<Request> requests = new List<Request>();

    public string Address { get; }

    public GameServer(int port = 0)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Address = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
        new Thread(Accept) { IsBackground = true }.Start();
    }

    public List<Request> Requests { get { lock (requests) return requests.ToList(); } }

    public void Clear() { lock (requests) requests.Clear(); }

    /// <summary>Waits up to the given time for a request that matches.</summary>
    public Request WaitFor(Func<Request, bool> match, int milliseconds = 5000)
    {
        for (var end = DateTime.Now.AddMilliseconds(milliseconds); DateTime.Now < end; Thread.Sleep(10))
        {
            var r = Requests.FirstOrDefault(match);
            if (r != null) return r;
        }
        return null;
    }

    void Accept()
    {
        try
        {
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }
        catch (SocketException) { }
        catch (ObjectDisposedException) { }
    }

    void Serve(TcpClient client)
    {
        using (client)
        using (var stream = client.GetStream())
        {
            var head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                int b = stream.ReadByte();
                if (b < 0) return;
                head.Append((char)b);
            }
            var lines = head.ToString().Split("\r\n");
            var start = lines[0].Split(' ');
            var headers = lines.Skip(1).Where(l => l.Contains(':'))
                .ToDictionary(l => l.Substring(0, l.IndexOf(':')).Trim().ToLowerInvariant(), l => l.Substring(l.IndexOf(':') + 1).Trim());
            var body = new byte[headers.TryGetValue("content-length", out var len) ? int.Parse(len) : 0];
            for (int read = 0; read < body.Length;)
            {
                int n = stream.Read(body, read, body.Length - read);
                if (n <= 0) break;
                read += n;
            }
            var url = start[1];
            if (url.StartsWith("/") && headers.TryGetValue("host", out var host)) url = "http://" + host + url;
            var request = new Request { Method = start[0], Url = url, Body = Encoding.UTF8.GetString(body) };
            if (headers.TryGetValue("content-type", out var type) && type.StartsWith("application/x-www-form-urlencoded"))
                foreach (var pair in request.Body.Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    var kv = pair.Split('=', 2);
                    request.Form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
                }
            lock (requests) requests.Add(request);
            var reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
            stream.Write(reply, 0, reply.Length);
        }
    }

    public void Dispose() => listener.Stop();
}
