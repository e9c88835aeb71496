// Stand-in for the game's backend (not the real server): answers every endpoint that the game's
// request classes call, on 127.0.0.1, keeping players, save games, recordings, sign-ups and event
// data in memory. Usage: GameServer <port> [eventUniqueId ...]
using System.Net;
using System.Text;
using System.Text.Json;

var port = args.Length > 0 ? int.Parse(args[0]) : 8080;
var server = new GameServer(args.Skip(1));
var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"Game server stand-in listening on http://127.0.0.1:{port}/");

while (true)
{
    var context = listener.GetContext();
    string body;
    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
    var form = body.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2))
        .ToDictionary(p => WebUtility.UrlDecode(p[0]), p => p.Length > 1 ? WebUtility.UrlDecode(p[1]) : "");
    var endpoint = context.Request.Url.AbsolutePath.Trim('/');
    object answer = server.Handle(endpoint, form, out var status);
    var bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
    context.Response.StatusCode = status;
    context.Response.ContentType = "application/json";
    context.Response.OutputStream.Write(bytes);
    context.Response.Close();
}

class Player { public string Key, Name, SaveGame = ""; }
class Recording { public string UniqueId, Label, Cohort, Data; public int Type, Value; public float Difficulty; }
class Cohort { public string UniqueId; public List<string> Players = new(); }

class GameServer
{
    readonly Dictionary<string, Player> players = new();
    readonly List<Recording> recordings = new();
    readonly List<(string email, string source)> newsletter = new();
    readonly List<Dictionary<string, string>> supportRequests = new();
    readonly List<string> events;
    readonly Dictionary<string, Cohort> cohorts = new();
    readonly Dictionary<(string, string), (int value, int dataType, string data)> participation = new();

    public GameServer(IEnumerable<string> eventIds)
    {
        events = eventIds.ToList();
        foreach (var e in events) cohorts[e] = new Cohort { UniqueId = e + "-cohort-1" };
    }

    static object Ok(object data = null) => new { Error = "", ErrorMessage = "", data };
    static object Fail(string error, string message) => new { Error = error, ErrorMessage = message, data = (object)null };

    public object Handle(string endpoint, Dictionary<string, string> p, out int status)
    {
        status = 200;
        string Get(string name) => p.TryGetValue(name, out var v) ? v : "";
        if (Get("apiKey") == "") return Fail("invalidApiKey", "The api key is missing.");

        // The player named by uniqueId, if playerKey is its key.
        object CheckPlayer(string idParam, out Player player)
        {
            player = null;
            if (!players.TryGetValue(Get(idParam), out var found)) return Fail("unknownPlayer", "No such player.");
            if (found.Key != Get("playerKey")) return Fail("invalidPlayerKey", "The player key is wrong.");
            player = found;
            return null;
        }

        object RecordingData(Recording r, bool withData) => new { uniqueId = r.UniqueId, label = r.Label, type = r.Type, difficulty = r.Difficulty, value = r.Value, data = withData ? r.Data : "" };
        IEnumerable<Recording> ByLabel() => recordings.Where(r => r.Label == Get("label") && r.Type.ToString() == Get("type"));
        object error;

