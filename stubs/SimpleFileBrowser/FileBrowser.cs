// Stand-in for the SimpleFileBrowser file dialog (stubs/, not its maker's code), as FileManager drives it:
// one dialog at a time, kept open (title, folder, filters, save or load, and the two callbacks) until the
// host answers it with Pick(path), which calls the success callback, or Cancel(), which calls the cancel
// callback.
using System;
using System.IO;

namespace SimpleFileBrowser
{
    public static class FileBrowser
    {
        static string[] filters = new string[0];
        static Action<string> onSuccess;
        static Action onCancel;

        /// <summary>True while a dialog waits for the host's answer.</summary>
        public static bool IsOpen { get; private set; }

        /// <summary>True when the open dialog is a save dialog, false for a load dialog.</summary>
        public static bool IsSaveDialog { get; private set; }

        public static string Title { get; private set; }

        /// <summary>The folder the open dialog starts in (null when the caller gave none).</summary>
        public static string Folder { get; private set; }

        /// <summary>The extensions the open dialog shows, without dots.</summary>
        public static string[] Filters { get; private set; } = new string[0];

        /// <summary>The extensions (without dots) the next dialog shows.</summary>
        public static void SetFilters(string[] extensions)
        {
            filters = (string[])extensions.Clone();
        }

        /// <summary>Opens a load dialog; false (and nothing opened) while another dialog is open.</summary>
        public static bool ShowLoadDialog(Action<string> onSuccess, Action onCancel, string initialPath, string title)
        {
            return Open(false, onSuccess, onCancel, initialPath, title);
        }

        /// <summary>Opens a save dialog; false (and nothing opened) while another dialog is open.</summary>
        public static bool ShowSaveDialog(Action<string> onSuccess, Action onCancel, string initialPath, string title)
        {
            return Open(true, onSuccess, onCancel, initialPath, title);
        }

        static bool Open(bool save, Action<string> success, Action cancel, string initialPath, string title)
        {
            if (IsOpen) return false;
            IsOpen = true;
            IsSaveDialog = save;
            Title = title;
            Folder = initialPath;
            Filters = filters;
            onSuccess = success;
            onCancel = cancel;
            return true;
        }

        /// <summary>The host chooses `path` (a relative path is taken inside the dialog's folder): the dialog
        /// closes and its success callback gets the full path.</summary>
        public static void Pick(string path)
        {
            if (!IsOpen) throw new InvalidOperationException("no file dialog is open");
            string folder = Folder ?? Directory.GetCurrentDirectory();
            string chosen = Path.GetFullPath(Path.Combine(folder, path));
            Action<string> callback = onSuccess;
            Close();
            callback(chosen);
        }

        /// <summary>The host cancels the open dialog: it closes and its cancel callback runs.</summary>
        public static void Cancel()
        {
            if (!IsOpen) throw new InvalidOperationException("no file dialog is open");
            Action callback = onCancel;
            Close();
            callback();
        }

        static void Close()
        {
            IsOpen = false;
            onSuccess = null;
            onCancel = null;
        }
    }
}
