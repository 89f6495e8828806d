using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuSceneTests
{
    static Button Button(string name) => GameObject.Find(name).GetComponent<Button>();

    [Fact]
    public void LevelSelectEnablesSavedLevelsStartsTheChosenOneAndResets()
    {
        // With an empty save folder only Level1 is enabled; after Level = 2 is written, the scene
        // is reloaded and given a frame before Level2 is checked again.
        Game.Load("levelSelect");
        Assert.True(Button("Level1").interactable);
        Assert.False(Button("Level2").interactable);
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "blockswap.conf"), "Level = 2");
        Engine.LoadScene("levelSelect");
        Engine.Frame();
        Assert.True(Button("Level2").interactable);

        // Clicking Level2 starts main at level 2 within 0.1 seconds and removes the selector, and
        // trading at that level unlocks 1.1 seconds later.
        Button("Level2").onClick();
        Engine.Run(0.1f);
        MainController main = Camera.main.GetComponent<MainController>();
        Assert.Equal(2, main.Level);
        Assert.NotNull(GameObject.Find("Level2"));
        Assert.Null(GameObject.Find("Level1"));
        Assert.Null(GameObject.FindGameObjectWithTag("LevelSelector"));
        Engine.Run(1.1f);
        Assert.False(main.TradeLeftToRight.Locked);

        Engine.LoadScene("levelSelect");
        Engine.Frame();
        // Reset turns the buttons back to level 1 only, and Escape then leads to the start scene,
        // recognised by its Title.
        Button("Reset").onClick();
        Assert.True(Button("Level1").interactable);
        Assert.False(Button("Level2").interactable);
        Engine.PressKey(KeyCode.Escape);
        Engine.Frame();
        Assert.NotNull(GameObject.Find("Title"));
    }

    [Fact]
    public void SaveControllerKeepsTheLevelLogsABadValueAndDeleteResetsIt()
    {
        Game.Load("start");
        // A SaveController added at runtime shows the saved level with no further call, so each
        // new Reader reflects what the previous one saved or deleted.
        SaveController save = new GameObject("Save").AddComponent<SaveController>();
        save.Level = 3;
        save.Save();
        Assert.Equal(3, new GameObject("Reader").AddComponent<SaveController>().Level);
        save.Delete();
        Assert.Equal(1, save.Level);
        Assert.Equal(1, new GameObject("Reader").AddComponent<SaveController>().Level);

        // A value that is not a number falls back to 1 and is logged; Console.Out is redirected
        // because Debug writes there, and the finally restores it for later tests.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "blockswap.conf"), "Level = two");
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Assert.Equal(1, new GameObject("Reader").AddComponent<SaveController>().Level);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("Kon value voor 'Level' niet casten", log.ToString());
    }

    [Fact]
    public void FinishingTheLastLevelLeadsToGameOverWithShortLivedParticleBurstsAndRetry()
    {
        // After the last level the game ends: frames are stepped, at most 200, until GameOver
        // exists, then one more before the particles are counted.
        MainController main = Game.StartLevel(2);
        main.NextLevel();
        for (int i = 0; i < 200 && GameObject.Find("GameOver") == null; i++)
            Engine.Frame();
        Engine.Frame();
        List<Transform> burst = GameObject.Find("Canvas").transform.Cast<Transform>().Where(t => t.name.StartsWith("Particle")).ToList();
        // Between one and five particles appear within 180 pixels of the screen centre (400, 300),
        // and 1.25 seconds later every one of them has been destroyed.
        Assert.InRange(burst.Count, 1, 5);
        Assert.All(burst, p => Assert.InRange(p.position.x, 400 - 180, 400 + 180));
        Assert.All(burst, p => Assert.InRange(p.position.y, 300 - 180, 300 + 180));

        Engine.Run(1.25f);
        Assert.Empty(GameObject.Find("Canvas").transform.Cast<Transform>().Where(burst.Contains));
        Button("Retry").onClick();
        Engine.Frame();
        Assert.NotNull(GameObject.Find("Level1"));
        Assert.Equal(1, Game.Sounds("GUI_ButtonPress"));
    }

    [Fact]
    public void SoundEffectsOutliveASceneLoadUntilTheirClipEndsAndTheThemeLoopsOnce()
    {
        // The pickup sound is still alive after main loads and is gone within half a second, while
        // exactly one instance of the menu theme remains.
        Game.Load("start");
        SoundController sounds = Camera.main.GetComponent<SoundController>();
        sounds.PlayMenuTheme();
        sounds.BlockPickup();
        Engine.Frame();
        Engine.LoadScene("main");
        Assert.Equal(1, Game.Sounds("Block_Pickup"));
        Engine.Run(0.5f);
        Assert.Equal(0, Game.Sounds("Block_Pickup"));
        Assert.Equal(1, Game.Sounds("Menu_Theme"));
    }

    [Fact]
    public void TitleBobsDownThenUpAndRestsAfterFiveSeconds()
    {
        // After 4.9 seconds the title rests at -30; over the next 100 frames, two seconds, it dips
        // to -35, rises to -25 and comes back to rest at -30.
        Game.Load("start");
        RectTransform title = (RectTransform)GameObject.Find("Title").transform;
        Engine.Run(4.9f);
        Assert.Equal(-30f, title.anchoredPosition.y);
        float low = -30, high = -30;
        for (int i = 0; i < 100; i++)
        {
            Engine.Frame();
            low = Math.Min(low, title.anchoredPosition.y);
            high = Math.Max(high, title.anchoredPosition.y);
        }
        Assert.InRange(low, -35f, -34.9f);
        Assert.InRange(high, -25.1f, -25f);
        Assert.Equal(-30f, title.anchoredPosition.y);
    }

    [Fact]
    public void EscapeOnMainAndGameOverReturnsToStart()
    {
        // In both scenes, pressing Escape leads to the start scene after a single frame.
        foreach (string scene in new[] { "main", "gameOver" })
        {
            Game.Load(scene);
            Engine.PressKey(KeyCode.Escape);
            Engine.Frame();
            Assert.NotNull(GameObject.Find("Title"));
        }
    }
}
