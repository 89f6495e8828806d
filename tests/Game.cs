using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is global, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scenes on the engine stand-in the way a player would.
/// </summary>
static class Game
{
    static Game()
    {
        Scenes.Register();
    }

    /// <summary>
    /// Loads a scene with nothing kept from earlier tests and an empty save folder, and runs its
    /// first frame.
    /// </summary>
    public static void Load(string scene)
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        foreach (Transform root in Engine.Roots.ToList())
            Object.Destroy(root.gameObject);
        Engine.Frame();
        Engine.LoadScene(scene);
        Engine.Frame();
    }

    /// <summary>
    /// Starts main, at level 1 as a plain start and at a later level through the level-select
    /// screen, and lets its blocks settle.
    /// </summary>
    public static MainController StartLevel(int level)
    {
        if (level == 1)
        {
            Load("main");
        }
        else
        {
            Load("levelSelect");
            GameObject.FindGameObjectWithTag("LevelSelector").GetComponent<LevelSelection>().SelectLevel(level);
        }
        Engine.Run(2);
        return Camera.main.GetComponent<MainController>();
    }

    /// <summary>
    /// Presses at one point, drags to another, holds there a moment and releases.
    /// </summary>
    public static void Drag(float fromX, float fromY, float toX, float toY)
    {
        Engine.Press(new Vector2(fromX, fromY));
        Engine.Frame();
        Engine.Drag(new Vector2(toX, toY));
        Engine.Run(0.1f);
        Engine.Release();
        Engine.Frame();
    }

    /// <summary>
    /// How many sound effects with this clip are alive.
    /// </summary>
    public static int Sounds(string clip)
    {
        return Engine.Roots.Count(root => root.GetComponent<AudioSource>()?.clip.name == clip);
    }

    public static Transform Block(string parent, int index)
    {
        return GameObject.Find(parent).transform.Cast<Transform>().ElementAt(index);
    }
}
