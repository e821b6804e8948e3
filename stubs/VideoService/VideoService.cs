// Video service stand-in: a small working replacement for the catalogue, history and file servers the
// app talks to. It answers for every host name, so a run reaches it directly on 127.0.0.1:8123 or
// through http_proxy=http://127.0.0.1:8123.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

/// <summary>
/// Serves a data folder over HttpListener on a background thread and appends each request path to
/// Requests. The videos path maps category names to ids through catalogue.json, keeps resources
/// carrying all of those ids, and pages them with offset and limit. The history path records the
/// posted code in History. Any other path returns the file under the folder, or 404 when there is
/// none.
/// </summary>
public static class VideoService
{
    /// <summary>The resource ids that AddHistory recorded.</summary>
    public static readonly List<int> History = new List<int>();
    /// <summary>The path of every request served.</summary>
    public static readonly List<string> Requests = new List<string>();

    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "data"), 8123);
        Console.WriteLine("Video service on http://127.0.0.1:8123/");
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(string dataFolder, int port)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://*:" + port + "/");
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                try { Answer(context, dataFolder); }
                catch (Exception e) { Console.WriteLine(e); }
                context.Response.Close();
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    static void Answer(HttpListenerContext context, string dataFolder)
    {
        string path = context.Request.Url.AbsolutePath;
        lock (Requests) Requests.Add(path);
        var body = JsonNode.Parse(context.Request.HasEntityBody ? new StreamReader(context.Request.InputStream).ReadToEnd() : "{}");
        if (path == "/api/v1/video/videos")
        {
            var catalogue = JsonNode.Parse(File.ReadAllText(Path.Combine(dataFolder, "catalogue.json")));
            var ids = body["category"].AsArray().Select(c => (string)c).Where(c => !string.IsNullOrEmpty(c))
                .Select(c => (int?)catalogue["categories"][c] ?? -1).ToList();
            var found = catalogue["resources"].AsArray()
                .Where(r => ids.All(id => r["category_ids"].AsArray().Any(c => (int)c == id)))
                .Skip((int)body["offset"]).Take((int)body["limit"]).Select(r => r.DeepClone());
            Send(context, new JsonObject { ["resources"] = new JsonArray(found.ToArray()), ["code"] = 0, ["msg"] = "ok" });
        }
        else if (path == "/api/v1/history")
        {
            int id = (int)body["code"];
            lock (History) History.Add(id);
            Console.WriteLine("History: " + id);
            Send(context, new JsonObject { ["code"] = 0, ["msg"] = "ok" });
        }
        else
        {
            var file = Path.Combine(dataFolder, path.TrimStart('/'));
            if (!File.Exists(file))
            {
                context.Response.StatusCode = 404;
                return;
            }
            var bytes = File.ReadAllBytes(file);
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }

    static void Send(HttpListenerContext context, JsonNode json)
    {
        var bytes = Encoding.UTF8.GetBytes(json.ToJsonString());
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
    }
}
