// The start: does the engine's part for the first scene and no more. It starts the game server's
// stand-in on 127.0.0.1 (port from GAME_SERVER_PORT, else a free one) and points OnlineManager.website
// at it, builds the Intro scene's objects with the game's own classes (the menu with InitializeGame
// and the objects its fields name, GameMusic with its AudioSource) and runs frames, printing what the
// game logs.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
        using (GameServer.Server server = new GameServer.Server(string.IsNullOrEmpty(port) ? 0 : int.Parse(port)))
        {
            OnlineManager.website = server.Url;
            Console.WriteLine("Game server stand-in at " + server.Url);
            Engine.SceneLoaded = level => Console.WriteLine("Loaded scene " + level + " " + Application.loadedLevelName);
            BuildIntro();
            Engine.Run(2f);
            Engine.Quit();
        }
        Console.WriteLine("Intro ran " + Time.frameCount + " frames; errors: " + Engine.Errors.Count);
        return Engine.Errors.Count == 0 ? 0 : 1;
    }

    static GameObject Inactive(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    // The Intro scene as the engine would load it: fields set before the objects wake.
    static void BuildIntro()
    {
        GameObject music = Inactive("GameMusic");
        music.AddComponent<AudioSource>();
        GameMusic gameMusic = music.AddComponent<GameMusic>();
        gameMusic.menuMusic = new AudioClip { name = "Menu", samples = 44100 * 60 };
        gameMusic.ingameMusic = new AudioClip { name = "Ingame", samples = 44100 * 60 };

        GameObject menu = Inactive("Menu");
        InitializeGame init = menu.AddComponent<InitializeGame>();
        init.menuNoSave = new GameObject("Menu_NoSave");
        init.menuExistingSave = new GameObject("Menu_ExistingSave");
        init.loginButton = new GameObject("Button_Login");
        init.logoutButton = new GameObject("Button_Logout");
        init.oliObject = new GameObject("Oli");

        music.SetActive(true);
        menu.SetActive(true);
        Engine.Frame();
        Console.WriteLine("Menu shown: " + (init.menuExistingSave.activeSelf ? "existing save" : "no save"));
    }
}
