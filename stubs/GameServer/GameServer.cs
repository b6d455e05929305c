// Stand-in for the game's server (not the real server): a small HTTP server on 127.0.0.1 answering
// the calls the game's settings name. It checks credentials against its users file, issues bearer
// tokens and refuses calls without a valid one, stores each user's tokens, custom data and progress
// (in memory, and in a file when given one, so a restarted server still accepts the tokens it
// issued), and builds the leaderboard from the stored scores.
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
    public sealed class GameServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, JsonObject> users;
        readonly JsonObject store;
        readonly string storeFile;
        readonly object gate = new object();
        Task loop;

        /// <param name="port">The loopback port to listen on.</param>
        /// <param name="usersFile">The users' credentials and details (a JSON array).</param>
        /// <param name="storeFile">Where the users' data is kept between runs; null keeps it in memory only.</param>
        public GameServer(int port, string usersFile, string storeFile = null)
        {
            users = JsonNode.Parse(File.ReadAllText(usersFile)).AsArray().Select(u => u.AsObject()).ToDictionary(u => (string)u["username"]);
            this.storeFile = storeFile;
            store = storeFile != null && File.Exists(storeFile) ? JsonNode.Parse(File.ReadAllText(storeFile)).AsObject() : new JsonObject();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        /// <summary>A loopback port nothing listens on now.</summary>
        public static int FreePort()
        {
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public GameServer Start()
        {
            listener.Start();
            loop = Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await listener.GetContextAsync(); }
                    catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException) { break; }
                    try { Handle(context); }
                    catch (Exception e) { Reply(context, 500, Error(500, e.Message)); }
                }
            });
            return this;
        }

        public void Dispose()
        {
            if (listener.IsListening) listener.Stop();
            listener.Close();
            loop?.Wait(2000);
        }

        static JsonObject Error(int status, string message) => new JsonObject { ["status"] = status, ["success"] = false, ["error"] = message };

        static void Reply(HttpListenerContext context, int status, JsonNode body)
        {
            var bytes = Encoding.UTF8.GetBytes(body.ToJsonString());
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            string route = request.HttpMethod + " " + request.Url.AbsolutePath.TrimEnd('/');
            JsonNode body = null;
            if (request.HasEntityBody)
            {
                using var reader = new StreamReader(request.InputStream, Encoding.UTF8);
                var text = reader.ReadToEnd();
                try { body = JsonNode.Parse(text); }
                catch (JsonException) { Reply(context, 400, Error(400, "The body is not JSON")); return; }
            }

            if (route == "GET /api/version") { Reply(context, 200, new JsonObject { ["version"] = "1.0" }); return; }
            if (route == "POST /api/token") { Token(context, body); return; }

            string user = Authorized(request);
            if (user == null) { Reply(context, 401, Error(401, "Unauthorized")); return; }
            lock (gate)
            {
                switch (route)
                {
                    case "GET /api/user/details":
                        var details = users[user].DeepClone().AsObject();
                        details.Remove("password");
                        foreach (var flag in new[] { "accountNonExpired", "accountNonLocked", "credentialsNonExpired", "enabled" }) details[flag] = true;
                        Reply(context, 200, new JsonObject { ["userDetails"] = details });
                        return;
                    case "GET /api/user/custom-data":
                        Reply(context, 200, new JsonObject { ["userCustomData"] = UserData(user)["userCustomData"]?.DeepClone() });
                        return;
                    case "POST /api/user/custom-data":
                        Save(context, user, body, "userCustomData");
                        return;
                    case "GET /api/user/progress":
                        Reply(context, 200, new JsonObject { ["progressData"] = UserData(user)["progressData"]?.DeepClone() });
                        return;
                    case "POST /api/user/progress":
                        Save(context, user, body, "progressData");
                        return;
                    case "GET /api/leaderboard":
                        Reply(context, 200, new JsonObject { ["leaderboardData"] = new JsonObject { ["users"] = Leaderboard() } });
                        return;
                }
            }
            Reply(context, 404, Error(404, "No call " + route));
        }

        void Token(HttpListenerContext context, JsonNode body)
        {
            string username = (string)body?["username"], password = (string)body?["password"];
            if (username == null || !users.TryGetValue(username, out var known) || (string)known["password"] != password)
            {
                Reply(context, 401, Error(401, "Wrong username or password"));
                return;
            }
            string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
            lock (gate)
            {
                if (UserData(username)["tokens"] is not JsonArray issued) UserData(username)["tokens"] = issued = new JsonArray();
                issued.Add(token);
                Persist();
            }
            Reply(context, 200, new JsonObject { ["access_token"] = token });
        }

        string Authorized(HttpListenerRequest request)
        {
            var header = request.Headers["Authorization"];
            if (header == null || !header.StartsWith("Bearer ")) return null;
            string token = header.Substring(7);
            lock (gate) return store.FirstOrDefault(entry => entry.Value?["tokens"] is JsonArray issued && issued.Any(t => (string)t == token)).Key;
        }

        JsonObject UserData(string user)
        {
            if (store[user] is not JsonObject data) store[user] = data = new JsonObject();
            return data;
        }

        void Save(HttpListenerContext context, string user, JsonNode body, string key)
        {
            if (body?[key] is not JsonObject value) { Reply(context, 400, Error(400, "Missing " + key)); return; }
            UserData(user)[key] = value.DeepClone();
            Persist();
            Reply(context, 200, new JsonObject { [key] = value.DeepClone() });
        }

        void Persist()
        {
            if (storeFile != null) File.WriteAllText(storeFile, store.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
        }

        JsonArray Leaderboard()
        {
            var rows = store.Where(entry => entry.Value?["userCustomData"] is JsonObject)
                .Select(entry => (user: entry.Key, data: entry.Value["userCustomData"]))
                .Select(row => new JsonObject
                {
                    ["username"] = (string)users[row.user]["firstName"],
                    ["finalScore"] = (int?)row.data["finalScore"] ?? 0,
                    ["avatarId"] = (int?)row.data["avatarId"] ?? -1
                })
                .OrderByDescending(row => (int)row["finalScore"]);
            return new JsonArray(rows.ToArray<JsonNode>());
        }
    }
}
