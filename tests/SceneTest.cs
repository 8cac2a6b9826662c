using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: fresh temporary folders for the Application paths and Firebase, the host set up once
/// (scenes, prefabs, the web service on a free port), a fresh scene, and the script errors it logs.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected static readonly string Root = Path.Combine(Path.GetTempPath(), "blockbuilder-tests-" + Environment.ProcessId);
    protected static string Persistent { get { return Path.Combine(Root, "persistent"); } }
    protected static string Streaming { get { return Path.Combine(Root, "streaming"); } }
    protected static string FirebaseDir { get { return Path.Combine(Root, "firebase"); } }
    protected readonly List<string> Errors = new List<string>();

    protected SceneTest(int scene = 1)
    {
        if (Directory.Exists(Root)) Directory.Delete(Root, true);
        Environment.SetEnvironmentVariable("BLOCKBUILDER_PERSISTENT_DATA", Persistent);
        Environment.SetEnvironmentVariable("BLOCKBUILDER_DATA", Path.Combine(Root, "data"));
        Environment.SetEnvironmentVariable("BLOCKBUILDER_STREAMING_ASSETS", Streaming);
        Environment.SetEnvironmentVariable("BLOCKBUILDER_FIREBASE", FirebaseDir);
        Directory.CreateDirectory(Path.Combine(Streaming, "myblocks"));
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "myblocks")))
        {
            File.Copy(file, Path.Combine(Streaming, "myblocks", Path.GetFileName(file)));
        }
        Host.Setup();
        if (SimpleFileBrowser.FileBrowser.IsOpen) SimpleFileBrowser.FileBrowser.Cancel();
        Engine.Reset();
        Application.logMessageReceived += Collect;
        Engine.LoadScene(scene);
        Host.Frames(1);
    }

    void Collect(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception || type == LogType.Error) Errors.Add(condition + "\n" + stackTrace);
    }

    public void Dispose() { Application.logMessageReceived -= Collect; }

    protected static string Run(string command) { return Host.Run(command); }

    protected static GameObject Find(string name) { return Host.FindNamed(name); }

    /// <summary>Runs frames (real time passes too) until the condition holds or the seconds are up.</summary>
    protected static bool WaitFor(Func<bool> condition, float seconds = 5f)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!condition())
        {
            if (DateTime.Now > end) return false;
            Run("wait 0.05");
        }
        return true;
    }
}
