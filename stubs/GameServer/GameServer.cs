// Stand-in for the game's own server (the calls CBackendHelper makes): HTTP on 127.0.0.1, BSON in
// and out, every reply {status: 200, data: ...}, results kept in memory. A game's server is not
// rebuilt; this answers the four calls from what was submitted.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Server : IDisposable
    {
        class Result
        {
            public string Uuid, Name, Platform;
            public int Score;
            public DateTime PlayTime;
        }

        // Settings handed out by configuration.
        public int FirstAd = 3;
        public int NextAd = 4;
        public int MinSecondsBetweenAds = 120;

        readonly HttpListener _Listener = new HttpListener();
        // Best result per player, by (ISO year, ISO week).
        readonly Dictionary<(int, int), Dictionary<string, Result>> _Weeks = new Dictionary<(int, int), Dictionary<string, Result>>();
        readonly object _Lock = new object();

        public string Url { get; }

        /// <summary>Listens on a free loopback port.</summary>
        public Server()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = $"http://127.0.0.1:{port}";
            _Listener.Prefixes.Add(Url + "/");
            _Listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose() { try { _Listener.Stop(); _Listener.Close(); } catch (ObjectDisposedException) { } }

        void Serve()
        {
            while (_Listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _Listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception e)
                {
                    Console.WriteLine("[server] " + e.Message);
                    try { context.Response.Abort(); } catch (Exception) { }
                }
            }
        }

        void Answer(HttpListenerContext context)
        {
            var query = context.Request.QueryString;
            object data;
            lock (_Lock)
            {
                switch (context.Request.Url.AbsolutePath.Trim('/'))
                {
                    case "configuration":
                        data = new { first = FirstAd, next = NextAd, minSecondsBetweenAds = MinSecondsBetweenAds };
                        break;
                    case "submitResult":
                        data = Submit(JObject.Load(new BsonReader(context.Request.InputStream)));
                        break;
                    case "currentResults":
                        data = CurrentResults(query["uuid"], DateTime.Now);
                        break;
                    case "hof":
                        data = Hof(query["uuid"], int.Parse(query["count"] ?? "10", CultureInfo.InvariantCulture));
                        break;
                    default:
                        context.Response.StatusCode = 404;
                        context.Response.Close();
                        return;
                }
            }
            Console.WriteLine($"[server] {context.Request.HttpMethod} {context.Request.Url.PathAndQuery}");
            var body = new MemoryStream();
            using (var writer = new BsonWriter(body)) new JsonSerializer().Serialize(writer, new { status = 200, data });
            context.Response.ContentType = "application/bson";
            context.Response.OutputStream.Write(body.ToArray());
            context.Response.Close();
        }

        static (int, int) Week(DateTime time) => (ISOWeek.GetYear(time), ISOWeek.GetWeekOfYear(time));

        Dictionary<string, Result> Results((int, int) week) =>
            _Weeks.TryGetValue(week, out var results) ? results : new Dictionary<string, Result>();

        static List<Result> Ranked(Dictionary<string, Result> results) =>
            results.Values.OrderByDescending(r => r.Score).ThenBy(r => r.PlayTime).ToList();

        object Submit(JObject input)
        {
            var result = new Result
            {
                Uuid = (string)input["uuid"], Name = (string)input["name"], Score = (int)input["score"],
                PlayTime = ((DateTime)input["playTime"]).ToLocalTime(), Platform = (string)input["platform"]
            };
            var week = Week(result.PlayTime);
            if (!_Weeks.TryGetValue(week, out var results)) _Weeks[week] = results = new Dictionary<string, Result>();
            if (!results.TryGetValue(result.Uuid, out var best) || result.Score > best.Score) results[result.Uuid] = result;
            return null;
        }

        static object Row(Result r, string asker) => new
        {
            playerUUID = r.Uuid == asker ? r.Uuid : null, playerName = r.Name, score = r.Score, playTime = r.PlayTime, platform = r.Platform
        };

        object CurrentResults(string uuid, DateTime now)
        {
            var (year, week) = Week(now);
            var lastWeek = Ranked(Results(Week(now.AddDays(-7))));
            int lastRank = lastWeek.FindIndex(r => r.Uuid == uuid);
            return new
            {
                week, year, firstRank = 1,
                currentWeek = Ranked(Results((year, week))).Select(r => Row(r, uuid)).ToList(),
                lastWeek = lastRank < 0
                    ? (object)new { rank = 0, playerUUID = (string)null }
                    : new { rank = lastRank + 1, playerUUID = uuid, playerName = lastWeek[lastRank].Name, score = lastWeek[lastRank].Score, playTime = lastWeek[lastRank].PlayTime, platform = lastWeek[lastRank].Platform }
            };
        }

        /// <summary>Players who came first in a week, by weeks won and then their best score.</summary>
        object Hof(string uuid, int count)
        {
            var players = _Weeks.Values.SelectMany(w => w.Values).GroupBy(r => r.Uuid).Select(g => new
            {
                Uuid = g.Key,
                Name = g.OrderByDescending(r => r.PlayTime).First().Name,
                Best = g.Max(r => r.Score),
                Wins = _Weeks.Values.Count(w => Ranked(w)[0].Uuid == g.Key)
            }).Where(p => p.Wins > 0).OrderByDescending(p => p.Wins).ThenByDescending(p => p.Best).ToList();
            int rank = players.FindIndex(p => p.Uuid == uuid);
            return new
            {
                hof = players.Take(count).Select(p => new { playerUUID = p.Uuid == uuid ? p.Uuid : null, playerName = p.Name, wins = p.Wins, best = p.Best }).ToList(),
                player = new { playerName = rank < 0 ? null : players[rank].Name, wins = rank < 0 ? 0 : players[rank].Wins, rank = rank + 1 }
            };
        }
    }
}
