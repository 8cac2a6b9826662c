// Stand-in for Firebase's cloud storage (stubs/, not its maker's code), as FirebaseManager calls it: a
// reference to a path that stores bytes and copies them into a local file, asynchronously. The bytes are
// the file storage/<path> under the Firebase folder (FirebaseFolder.Path).
using System.IO;
using System.Threading.Tasks;

namespace Firebase.Storage
{
    public class FirebaseStorage
    {
        public static FirebaseStorage DefaultInstance { get; } = new FirebaseStorage();

        public StorageReference GetReference(string path)
        {
            return new StorageReference(FirebaseFolder.File("storage", path));
        }
    }

    public class StorageReference
    {
        readonly string file;

        internal StorageReference(string file)
        {
            this.file = file;
        }

        public Task PutBytesAsync(byte[] bytes)
        {
            return Task.Run(() =>
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllBytes(file, bytes);
            });
        }

        /// <summary>Copies the stored bytes to localFile; the task fails when nothing is stored at the path.</summary>
        public Task GetFileAsync(string localFile)
        {
            return Task.Run(() =>
            {
                if (!File.Exists(file)) throw new FileNotFoundException("nothing stored at this path", file);
                string folder = Path.GetDirectoryName(Path.GetFullPath(localFile));
                Directory.CreateDirectory(folder);
                File.Copy(file, localFile, true);
            });
        }
    }
}
