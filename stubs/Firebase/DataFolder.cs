// Stand-in support shared by the Firebase stand-ins: the data folder (HFPS_DATA) and locked JSON files in it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase
{
    public static class DataFolder
    {
        public static string Path
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("HFPS_DATA");
                if (string.IsNullOrEmpty(p))
                    p = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HFPS-server");
                p = System.IO.Path.GetFullPath(p);
                Directory.CreateDirectory(p);
                return p;
            }
        }
    }

    internal static class Json
    {
        static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            DateTimeZoneHandling = DateTimeZoneHandling.Local,
            DateParseHandling = DateParseHandling.None
        });

        public static JToken ToToken(object o)
        {
            var t = o == null ? JValue.CreateNull() : o is JToken j ? j.DeepClone() : JToken.FromObject(o, Serializer);
            foreach (var v in (t as JContainer)?.DescendantsAndSelf().OfType<JValue>().ToList() ?? new List<JValue> { (JValue)t })
                if (v.Value is DateTime d) v.Value = d.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture);
                else if (v.Value is DateTimeOffset x) v.Value = x.UtcDateTime.ToString("o", CultureInfo.InvariantCulture);
            return t;
        }

        public static T ToObject<T>(JToken t) => t.ToObject<T>(Serializer);
    }

    internal static class JsonFile
    {
        public static (long, long) Stamp(string path)
        {
            var f = new FileInfo(path);
            return f.Exists ? (f.LastWriteTimeUtc.Ticks, f.Length) : (0L, 0L);
        }

        public static JObject Read(string path) => Retry(() => Load(path));

        public static void Update(string path, Action<JObject> change) => Retry(() =>
        {
            using (new FileStream(path + ".lock", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
            {
                var root = Load(path);
                change(root);
                File.WriteAllText(path + ".tmp", root.ToString(Formatting.Indented));
                if (File.Exists(path)) File.Replace(path + ".tmp", path, null);
                else File.Move(path + ".tmp", path);
            }
            return 0;
        });

        static JObject Load(string path)
        {
            if (!File.Exists(path)) return new JObject();
            using (var s = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (var r = new JsonTextReader(new StreamReader(s)) { DateParseHandling = DateParseHandling.None })
                return r.Read() ? JObject.Load(r) : new JObject();
        }

        static T Retry<T>(Func<T> f)
        {
            for (var i = 0; ; i++)
                try { return f(); }
                catch (Exception e) when (i < 200 && (e is IOException || e is JsonException || e is UnauthorizedAccessException))
                { Thread.Sleep(25); }
        }
    }
}
