// Stands in for the game's own online server: players, nicknames, highscores and leaderboards, kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace GameServer {
    /// <summary>
    /// JSON POST routes. player/start {id, secret}: that player, or a new one when unknown (in the request's country, else "us",
    /// standing for the address's country) -> {id, secret, name, country}.
    /// player/highscore {id, secret, score, characterID[, fbId]} -> {highscore} (the best kept, with its character).
    /// player/name {id, secret, name} -> {status: OK|Taken|NotValid, name}.
    /// leaderboard {[id, secret, fbId, friends: [fb ids]]} -> {global, local, friends}: top lines plus the caller's own.
    /// Bad credentials on player/highscore and player/name: 403.
    /// </summary>
    public class Server {
        class Player { public int id, score, characterID; public string secret, name, country, fbId; }

        const int Top = 100;
        readonly List<Player> players = new List<Player>();
        readonly Random random = new Random();
        HttpListener listener;

        public void Start(string prefix) {
            listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Task.Run(Serve);
        }

        public void Stop() => listener.Close();

        async Task Serve() {
            while (listener.IsListening) {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); } catch (Exception) { return; }   // stopped
                string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                string path = ctx.Request.Url.AbsolutePath.Trim('/');
                int code = 200;
                object answer;
                try { answer = Route(path, JsonNode.Parse(body == "" ? "{}" : body), ref code); }
                catch (Exception e) { code = 400; answer = new { error = e.Message }; }
                string json = JsonSerializer.Serialize(answer);
                Console.WriteLine(path + " " + body + " -> " + code + " " + json);
                byte[] bytes = Encoding.UTF8.GetBytes(json);
                ctx.Response.StatusCode = code;
                ctx.Response.ContentType = "application/json";
                ctx.Response.OutputStream.Write(bytes);
                ctx.Response.Close();
            }
        }

        object Route(string path, JsonNode req, ref int code) {
            Player me = Find(req);
            switch (path) {
                case "player/start":
                    me ??= Register((string)req["country"] ?? "us");
                    return new { me.id, me.secret, me.name, me.country };
                case "player/highscore" when me != null:
                    int score = (int)req["score"];
                    if (score >= me.score) { me.score = score; me.characterID = (int)req["characterID"]; }
                    return new { highscore = me.score };
                case "player/name" when me != null:
                    string name = (string)req["name"] ?? "";
                    string status = !Regex.IsMatch(name, "^[A-Za-z0-9_]{3,16}$") ? "NotValid" : Taken(name, me) ? "Taken" : "OK";
                    if (status == "OK") me.name = name;
                    return new { status, me.name };
                case "leaderboard":
                    List<string> friends = req["friends"]?.AsArray().Select(f => (string)f).ToList();
                    return new {
                        global = Board(players, me),
                        local = Board(players.Where(p => p.country == me?.country), me),
                        friends = friends == null ? Board(new Player[0], null) : Board(players.Where(p => p == me || friends.Contains(p.fbId)), me)
                    };
                case "player/highscore": case "player/name":
                    code = 403;
                    return new { error = "unknown player or wrong secret" };
                default:
                    code = 404;
                    return new { error = "no route " + path };
            }
        }

        /// <summary>The caller named by id and secret (its fbId updated when given), or null.</summary>
        Player Find(JsonNode req) {
            int id = (int?)req["id"] ?? 0;
            Player p = players.FirstOrDefault(x => x.id == id && x.secret == (string)req["secret"]);
            string fbId = (string)req["fbId"];
            if (p != null && !string.IsNullOrEmpty(fbId)) p.fbId = fbId;
            return p;
        }

        Player Register(string country) {
            string name;
            do name = "Player" + random.Next(1000, 10000); while (Taken(name, null));
            Player p = new Player { id = players.Count + 1, secret = Guid.NewGuid().ToString("N"), name = name, country = country };
            players.Add(p);
            return p;
        }

        bool Taken(string name, Player me) => players.Any(p => p != me && string.Equals(p.name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>Ranked by score (earlier players first on a tie): the top lines, then the caller's own if not among them.</summary>
        static IEnumerable<object> Board(IEnumerable<Player> ps, Player me) {
            var ranked = ps.OrderByDescending(p => p.score).ThenBy(p => p.id).Select((p, i) => (p, rank: i + 1)).ToList();
            return ranked.Take(Top).Concat(ranked.Skip(Top).Where(l => l.p == me)).Select(l => new {
                l.rank, l.p.name, l.p.score, l.p.characterID, countryCode = l.p.country, yourScore = l.p == me
            }).ToList();
        }
    }
}