        switch (endpoint)
        {
            case "ping":
                return Ok();
            case "player/new":
                if (players.TryGetValue(Get("uniqueId"), out var existing) && existing.Key != Get("playerKey"))
                    return Fail("playerExists", "The player exists with another key.");
                players[Get("uniqueId")] = new Player { Key = Get("playerKey"), Name = Get("name") };
                return Ok(new { uniqueId = Get("uniqueId"), name = Get("name") });
            case "player/name/get":
                if ((error = CheckPlayer("uniqueId", out var player)) != null) return error;
                return Ok(new { uniqueId = Get("uniqueId"), name = player.Name });
            case "player/name/set":
                if ((error = CheckPlayer("uniqueId", out player)) != null) return error;
                player.Name = Get("name");
                return Ok(new { uniqueId = Get("uniqueId"), name = player.Name });
            case "player/messages":
                if ((error = CheckPlayer("uniqueId", out player)) != null) return error;
                return Ok(new { messages = new object[0] });
            case "savegame/get":
                if ((error = CheckPlayer("uniqueId", out player)) != null) return error;
                return Ok(new { data = player.SaveGame });
            case "savegame/set":
                if ((error = CheckPlayer("uniqueId", out player)) != null) return error;
                player.SaveGame = Get("data");
                return Ok();
            case "recording/set":
                if ((error = CheckPlayer("uniqueId", out player)) != null) return error;
                recordings.RemoveAll(r => r.UniqueId == Get("uniqueId") && r.Label == Get("label") && r.Type.ToString() == Get("type") && r.Cohort == Get("eventCohortUniqueId"));
                recordings.Add(new Recording
                {
                    UniqueId = Get("uniqueId"), Label = Get("label"), Type = int.Parse(Get("type")), Cohort = Get("eventCohortUniqueId"), Data = Get("data"),
                    Value = int.Parse(Get("value")), Difficulty = float.Parse(Get("difficulty"), System.Globalization.CultureInfo.InvariantCulture),
                });
                return Ok();
            case "recording/get":
                var recording = ByLabel().FirstOrDefault(r => r.UniqueId == Get("uniqueId") && r.Cohort == Get("eventCohortUniqueId"));
                return recording == null ? Fail("recordingNotFound", "No such recording.") : Ok(RecordingData(recording, true));
            case "recording/headers":
                return Ok(new { recordings = recordings.Where(r => r.UniqueId == Get("uniqueId") && (Get("label") == "" || r.Label == Get("label")) && (Get("type") == "" || r.Type.ToString() == Get("type"))).Select(r => RecordingData(r, false)) });
            case "recordings/difficulty":
                var difficulty = float.Parse(Get("difficulty"), System.Globalization.CultureInfo.InvariantCulture);
                return Ok(new { recordings = ByLabel().OrderBy(r => Math.Abs(r.Difficulty - difficulty)).Take(10).Select(r => RecordingData(r, Get("headersOnly") != "1")) });
            case "recordings/value":
                var value = int.Parse(Get("value"));
                return Ok(new { recordings = ByLabel().OrderBy(r => Math.Abs(r.Value - value)).Take(10).Select(r => RecordingData(r, Get("headersOnly") != "1")) });
            case "support/request/new":
                supportRequests.Add(p);
                return Ok();
            case "newsletter/new":
                if (!Get("email").Contains('@')) return Fail("invalidEmail", "The mail address is not valid.");
                newsletter.Add((Get("email"), Get("source")));
                return Ok();
            case "events":
                return Ok(new { events = events.Select(e => new { uniqueId = e, name = e, type = 1, timing = 1, content = 1 }) });
            case "event/join":
            case "event/cohort/id":
                if ((error = CheckPlayer("uniqueId", out player)) != null) return error;
                if (!cohorts.TryGetValue(Get("eventUniqueId"), out var cohort)) return Fail("unknownEvent", "No such event.");
                if (endpoint == "event/join" && !cohort.Players.Contains(Get("uniqueId"))) cohort.Players.Add(Get("uniqueId"));
                if (!cohort.Players.Contains(Get("uniqueId"))) return Fail("notJoined", "The player has not joined the event.");
                return Ok(new { eventCohortUniqueId = cohort.UniqueId });
            case "event/cohort":
                if (!cohorts.TryGetValue(Get("eventUniqueId"), out cohort) || cohort.UniqueId != Get("eventCohortUniqueId")) return Fail("unknownCohort", "No such cohort.");
                return Ok(new { uniqueId = cohort.UniqueId, players = cohort.Players });
            case "event/participation/set":
                if ((error = CheckPlayer("playerUniqueId", out player)) != null) return error;
                if (!cohorts.ContainsKey(Get("eventUniqueId"))) return Fail("unknownEvent", "No such event.");
                participation[(Get("eventUniqueId"), Get("playerUniqueId"))] = (int.Parse(Get("value")), int.Parse(Get("dataType")), Get("data"));
                return Ok();
            case "event/participation/get":
                if (!participation.TryGetValue((Get("eventUniqueId"), Get("playerUniqueId")), out var entry)) return Fail("noParticipation", "No participation data.");
                return Ok(new { value = entry.value, dataType = entry.dataType, data = entry.data });
            default:
                status = 404;
                return Fail("unknownEndpoint", "No such endpoint: " + endpoint);
        }
    }
}
