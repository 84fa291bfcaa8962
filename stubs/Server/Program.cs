// Stand-in for the password server, which can't be had here: it answers the calls that the client's
// CliApiWrapper makes, from the users and vaults of data.json beside it, and keeps tokens, the selected
// vault and changed credentials in memory. Start: dotnet run --project stubs/Server -- http://127.0.0.1:5080/
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace Server
{
    public class Program
    {
        private static readonly JsonSerializerOptions Json = new JsonSerializerOptions(JsonSerializerDefaults.Web);
        private static readonly Dictionary<Guid, Session> Sessions = new Dictionary<Guid, Session>();
        private static Data data;

        public static void Main(string[] args)
        {
            data = JsonSerializer.Deserialize<Data>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")), Json);

            var listener = new HttpListener();
            listener.Prefixes.Add(args[0]);
            listener.Start();
            Console.WriteLine("Server stand-in listening on " + args[0]);

            while (true)
            {
                var context = listener.GetContext();
                var answer = JsonSerializer.SerializeToUtf8Bytes(Handle(context.Request), Json);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(answer);
                context.Response.Close();
            }
        }

        private static object Handle(HttpListenerRequest request)
        {
            var body = new StreamReader(request.InputStream).ReadToEnd();
            var path = request.Url.AbsolutePath.Trim('/').Split('/');
            var call = request.HttpMethod + " " + string.Join("/", path.Skip(1).Select(p => Guid.TryParse(p, out _) ? "{id}" : p));
            Guid.TryParse(path.Length > 2 ? path[2] : null, out var id);

            if (call == "POST login")
                return Login(JsonSerializer.Deserialize<Entry>(body, Json));

            if (!Guid.TryParse(request.Headers["tokenId"], out var tokenId) || !Sessions.TryGetValue(tokenId, out var session))
                return new { result = 2 };

            var entry = session.Vault.Entries.FirstOrDefault(e => e.Id == id);

            switch (call)
            {
                case "POST logout":
                    Sessions.Remove(tokenId);
                    return Ok();
                case "PUT vault/{id}":
                    var vault = data.Vaults.FirstOrDefault(v => v.Id == id);
                    if (vault == null)
                        return Error("Unknown vault.");
                    session.Vault = vault;
                    return Ok();
                case "GET entries/{id}/credentials":
                    return entry == null ? Error("Unknown entry.") : Ok(new { entry.UserName, password = Encrypt(entry.Password, session.Key) });
                case "PUT entries/{id}/credentials":
                    if (entry == null)
                        return Error("Unknown entry.");
                    var credentials = JsonSerializer.Deserialize<Entry>(body, Json);
                    entry.UserName = credentials.UserName;
                    entry.Password = Decrypt(credentials.Password, session.Key);
                    return Ok();
                default:
                    return Error("Unknown call: " + call);
            }
        }

        private static object Login(Entry credentials)
        {
            var user = data.Users.FirstOrDefault(u => u.UserName == credentials.UserName && u.Password == credentials.Password);
            if (user == null)
                return Error("Wrong user name or password.");

            var tokenId = Guid.NewGuid();
            var key = RandomNumberGenerator.GetBytes(32);
            Sessions[tokenId] = new Session { Key = key, Vault = data.Vaults.First(v => v.Id == Guid.Empty) };

            return Ok(new { tokenId, sessionKey = key, user.UserID });
        }

        private static object Ok(object value = null) => new { result = 0, data = value };

        private static object Error(string message) => new { result = 1, errorMessage = message };

        // AES-CBC under the session key, a random 16-byte IV before the cipher text, as hex.
        private static string Encrypt(string text, byte[] key)
        {
            using var aes = Aes.Create();
            aes.Key = key;
            return Convert.ToHexString(aes.IV.Concat(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV)).ToArray());
        }

        private static string Decrypt(string hex, byte[] key)
        {
            var bytes = Convert.FromHexString(hex);
            using var aes = Aes.Create();
            aes.Key = key;
            return Encoding.UTF8.GetString(aes.DecryptCbc(bytes.AsSpan(16), bytes.AsSpan(0, 16)));
        }

        private class Data
        {
            public List<User> Users { get; set; }

            public List<Vault> Vaults { get; set; }
        }

        private class User
        {
            public string UserName { get; set; }

            public string Password { get; set; }

            public string UserID { get; set; }
        }

        private class Vault
        {
            public Guid Id { get; set; }

            public List<Entry> Entries { get; set; }
        }

        private class Entry
        {
            public Guid Id { get; set; }

            public string UserName { get; set; }

            public string Password { get; set; }
        }

        private class Session
        {
            public byte[] Key { get; set; }

            public Vault Vault { get; set; }
        }
    }
}
