// Stand-in for Unity's upload and download handlers (stubs/, not Unity's code): UploadHandlerRaw holds the
// request body; DownloadHandlerBuffer receives the response body, read as bytes (data) or UTF-8 text (text).
using System.Text;

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        internal byte[] data;
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    public class DownloadHandler
    {
        byte[] bytes;

        public byte[] data
        {
            get { return bytes; }
            internal set { bytes = value; }
        }

        public string text
        {
            get { return bytes == null ? null : Encoding.UTF8.GetString(bytes); }
        }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
