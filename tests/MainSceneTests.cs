/*
 * Drives the main scene the way a player would, through Game helpers that press, drag and release
 * at screen points and step fixed 0.02-second frames. It then checks placement, stacking, trading,
 * the floating number, sounds and the level win by reading the scene back. Each test begins with
 * Game.StartLevel, which destroys every root object and points the save folder at a new empty temp
 * folder, so no test sees blocks, sounds or saved levels left by another. Coordinates are pixels
 * on the 800 by 600 screen; the tests expect resting blocks at x 125 on the left and x 675 on the
 * right.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainSceneTests
{
    [Fact]
    public void PlacingABlockCountsItAndShowsAFadingNumberOne()
    {
        MainController main = Game.StartLevel(1);
        PlaceholderController slot = GameObject.Find("PlaceholdersLeft").transform.Find("Placeholder").GetComponent<PlaceholderController>();

        // Dragging the left block from (125, 450) up to y 350 drops it on the left placeholder,
        // and the extra frame comes after Game.Drag's own release frame, before anything is read.
        Game.Drag(125, 450, 125, 350);
        Engine.Frame();

        Assert.Equal(new[] { slot }, main.FilledPlaceholders);
        Assert.Equal(1, Game.Sounds("Block_Place"));
        Assert.Equal(0f, slot.GetComponent<RawImage>().uvRect.y);
        Text number = GameObject.Find("Number(Clone)").GetComponent<Text>();
        Assert.Equal("1", number.text);
        // One second on, the number has grown past twice its size and its alpha is below 0.6;
        // after 2.1 seconds in all it has been destroyed.
        Engine.Run(1);
        Assert.True(number.transform.localScale.x > 2 && number.material.color.a < 0.6f);
        Engine.Run(1.1f);
        Assert.Null(GameObject.Find("Number(Clone)"));
    }

    [Fact]
    public void BlocksSlideToTheirBorderStackFlushAndFreeTheirSlotWhenLifted()
    {
        // Blocks are read by child order, so index 0 of BlocksRight is the first block on the
        // right border.
        MainController main = Game.StartLevel(2);
        Transform first = Game.Block("BlocksRight", 0);
        Transform second = Game.Block("BlocksRight", 1);
        Assert.Equal(675f, first.position.x, 0.01f);

        // The first block is dropped at (500, 300), away from any slot; after two seconds it is
        // back at 675 and the second rests at 625, flush beside it.
        Game.Drag(675, 500, 500, 300);
        Engine.Run(2);
        Assert.Equal(625f, second.position.x, 0.01f);
        Assert.Equal(675f, first.position.x, 0.01f);

        // The block at 625 is put on a slot at (675, 400); lifting it again must empty
        // FilledPlaceholders and clear the slot's block with no further Run.
        Game.Drag(625, 300, 675, 400);
        Engine.Run(2.1f);
        Assert.Single(main.FilledPlaceholders);
        PlaceholderController slot = main.FilledPlaceholders[0];
        Game.Drag(675, 400, 500, 450);
        Assert.Empty(main.FilledPlaceholders);
        Assert.Null(slot.block);
    }

    [Fact]
    public void LockedHolderRefusesAndUnlockedHoldersSwapBlocksAcross()
    {
        // At level 1 the left-to-right holder is locked, so a block dropped on it at (380, 450) is
        // not taken and returns to x 125.
        MainController main = Game.StartLevel(1);
        Game.Drag(125, 450, 380, 450);
        Engine.Run(2);
        Assert.Null(main.TradeLeftToRight.block);
        Assert.Equal(125f, Game.Block("BlocksLeft", 0).position.x, 0.01f);

        main = Game.StartLevel(2);
        Transform left = Game.Block("BlocksLeft", 1);
        Transform right = Game.Block("BlocksRight", 0);
        // At level 2 the holder takes the block; a press on it at (350, 325) takes it straight
        // back out, and once released it returns to x 125.
        Game.Drag(125, 300, 380, 300);
        Engine.Run(0.5f);
        Assert.Same(left.GetComponent<BlockController>(), main.TradeLeftToRight.block);
        Engine.Press(new Vector2(350, 325));
        Assert.Null(main.TradeLeftToRight.block);
        Engine.Release();
        Engine.Run(2);
        Assert.Equal(125f, left.position.x, 0.01f);

        // With a block in each holder, each crosses over: it is reparented under the other side's
        // container, its side changes, and it settles at that side's border.
        Game.Drag(125, 300, 380, 300);
        Game.Drag(675, 300, 420, 300);
        Engine.Run(2);
        Assert.Equal("BlocksRight", left.parent.name);
        Assert.Equal(Side.RIGHT, left.GetComponent<BlockPhysics>().side);
        Assert.Equal(675f, left.position.x, 0.01f);
        Assert.Equal("BlocksLeft", right.parent.name);
        Assert.Equal(125f, right.position.x, 0.01f);
    }

    [Fact]
    public void ClusterSnapsOverTwoSlotsCountsBothShowsTwoOnceAndTradesWithTheTradeSound()
    {
        // Block 0 of BlocksLeft is a cluster: dropped at (150, 400) it fills two slots and snaps
        // to x 150, and Assert.Single over the canvas children proves that only one number
        // appears, showing 2.
        MainController main = Game.StartLevel(2);
        Transform cluster = Game.Block("BlocksLeft", 0);
        Game.Drag(125, 500, 150, 400);
        Engine.Run(0.5f);
        Assert.Equal(2, main.FilledPlaceholders.Count);
        Assert.Equal(150f, cluster.position.x, 0.1f);
        Text number = Assert.Single(GameObject.Find("Canvas").transform.Cast<Transform>(), t => t.name == "Number(Clone)").GetComponent<Text>();
        Assert.Equal("2", number.text);

        // Once the number is gone, lifting the cluster frees both slots; it is then put in the
        // left holder and traded for a right block, with one Trade_Complete sound.
        Engine.Run(2.1f);
        Game.Drag(150, 400, 150, 500);
        Assert.Empty(main.FilledPlaceholders);
        Game.Drag(150, 500, 410, 500);
        Engine.Run(0.5f);
        Game.Drag(675, 300, 420, 300);
        Assert.Equal(1, Game.Sounds("Trade_Complete"));
        Assert.Equal("BlocksRight", cluster.parent.name);
    }

    [Fact]
    public void FillingLevelOneCelebratesSavesAndShowsLevelTwoWithTradingUnlocked()
    {
        // Filling both level 1 slots wins at once: one cheer plays, LevelWin shows, and a second
        // later animator states starting with Krul_ and Particle2 are playing.
        MainController main = Game.StartLevel(1);
        Game.Drag(125, 450, 125, 350);
        Game.Drag(675, 450, 675, 350);
        Assert.Equal(1, Game.Sounds("Victory_Cheer"));
        Assert.True(main.LevelWin.activeSelf);
        Engine.Run(1);
        Assert.StartsWith("Krul_", main.KrulLeft.GetComponent<Animator>().state);
        Assert.Equal("Particle2", main.KrulRight.Find("Particle2").GetComponent<Animator>().state);

        // Two seconds on, level 2 has replaced Level1 and blocks use Block sprites; the save file
        // reads Level = 2 and trading stays locked until two unlock sounds have played and one
        // more second has passed.
        Engine.Run(2);
        Assert.False(main.LevelWin.activeSelf);
        Assert.Null(GameObject.Find("Level1"));
        Assert.StartsWith("Block", Game.Block("BlocksRight", 0).GetComponent<Image>().sprite.name);
        Assert.Equal("Level = 2", File.ReadAllText(Path.Combine(Application.persistentDataPath, "blockswap.conf")).Trim());
        Assert.True(main.TradeLeftToRight.Locked);
        Engine.Run(1.1f);
        Assert.Equal(2, Game.Sounds("Trade_Unlock"));
        Engine.Run(1);
        Assert.False(main.TradeLeftToRight.Locked);
        Assert.False(main.TradeRightToLeft.Locked);

        // The cluster is placed, one cell lifted out, the other slots filled, and the cell put
        // back last: the cluster reports both cells, the second a repeat once the level is full.
        Game.Drag(125, 500, 150, 400);
        Engine.Run(2.1f);
        Engine.Press(new Vector2(125, 400));
        Engine.Release();
        Game.Drag(125, 300, 125, 200);
        Game.Drag(675, 500, 675, 400);
        Engine.Run(2.1f);
        Game.Drag(675, 300, 675, 200);
        Engine.Run(2.1f);
        Game.Drag(125, 400, 150, 400);
        Engine.Run(0.5f);
        // A single cheer and a level of 3 show that the finishing drop wins once, even though the
        // cluster reports a cell twice.
        Assert.Equal(1, Game.Sounds("Victory_Cheer"));
        Assert.Equal(3, main.Level);
    }
}
