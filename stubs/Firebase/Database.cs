// Stand-in for Firebase.Database: a JSON tree kept in <data>/database.json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Firebase.Database.Query;
using Newtonsoft.Json.Linq;

namespace Firebase.Database
{
    public class FirebaseClient
    {
        /// <summary>
        /// The URL is ignored; the real client sends its requests there.
        /// </summary>
        public FirebaseClient(string baseUrl) { }
        public ChildQuery Child(string name) => new ChildQuery(new string[0]).Child(name);
    }

    public class FirebaseObject<T>
    {
        public FirebaseObject(string key, T obj) { Key = key; Object = obj; }
        public string Key { get; }
        public T Object { get; }
    }
}

namespace Firebase.Database.Query
{
    public class ChildQuery
    {
        const string Chars = "-0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ_abcdefghijklmnopqrstuvwxyz";
        static readonly Random Rng = new Random();
        static long last;
        readonly string[] path;

        internal ChildQuery(string[] path) => this.path = path;

        public ChildQuery Child(string name) =>
            new ChildQuery(path.Concat(name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)).ToArray());

        static string File => System.IO.Path.Combine(DataFolder.Path, "database.json");

        public Task<IReadOnlyCollection<FirebaseObject<T>>> OnceAsync<T>() => Task.Run(() =>
        {
            JToken node = JsonFile.Read(File);
            foreach (var s in path) node = (node as JObject)?[s];
            return (IReadOnlyCollection<FirebaseObject<T>>)((node as JObject)?.Properties()
                .Select(p => new FirebaseObject<T>(p.Name, Json.ToObject<T>(p.Value))).ToList()
                ?? new List<FirebaseObject<T>>());
        });

        /// <summary>
        /// generateKeyOffline is ignored and keys are always made here, while the real client gets
        /// one from the server when it is false.
        /// </summary>
        public Task<FirebaseObject<T>> PostAsync<T>(T obj, bool generateKeyOffline = true) => Task.Run(() =>
        {
            var key = NewKey();
            Set(path.Concat(new[] { key }).ToArray(), Json.ToToken(obj));
            return new FirebaseObject<T>(key, obj);
        });

        public Task PutAsync<T>(T obj) => Task.Run(() => Set(path, Json.ToToken(obj)));

        public Task DeleteAsync() => Task.Run(() => Set(path, null));

        static void Set(string[] at, JToken value) => JsonFile.Update(File, root =>
        {
            var parent = root;
            foreach (var s in at.Take(at.Length - 1))
            {
                if (!(parent[s] is JObject next)) { if (value == null) return; parent[s] = next = new JObject(); }
                parent = next;
            }
            if (value == null || value.Type == JTokenType.Null) parent.Remove(at.Last());
            else parent[at.Last()] = value;
        });

        static string NewKey()
        {
            long t;
            // Nine characters come from the shifted time and eleven are random; Firebase push IDs
            // use eight and twelve.
            lock (Rng) t = last = Math.Max(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() << 12, last + 1);
            var c = new char[20];
            for (var i = 8; i >= 0; i--, t >>= 6) c[i] = Chars[(int)(t & 63)];
            lock (Rng) for (var i = 9; i < 20; i++) c[i] = Chars[Rng.Next(64)];
            return new string(c);
        }
    }
}
