using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The stand-ins hold global state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test from a clean state and plays the scenes that the start builds.
/// </summary>
public abstract class Game
{
    protected Game()
    {
        Engine.Reset();
        GooglePlayManager.Instance = null;
        Scenes.Register();
    }

    protected static MainMenu Menu()
    {
        Engine.Load(0);
        Engine.Step();
        return Object.FindObjectOfType<MainMenu>();
    }

    protected static void Seconds(float seconds)
    {
        for (int i = 0; i < seconds / Engine.FrameTime; i++)
        {
            Engine.Step();
        }
    }

    protected static void SignIn()
    {
        PlayGamesPlatform.accountOnDevice = true;
        PlayGamesPlatform.InitializeInstance(null);
        PlayGamesPlatform.Instance.Authenticate(success => { });
    }

    /// <summary>
    /// Loads the game scene on a later run, so it starts with the countdown, and plays it out.
    /// </summary>
    protected static GameManager Play(FoxType fox = FoxType.Vixen)
    {
        PlayGamesPlatform.InitializeInstance(null);
        PlayGamesPlatform.Activate();
        PlayerPrefs.SetInt("SelectedFox", (int)fox);
        PlayerPrefs.SetInt("HelpShown", 1);
        Engine.Load(1);
        Seconds(3.1f);
        return Object.FindObjectOfType<GameManager>();
    }

    protected static void Tap(bool hold = false)
    {
        Input.touches.Add(new Touch { phase = TouchPhase.Began });
        Input.mouseHeld = true;
        Engine.Step();
        Input.touches.Clear();
        Input.mouseHeld = hold;
    }

    protected static void Kill(PlayerController fox)
    {
        fox.transform.position = GameObject.Find("Killbox").transform.position;
        Engine.Step();
    }

    protected static GameObject Put(string name, Vector3 position)
    {
        GameObject pooled = Object.FindObjectsOfType<ObjectPooler>().First(p => p.pooledObject.name == name).GetPooledObject();
        pooled.transform.position = position;
        pooled.SetActive(true);
        return pooled;
    }

    protected static string Printed(Action act)
    {
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        act();
        Console.SetOut(console);
        return output.ToString();
    }
}
