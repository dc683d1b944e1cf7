// Stand-in for the game's PHP server (not rebuilt). Each action a job posts is answered from one file
// under actions/, named after the URL's path (index.php/Controller/action -> actions/Controller/action.json),
// in the shape the client's handler reads. "{{field}}" in a file is replaced by that field of the request (in plain, where the client encrypted it).
// "{{>name}}" is replaced by the members of actions/_parts/name.json (a JSON object, its outer braces dropped),
// so one answer part serves many actions: e.g. every battle's fight record, {"state": "1", {{>fight}}, "exp": "30"}.
// A part's name may hold a field of the request and a part may splice parts: {{>wp/{{wpId}}}} is the item the request names,
// from the item table actions/_parts/wp/<item id>.json (the item with its shop prices and the player's stack of it after
// a purchase: the default bag's 3 stamina potions and 3 bought, one more of any other), _parts/uwp/<the player's item id>
// splices the item it is; a part that does not exist answers an HTTP error.
// Any other URL is a download: actions/<host>/<path>, sent as it is.
// "action.after-other.json" answers the first "action" posted after "other" instead (a room's poll after "ready").
// An optional action.headers file holds response headers, one "Name: value" a line.
// An action with no file is answered as an HTTP error, so the client shows its own failure message.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace GameServer
{
    public class Response
    {
        public int Status;
        public string Reason = "";
        public byte[] Body = new byte[0];
        public Dictionary<string, string> Headers = new Dictionary<string, string>();
    }

    public static class Server
    {
        /// <summary>Folder of the answer files: $GAME_SERVER_DATA, else actions/ beside the program.</summary>
        public static string Root = Environment.GetEnvironmentVariable("GAME_SERVER_DATA") ?? Path.Combine(AppContext.BaseDirectory, "GameServer");
        /// <summary>A folder searched before Root ($GAME_SERVER_OVERLAY): a run's own answers, e.g. a test's.</summary>
        public static string Overlay = Environment.GetEnvironmentVariable("GAME_SERVER_OVERLAY");
        /// <summary>Every request, for a run or a test to read: "METHOD action field=value&amp;...".</summary>
        public static readonly List<string> Log = new List<string>();

        public static Response Handle(string method, string url, byte[] body, IDictionary<string, string> headers)
        {
            int q = url.IndexOf('?');
            string query = q >= 0 ? url.Substring(q + 1) : "";
            string path = q >= 0 ? url.Substring(0, q) : url;
            string form = body != null ? Encoding.UTF8.GetString(body) : "";
            var fields = Parse(query).Concat(Parse(form)).GroupBy(kv => kv.Key).ToDictionary(g => g.Key, g => g.Last().Value);
            int i = path.IndexOf("index.php/");
            string action = i >= 0 ? path.Substring(i + "index.php/".Length) : path.Substring(path.IndexOf("://") + 3);
            Log.Add(method + " " + action + " " + string.Join("&", fields.Where(kv => kv.Key != "sign" && kv.Key != "signId").Select(kv => kv.Key + "=" + kv.Value)));
            string name = action + (i >= 0 ? ".json" : "");
            string file = Overlay != null && File.Exists(Path.Combine(Overlay, name)) ? Path.Combine(Overlay, name) : Path.Combine(Root, name);
            // "<action>.after-<other>.json": the answer to the first <action> posted after <other>, e.g. a room's poll after "ready"
            for (int k = Log.Count - 2; k >= 0 && i >= 0; k--)
            {
                string other = Log[k].Split(' ')[1], after = action + ".after-" + other.Substring(other.LastIndexOf('/') + 1) + ".json";
                if (other == action) break;
                string af = Overlay != null && File.Exists(Path.Combine(Overlay, after)) ? Path.Combine(Overlay, after) : Path.Combine(Root, after);
                if (File.Exists(af)) { file = af; break; }
            }
            if (action == "" || !File.Exists(file))
                return new Response { Status = 404, Reason = "Not Found" };
            if (i < 0) return new Response { Status = 200, Reason = "OK", Body = File.ReadAllBytes(file) };
            headers.TryGetValue("Cookie", out string cookie);
            Func<string, string> field = k => fields.TryGetValue(k, out string v) ? Plain(v, cookie) : "";
            string text;
            try { text = Parts(File.ReadAllText(file), field); }
            catch (IOException) { return new Response { Status = 404, Reason = "Not Found" }; }   // a part the request names that does not exist
            text = Regex.Replace(text, @"\{\{(\w+)\}\}", m => field(m.Groups[1].Value).Replace("\\", "\\\\").Replace("\"", "\\\""));
            var r = new Response { Status = 200, Reason = "OK", Body = Encoding.UTF8.GetBytes(text) };
            string hf = Path.ChangeExtension(file, ".headers");
            if (File.Exists(hf))
                foreach (string line in File.ReadAllLines(hf))
                {
                    int c = line.IndexOf(':');
                    if (c > 0) r.Headers[line.Substring(0, c).Trim()] = line.Substring(c + 1).Trim();
                }
            return r;
        }

        /// <summary>A field the client encrypted with its session key (the last 16 characters of the cookie the server set), read in plain; else as sent.</summary>
        static string Plain(string v, string cookie)
        {
            if (cookie == null || cookie.Length < 16) return v;
            try
            {
                using var aes = Aes.Create();
                aes.Key = Encoding.UTF8.GetBytes(cookie.Substring(cookie.Length - 16));
                aes.IV = Encoding.UTF8.GetBytes("CHANGE_ME_16CHAR");
                return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(v), aes.IV));
            }
            catch (Exception) { return v; }
        }

        /// <summary>Splices the parts a text names, "{{>name}}" or "{{>name{{field}}}}" (the part named by a field of the request), and the parts they name.</summary>
        static string Parts(string text, Func<string, string> field)
        {
            return Regex.Replace(text, @"\{\{>([\w/]*)(?:\{\{(\w+)\}\})?\}\}", m => Parts(Part(m.Groups[1].Value + (m.Groups[2].Success ? field(m.Groups[2].Value) : "")), field));
        }

        static string Part(string name)
        {
            if (!Regex.IsMatch(name, @"^[\w/]+$")) throw new FileNotFoundException(name);
            string f = Path.Combine("_parts", name + ".json");
            string t = File.ReadAllText(Overlay != null && File.Exists(Path.Combine(Overlay, f)) ? Path.Combine(Overlay, f) : Path.Combine(Root, f)).Trim();
            return t.Substring(1, t.Length - 2);
        }

        static IEnumerable<KeyValuePair<string, string>> Parse(string s)
        {
            foreach (string p in s.Split('&'))
            {
                if (p == "") continue;
                int e = p.IndexOf('=');
                string k = e >= 0 ? p.Substring(0, e) : p, v = e >= 0 ? p.Substring(e + 1) : "";
                yield return new KeyValuePair<string, string>(Unescape(k), Unescape(v));
            }
        }
        static string Unescape(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }
    }
}
