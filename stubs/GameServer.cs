// Stand-in for the game's server (its PHP pages), which is not rebuilt here: a small HTTP server on
// 127.0.0.1 that answers the pages the game asks for from its own data file, server-data.json. The
// game's requests reach it through the BestHTTP stand-in's proxy, so their absolute URLs are read
// for the page's path only.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public class GameServer : IDisposable
{
    readonly TcpListener listener;
    readonly JsonNode data;

    /// <summary>The texts sent to JianYi.php, in order.</summary>
    public readonly List<string> Feedback = new List<string>();

    /// <summary>port 0 takes a free one; Port tells which.</summary>
    public GameServer(int port, string dataFile = null)
    {
        data = JsonNode.Parse(File.ReadAllText(dataFile ?? Path.Combine(AppContext.BaseDirectory, "server-data.json")));
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

    public void Dispose() => listener.Stop();

    void Serve()
    {
        while (true)
        {
            TcpClient client;
            try
            {
                client = listener.AcceptTcpClient();
            }
            catch (SocketException)
            {
                return;
            }
            Task.Run(() => Handle(client));
        }
    }

    void Handle(TcpClient client)
    {
        using (client)
        using (var stream = client.GetStream())
        {
            var head = new List<byte>();
            while (!(head.Count >= 4 && head[^4] == '\r' && head[^3] == '\n' && head[^2] == '\r' && head[^1] == '\n'))
            {
                int b = stream.ReadByte();
                if (b < 0) return;
                head.Add((byte)b);
            }
            var lines = Encoding.ASCII.GetString(head.ToArray()).Split("\r\n");
            var length = lines.Select(l => l.Split(':', 2)).Where(p => p.Length == 2 && p[0].Trim().Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                .Select(p => int.Parse(p[1].Trim())).FirstOrDefault();
            var body = new byte[length];
            for (int read = 0; read < length;)
            {
                int n = stream.Read(body, read, length - read);
                if (n <= 0) return;
                read += n;
            }
            var target = lines[0].Split(' ')[1];
            var path = Uri.TryCreate(target, UriKind.Absolute, out var uri) ? uri.AbsolutePath : target.Split('?')[0];
            var reply = Answer(path, HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body)));
            var content = Encoding.UTF8.GetBytes(reply ?? "no such page");
            var status = reply == null ? "404 Not Found" : "200 OK";
            var header = $"HTTP/1.1 {status}\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: {content.Length}\r\nConnection: close\r\n\r\n";
            stream.Write(Encoding.ASCII.GetBytes(header));
            stream.Write(content);
        }
    }

    /// <summary>A page's body for the form it was sent, or null where there is no such page.</summary>
    public string Answer(string path, NameValueCollection form)
    {
        var levels = data["Levels"].AsArray();
        switch (path)
        {
            case "/GetLevelNum.php":
                return "[" + string.Join(",", levels.Select(l => l.AsArray().Count)) + "]";
            case "/GetConfigData.php":
                return data["Config"].ToJsonString();
            case "/GetOneLevelData.php":
                int.TryParse(form["difficultyType"], out var difficulty);
                int.TryParse(form["levelIndex"], out var index);
                if (difficulty < 1 || difficulty > levels.Count || index < 1 || index > levels[difficulty - 1].AsArray().Count) return "";
                return levels[difficulty - 1][index - 1].ToJsonString();
            case "/GetQianDaoDaySpan.php":
                return ((long)(DateTime.UtcNow - DateTime.UnixEpoch).TotalDays).ToString();
            case "/JianYi.php":
                var text = form["Content"] ?? "";
                lock (Feedback) Feedback.Add(text);
                Console.Error.WriteLine("server: feedback kept: " + text);
                return "ok";
            case "/Notice.php":
                return data["Notice"].ToJsonString();
        }
        return null;
    }
}
