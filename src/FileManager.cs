using System;
using System.IO;
using SimpleFileBrowser;

/// <summary>
/// Opens the file dialog to load or save a file and hands the chosen file to the caller. A null
/// callback is skipped.
/// </summary>
public static class FileManager
{
    [Serializable]
    public class FileSaveData
    {
        public string filePath;         // the chosen file
        public string fileName;         // its name with the extension
        public int category;
        public bool saveDatabase;       // also send it to the database (Save's argument)
    }

    /// <summary>
    /// Shows only files with the given extensions, starting in initialPath. While another dialog is
    /// open none is shown and onCancel runs, so the caller can turn its buttons back on.
    /// </summary>
    public static void Load(string title, string[] extensions, string initialPath, Action<string> onSuccess, Action onCancel)
    {
        FileBrowser.SetFilters(extensions);
        bool shown = FileBrowser.ShowLoadDialog(path =>
        {
            if (onSuccess != null) onSuccess(path);
        }, () =>
        {
            if (onCancel != null) onCancel();
        }, initialPath, title);

        if (!shown && onCancel != null) onCancel();
    }

    /// <summary>
    /// A chosen name without an extension gets "." + extension. The callback receives the file, its
    /// name and saveDatabase.
    /// </summary>
    public static void Save(string title, string extension, string initialPath, bool saveDatabase, Action<FileSaveData> onSuccess, Action onCancel)
    {
        FileBrowser.SetFilters(new string[] { extension });
        bool shown = FileBrowser.ShowSaveDialog(path =>
        {
            if (Path.GetExtension(path) == "") path += "." + extension;

            FileSaveData data = new FileSaveData();
            data.filePath = path;
            data.fileName = Path.GetFileName(path);
            data.saveDatabase = saveDatabase;

            if (onSuccess != null) onSuccess(data);
        }, () =>
        {
            if (onCancel != null) onCancel();
        }, initialPath, title);

        if (!shown && onCancel != null) onCancel();
    }
}
