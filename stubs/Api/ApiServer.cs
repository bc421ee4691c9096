// Stand-in for the app's web API (not to be had here): a small HttpListener server that keeps its
// accounts and tasks in memory and serves the rubriques of rubriques.json. Its addresses are the
// ones that the app's SharedData names under CALRORO_API.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;

namespace CalroRo.Api
{
    public class ApiServer
    {
        readonly HttpListener _listener = new HttpListener();
        readonly string _baseUri;
        readonly JsonNode _rubriques;
        readonly List<JsonObject> _clients = new List<JsonObject>();
        readonly Dictionary<string, string> _passwords = new Dictionary<string, string>();
        readonly SortedDictionary<int, JsonNode> _tasks = new SortedDictionary<int, JsonNode>();
        int _lastTaskId;

        public ApiServer(string baseUri)
        {
            _baseUri = baseUri;
            // Read once; the photos' addresses are made absolute on this server.
            _rubriques = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "rubriques.json")));
            foreach (var photo in _rubriques.AsArray().SelectMany(r => r["images"]["photo_rb"].AsArray()))
                photo["url"] = baseUri + (string)photo["url"];
            _listener.Prefixes.Add(baseUri);
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    var context = await _listener.GetContextAsync();
                    _ = Task.Run(() => Serve(context));
                }
            });
        }

        public void Stop() => _listener.Stop();

        void Serve(HttpListenerContext context)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath.Substring(new Uri(_baseUri).AbsolutePath.Length).TrimEnd('/').Split('/');
            var body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            var form = request.ContentType?.StartsWith("multipart/form-data") == true
                ? Multipart(body, request.ContentType) : HttpUtility.ParseQueryString(body);
            (int status, JsonNode answer) result;
            lock (_clients)
                result = Route(request.HttpMethod, path, form, body, request.Headers["Authorization"]);
            var bytes = Encoding.UTF8.GetBytes(result.answer.ToJsonString());
            context.Response.StatusCode = result.status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        (int, JsonNode) Route(string method, string[] path, NameValueCollection form, string body, string authorization)
        {
            var resource = path.Length > 1 && path[0] == "api" ? path[1] : "";
            var id = path.Length == 3 ? WebUtility.UrlDecode(path[2]) : null;
            switch ((method, resource, id != null))
            {
                case ("POST", "login", false):
                    var client = ByEmail(form["email"]);
                    return client != null && _passwords[(string)client["email"]] == form["password"]
                        ? (200, Answer(false, "Connexion réussie", client))
                        : (200, Answer(true, "Email ou mot de passe incorrect"));
                case ("POST", "register", false):
                    if (ByEmail(form["email"]) != null)
                        return (200, Answer(true, "Cet email est déjà utilisé"));
                    client = new JsonObject
                    {
                        ["client_id"] = (_clients.Count + 1).ToString(),
                        ["first_name"] = form["first_name"],
                        ["last_name"] = form["last_name"],
                        ["email"] = form["email"],
                        ["phone"] = form["phone"],
                        ["image"] = "",
                        ["api_key"] = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant(),
                    };
                    _clients.Add(client);
                    _passwords[form["email"]] = form["password"];
                    return (200, Answer(false, "Compte créé", client));
                case ("GET", "forgotpassword", true):
                    if (ByEmail(id) == null)
                        return (200, Answer(true, "Aucun compte pour cet email"));
                    var answer = Answer(false, "Un code de confirmation vous a été envoyé");
                    answer["code"] = RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
                    Console.WriteLine($"code for {id}: {answer["code"]}"); // the e-mail that the real API would send
                    return (200, answer);
                case ("POST", "updatepassword", false):
                    if (ByEmail(form["email"]) == null)
                        return (200, Answer(true, "Aucun compte pour cet email"));
                    _passwords[form["email"]] = form["password"];
                    return (200, Answer(false, "Votre mot de passe a été modifié"));
                case ("POST", "updateclient", false):
                case ("POST", "updatepicture", false):
                    client = _clients.FirstOrDefault(c => (string)c["client_id"] == form["id"]);
                    if (client == null)
                        return (200, Answer(true, "Client inconnu"));
                    if (resource == "updatepicture")
                    {
                        client["image"] = form["image"];
                        return (200, Answer(false, "Photo enregistrée"));
                    }
                    if (form["email"] != (string)client["email"] && ByEmail(form["email"]) != null)
                        return (200, Answer(true, "Cet email est déjà utilisé"));
                    _passwords[form["email"]] = _passwords[(string)client["email"]];
                    foreach (var key in new[] { "email", "phone", "last_name", "first_name" })
                        client[key] = form[key];
                    return (200, Answer(false, "Profil mis à jour"));
                case ("GET", "rubriques", false):
                    if (!_clients.Any(c => (string)c["api_key"] == authorization))
                        return (401, Answer(true, "Clé d'API invalide"));
                    return (200, new JsonObject { ["rubriques"] = _rubriques.DeepClone() });
                case ("GET", "tasks", false):
                    return (200, new JsonArray(_tasks.Values.Select(t => t.DeepClone()).ToArray()));
                case ("POST", "tasks", false):
                    var task = JsonNode.Parse(body);
                    task["Id"] = ++_lastTaskId;
                    task["CreatedAt"] = DateTime.UtcNow;
                    _tasks[_lastTaskId] = task;
                    return (201, task.DeepClone());
                case ("PUT", "tasks", true):
                case ("DELETE", "tasks", true):
                    if (!int.TryParse(id, out var taskId) || !_tasks.TryGetValue(taskId, out var old))
                        return (404, Answer(true, "Tâche inconnue"));
                    if (method == "DELETE")
                    {
                        _tasks.Remove(taskId);
                        return (200, Answer(false, "Tâche supprimée"));
                    }
                    task = JsonNode.Parse(body);
                    task["Id"] = taskId;
                    task["CreatedAt"] = old["CreatedAt"].DeepClone();
                    _tasks[taskId] = task;
                    return (200, task.DeepClone());
                default:
                    return (404, Answer(true, "Adresse inconnue"));
            }
        }

        JsonObject ByEmail(string email) => _clients.FirstOrDefault(c => (string)c["email"] == email);

        static JsonObject Answer(bool error, string message, JsonObject client = null)
        {
            var answer = new JsonObject { ["error"] = error, ["message"] = message };
            if (client != null)
                answer["client"] = client.DeepClone();
            return answer;
        }

        // The text fields of a multipart/form-data body.
        static NameValueCollection Multipart(string body, string contentType)
        {
            var fields = new NameValueCollection();
            var boundary = "--" + contentType.Split("boundary=")[1].Trim('"');
            foreach (var part in body.Split(boundary))
            {
                var name = Regex.Match(part, "name=\"?([^\";\r\n]+)\"?");
                var start = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (name.Success && start >= 0)
                    fields[name.Groups[1].Value] = part.Substring(start + 4).TrimEnd('\r', '\n');
            }
            return fields;
        }
    }
}
