// Stand-in for Plugin.CloudFirestore: a document store kept in one JSON file under the data folder.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Firebase;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.CloudFirestore.Attributes;

namespace Plugin.CloudFirestore.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IdAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ServerTimestampAttribute : Attribute
    {
        public bool CanReplace { get; set; } = true;
    }
}

namespace Plugin.CloudFirestore.Extensions
{
    public static class QueryExtensions
    {
        public static IObservable<IDocumentChange> ObserveAdded(this Query query) => query.Observe(true);
        public static IObservable<IDocumentChange> ObserveModified(this Query query) => query.Observe(false);
    }
}

namespace Plugin.CloudFirestore
{
    public delegate void CompletionHandler(Exception error);

    public class FirestoreSettings
    {
        /// <summary>
        /// Setting this has no effect in this stub; in Firestore it decides whether stored
        /// timestamps come back from snapshots as Timestamp values or as dates.
        /// </summary>
        public bool AreTimestampsInSnapshotsEnabled { get; set; }
    }

    public interface IDocumentSnapshot
    {
        string Id { get; }
        T ToObject<T>();
    }

    public interface IQuerySnapshot
    {
        IEnumerable<IDocumentSnapshot> Documents { get; }
        IEnumerable<T> ToObjects<T>();
    }

    public interface IDocumentChange
    {
        IDocumentSnapshot Document { get; }
        int NewIndex { get; }
    }

    public static class CrossCloudFirestore
    {
        public static CloudFirestore Current { get; } = new CloudFirestore();
    }

    public sealed class CloudFirestore
    {
        static readonly ConcurrentDictionary<string, Firestore> Stores = new ConcurrentDictionary<string, Firestore>();
        /// <summary>
        /// Each data folder gets its own store in its firestore.json file, whereas Firestore's
        /// instance works against the app's Firebase project.
        /// </summary>
        public Firestore Instance => Stores.GetOrAdd(DataFolder.Path, p => new Firestore(p));
    }

    public sealed class Firestore
    {
        readonly string file;
        readonly object cacheGate = new object();
        readonly List<Listener> listeners = new List<Listener>();
        JObject data = new JObject();
        (long, long) stamp, polled;
        Timer timer;

        internal Firestore(string folder) => file = System.IO.Path.Combine(folder, "firestore.json");

        public FirestoreSettings FirestoreSettings { get; set; } = new FirestoreSettings();

        public CollectionReference GetCollection(string path) => new CollectionReference(this, path);

        internal JObject Load()
        {
            lock (cacheGate)
            {
                var s = JsonFile.Stamp(file);
                if (s != stamp) { data = JsonFile.Read(file); stamp = s; }
                return data;
            }
        }

        internal void Write(string collection, string id, JObject doc)
        {
            JsonFile.Update(file, root =>
            {
                if (!(root[collection] is JObject c)) root[collection] = c = new JObject();
                c[id] = doc;
            });
            Notify();
        }

        internal IDisposable Listen(Query query, bool added, IObserver<IDocumentChange> observer)
        {
            var l = new Listener(query, added, observer);
            lock (listeners)
            {
                listeners.Add(l);
                // Changes are found by checking the file's write time and length every 300 ms, so
                // a change made outside this process shows up only on a poll, while Firestore
                // pushes changes from its servers.
                if (timer == null) { polled = JsonFile.Stamp(file); timer = new Timer(_ => Poll(), null, 300, 300); }
            }
            l.Kick();
            return Disposable.Create(() =>
            {
                l.Stopped = true;
                lock (listeners)
                    if (listeners.Remove(l) && listeners.Count == 0) { timer.Dispose(); timer = null; }
            });
        }

        void Poll()
        {
            lock (listeners)
            {
                var s = JsonFile.Stamp(file);
                if (s == polled) return;
                polled = s;
            }
            Notify();
        }

