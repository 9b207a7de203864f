using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Boots the game as the phone would (Loader, then 2 s of frames), then runs the commands read from standard
/// input, one a line, until the input ends or the game quits. Arguments "Type.field=value" override settings
/// (e.g. GameSettings.skipTutorial=true opens the main menu on a first start).
/// </summary>
public static class Program {
    public static void Main(string[] args) {
        Scenes.Overrides.AddRange(args);
        Scenes.Register();
        SceneManager.LoadScene("Loader");
        Engine.Run(2f);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) {
            Commands.Execute(line);
            if (line.Trim() == "quit") return;
        }
        // Application.Quit: the app quits as on the phone, sending OnApplicationQuit.
        if (Engine.QuitRequested) Engine.Quit();
    }
}
