using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Boots the real scenes through the host's scene setup, with PlayerPrefs in a temporary folder and the
/// game server running in-process at the address of DatabaseHandler's settings.
/// </summary>
public static class Boot {
    static GameServer.Server server;
    static string prefs;

    /// <summary>A first start on an empty save (or a restart on the same save); runs the 2 s the host runs.
    /// scene: the scene opened first (the phone opens Loader).</summary>
    public static void Start(bool sameSave = false, string scene = "Loader") {
        if (server == null) {
            server = new GameServer.Server();
            var url = (string)Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Settings", "DatabaseHandler.json")))["serverUrl"];
            try { server.Start(url); } catch (Exception) { }   // already served
        }
        if (!sameSave || prefs == null) prefs = Directory.CreateTempSubdirectory("prefs").FullName;
        Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", prefs);
        // A new app: Purchaser's static store connection outlives Engine.Reset but not a real app.
        foreach (var f in new[] { "m_StoreController", "m_StoreExtensionProvider" })
            typeof(CompleteProject.Purchaser).GetField(f, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Engine.Run(2f);
    }

    /// <summary>A save whose tutorial is done: the game opens on the main menu.</summary>
    public static void ToMainMenu() {
        Start();
        TutorialManager.Instance.state = TutorialManager.State.Done;
        GameSettings.Instance.SaveAll();
        PlayerPrefs.Save();
        Start(sameSave: true);
        Engine.Run(1f);
    }

    /// <summary>Runs host commands, one a line, and returns what they printed.</summary>
    public static string Run(params string[] commands) {
        var old = Console.Out; var w = new StringWriter();
        Console.SetOut(w);
        try { foreach (var c in commands) Commands.Execute(c); } finally { Console.SetOut(old); }
        old.Write(w.ToString());
        return w.ToString();
    }

    public static SaveData Data => GameSettings.Instance.data;
    public static UiManager.Screens Screen => UiManager.Instance.currentScreen;
}