        void Notify()
        {
            Listener[] all;
            lock (listeners) all = listeners.ToArray();
            foreach (var l in all) l.Kick();
        }
    }

    public class Query
    {
        internal readonly Firestore Store;
        internal readonly string Name;
        readonly Func<JObject, bool>[] filters;
        readonly (string Field, bool Desc)[] orders;

        internal Query(Firestore store, string name, Func<JObject, bool>[] filters, (string, bool)[] orders)
        {
            Store = store; Name = name; this.filters = filters; this.orders = orders;
        }

        Query Where(string field, object value, Func<int, bool> ok)
        {
            var v = Json.ToToken(value);
            Func<JObject, bool> f = d => d.TryGetValue(field, out var x) && Values.Rank(x) == Values.Rank(v) && ok(Values.Compare(x, v));
            return new Query(Store, Name, filters.Concat(new[] { f }).ToArray(), orders);
        }

        public Query WhereEqualsTo(string field, object value) => Where(field, value, c => c == 0);
        public Query WhereLessThan(string field, object value) => Where(field, value, c => c < 0);
        public Query WhereGreaterThanOrEqualsTo(string field, object value) => Where(field, value, c => c >= 0);

        public Query OrderBy(string field, bool descending) =>
            new Query(Store, Name, filters, orders.Concat(new[] { (field, descending) }).ToArray());

        public Task<IQuerySnapshot> GetDocumentsAsync() => Task.Run(() => (IQuerySnapshot)new QuerySnapshot(Run()));

        internal IObservable<IDocumentChange> Observe(bool added) =>
            Observable.Create<IDocumentChange>(o => Store.Listen(this, added, o));

        internal List<DocumentSnapshot> Run()
        {
            var docs = (Store.Load()[Name] as JObject)?.Properties()
                .Where(p => p.Value is JObject d && filters.All(f => f(d)))
                .Select(p => new DocumentSnapshot(p.Name, (JObject)p.Value)) ?? Enumerable.Empty<DocumentSnapshot>();
            // Documents that tie on every order field, and all documents when no order is set,
            // keep the file's order; Firestore orders them by document ID.
            return docs.OrderBy(d => d.Data, Comparer<JObject>.Create((a, b) =>
            {
                foreach (var (field, desc) in orders)
                {
                    var c = Values.Compare(a[field], b[field]);
                    if (c != 0) return desc ? -c : c;
                }
                return 0;
            })).ToList();
        }
    }

    public sealed class CollectionReference : Query
    {
        internal CollectionReference(Firestore store, string name)
            : base(store, name, new Func<JObject, bool>[0], new (string, bool)[0]) { }

        public void AddDocument(object data, CompletionHandler handler)
        {
            Exception error = null;
            // The ID is the first 20 hex digits of a new GUID; Firestore's own IDs are 20
            // characters of letters and digits.
            try { Store.Write(Name, Guid.NewGuid().ToString("N").Substring(0, 20), DocumentSnapshot.Encode(data)); }
            catch (Exception e) { error = e; }
            Task.Run(() => handler?.Invoke(error));
        }
    }

    internal sealed class DocumentSnapshot : IDocumentSnapshot
    {
        public DocumentSnapshot(string id, JObject data) { Id = id; Data = data; }
        public string Id { get; }
        public JObject Data { get; }

        public T ToObject<T>()
        {
            var o = Json.ToObject<T>(Data);
            foreach (var p in typeof(T).GetProperties())
                if (p.IsDefined(typeof(IdAttribute), true) && p.CanWrite && p.PropertyType == typeof(string)) p.SetValue(o, Id);
            return o;
        }

        public static JObject Encode(object data)
        {
            var o = (JObject)Json.ToToken(data);
            foreach (var p in data.GetType().GetProperties())
            {
                if (p.IsDefined(typeof(IdAttribute), true)) o.Remove(p.Name);
                var ts = p.GetCustomAttribute<ServerTimestampAttribute>(true);
                if (ts == null) continue;
                var v = p.GetValue(data);
                // The time comes from this machine's clock when the document is encoded, whereas
                // Firestore sets the timestamp on its server when the write arrives.
                if (ts.CanReplace || v == null || v.Equals(default(DateTime))) o[p.Name] = Json.ToToken(DateTime.UtcNow);
            }
            return o;
        }
    }

