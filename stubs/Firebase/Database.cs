// Stand-in for Firebase's realtime database (stubs/, not its maker's code), as FirebaseManager calls it:
// a reference to a path whose value is a JSON text, written and read asynchronously. Each value is the
// file db/<path>.json under the Firebase folder (FirebaseFolder.Path, from the BLOCKBUILDER_FIREBASE
// environment variable, default ~/.blockbuilder/firebase).
using System;
using System.IO;
using System.Threading.Tasks;

namespace Firebase
{
    /// <summary>The folder that holds the stand-in's database values and stored files.</summary>
    public static class FirebaseFolder
    {
        /// <summary>BLOCKBUILDER_FIREBASE (default ~/.blockbuilder/firebase), read at each use.</summary>
        public static string Path
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("BLOCKBUILDER_FIREBASE");
                if (string.IsNullOrEmpty(path))
                {
                    path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".blockbuilder", "firebase");
                }
                return path;
            }
        }

        internal static string File(string area, string path)
        {
            return System.IO.Path.Combine(Path, area, path.Trim('/'));
        }
    }
}

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();

        public DatabaseReference GetReference(string path)
        {
            return new DatabaseReference(FirebaseFolder.File("db", path) + ".json");
        }
    }

    public class DatabaseReference
    {
        readonly string file;

        internal DatabaseReference(string file)
        {
            this.file = file;
        }

        public Task SetRawJsonValueAsync(string json)
        {
            return Task.Run(() =>
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, json);
            });
        }

        public Task<DataSnapshot> GetValueAsync()
        {
            return Task.Run(() =>
            {
                if (!File.Exists(file)) return new DataSnapshot(null);
                return new DataSnapshot(File.ReadAllText(file));
            });
        }
    }

    public class DataSnapshot
    {
        readonly string json;

        internal DataSnapshot(string json)
        {
            this.json = json;
        }

        public bool Exists { get { return json != null; } }

        public string GetRawJsonValue()
        {
            return json;
        }
    }
}
