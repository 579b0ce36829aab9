using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the program does, with its own home folder for the saves and the
/// exports, and reads the screen and the log.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string home = Directory.CreateTempSubdirectory().FullName;
    protected readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("HOME", home);
        Console.SetOut(log);
        UnityEngine.Random.InitState(1);
        Start();
    }

    public void Dispose()
    {
        Directory.Delete(home, true);
    }

    protected static void Start()
    {
        PlayerLoop.Reset();
        Program.Start();
        PlayerLoop.Frame();
    }

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            PlayerLoop.Command(command);
        }
    }

    // From the main menu to the choice passage: the caption, then the Hero and the Mentor.
    protected static void PlayToTheChoice()
    {
        Do("click New Story", "click Continue", "click Continue", "click Continue");
    }

    protected static string Screen => PlayerLoop.Screen();
    protected static StoryManager StoryManager => UnityEngine.Object.FindObjectOfType<StoryManager>();
    protected static StoryHolder Holder => StoryManager.storyHolder;
    protected static GameSettings Settings => UnityEngine.Object.FindObjectOfType<GameManager>().gameSettings;
    protected static float ScrollPosition => UnityEngine.Object.FindObjectOfType<ScrollRect>().verticalNormalizedPosition;

    protected static StoryObject Define(string type)
    {
        StoryObject storyObject = StoryManager.jsonParser.DefineStoryObject(type);
        Holder.AddStoryObject(storyObject);
        return storyObject;
    }
}