    internal sealed class QuerySnapshot : IQuerySnapshot
    {
        readonly List<DocumentSnapshot> docs;
        public QuerySnapshot(List<DocumentSnapshot> docs) => this.docs = docs;
        public IEnumerable<IDocumentSnapshot> Documents => docs;
        public IEnumerable<T> ToObjects<T>() => docs.Select(d => d.ToObject<T>()).ToList();
    }

    internal sealed class DocumentChange : IDocumentChange
    {
        public DocumentChange(IDocumentSnapshot doc, int index) { Document = doc; NewIndex = index; }
        public IDocumentSnapshot Document { get; }
        public int NewIndex { get; }
    }

    internal sealed class Listener
    {
        readonly Query query;
        readonly bool added;
        readonly IObserver<IDocumentChange> observer;
        readonly Dictionary<string, string> seen = new Dictionary<string, string>();
        Task tail = Task.CompletedTask;
        internal volatile bool Stopped;

        public Listener(Query query, bool added, IObserver<IDocumentChange> observer)
        {
            this.query = query; this.added = added; this.observer = observer;
        }

        public void Kick()
        {
            lock (this) tail = tail.ContinueWith(_ => Diff(), TaskScheduler.Default);
        }

        void Diff()
        {
            if (Stopped) return;
            List<DocumentSnapshot> docs;
            try { docs = query.Run(); } catch { return; }
            var ids = new HashSet<string>(docs.Select(d => d.Id));
            foreach (var gone in seen.Keys.Where(k => !ids.Contains(k)).ToList()) seen.Remove(gone);
            for (var i = 0; i < docs.Count; i++)
            {
                var json = docs[i].Data.ToString(Formatting.None);
                var isNew = !seen.TryGetValue(docs[i].Id, out var old);
                seen[docs[i].Id] = json;
                if ((added ? isNew : !isNew && old != json) && !Stopped)
                    try { observer.OnNext(new DocumentChange(docs[i], i)); } catch { }
            }
        }
    }

    internal static class Values
    {
        static readonly Regex IsoDate = new Regex(@"^\d{4}-\d\d-\d\dT\d\d:\d\d");

        static bool Date(JToken t, out DateTime utc)
        {
            utc = default;
            if (t.Type == JTokenType.Date) { utc = ((DateTime)t).ToUniversalTime(); return true; }
            if (t.Type != JTokenType.String || !IsoDate.IsMatch((string)t)
                || !DateTime.TryParse((string)t, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var d)) return false;
            utc = d.ToUniversalTime();
            return true;
        }

        public static int Rank(JToken t)
        {
            if (t == null || t.Type == JTokenType.Null || t.Type == JTokenType.Undefined) return 0;
            if (t.Type == JTokenType.Boolean) return 1;
            if (t.Type == JTokenType.Integer || t.Type == JTokenType.Float) return 2;
            if (Date(t, out _)) return 3;
            return t.Type == JTokenType.String ? 4 : 5;
        }

        public static int Compare(JToken a, JToken b)
        {
            int ra = Rank(a), rb = Rank(b);
            if (ra != rb) return ra.CompareTo(rb);
            switch (ra)
            {
                case 0: return 0;
                case 1: return ((bool)a).CompareTo((bool)b);
                case 2: return ((double)a).CompareTo((double)b);
                case 3: Date(a, out var da); Date(b, out var db); return da.CompareTo(db);
                case 4: return string.CompareOrdinal((string)a, (string)b);
                default: return string.CompareOrdinal(a.ToString(Formatting.None), b.ToString(Formatting.None));
            }
        }
    }
}
