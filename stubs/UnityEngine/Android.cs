// Stand-in for Unity's Android Permission (stubs/, not Unity's code): a stand-in device on which a
// permission counts as granted once it was requested.
using System.Collections.Generic;

namespace UnityEngine.Android
{
    public struct Permission
    {
        public const string ExternalStorageRead = "android.permission.READ_EXTERNAL_STORAGE";
        public const string ExternalStorageWrite = "android.permission.WRITE_EXTERNAL_STORAGE";

        static readonly HashSet<string> granted = new HashSet<string>();

        // The permissions requested so far (each is granted).
        public static IReadOnlyCollection<string> requested { get { return granted; } }

        public static bool HasUserAuthorizedPermission(string permission) { return granted.Contains(permission); }

        public static void RequestUserPermission(string permission) { granted.Add(permission); }
    }
}
