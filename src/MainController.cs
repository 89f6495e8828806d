/*
 * Runs one level of the main scene. Start finds the borders, trade slots and win screen, takes the
 * level from a LevelSelector object when one exists, and calls LoadLevel, which counts each side's
 * placeholders and recolours the blocks. As an observer of placed blocks, OnUpdate tracks filled
 * placeholders, shows a number popup for each new block or cluster, and calls NextLevel once both
 * sides are full. NextLevel saves progress and starts NextLevelWait, which plays the win
 * animation, restores the sprites, and then shows the next level or loads the gameOver scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainController : MonoBehaviour, IObserver
{
    public Transform LeftBorder { get; private set; }
    public Transform RightBorder { get; private set; }
    public Transform MiddleBorder { get; private set; }
    public TradeController TradeLeftToRight { get; private set; }
    public TradeController TradeRightToLeft { get; private set; }

    /// <summary>
    /// Replaced with a new empty list by each call to LoadLevel.
    /// </summary>
    public List<PlaceholderController> FilledPlaceholders { get; private set; }
    /// <summary>
    /// Holds the clusters that have already been given a number popup, so a cluster's several
    /// placeholder events show only one popup.
    /// </summary>
    public List<ClusterController> ClustersInPlaceholders { get; private set; }

    /// <summary>
    /// Placeholder counts per side from LoadLevel; the level is won when FilledPlaceholders reaches
    /// both counts.
    /// </summary>
    public int BlocksLeft { get; private set; }
    public int BlocksRight { get; private set; }

    public GameObject LevelWin { get; private set; }
    public Transform KrulLeft { get; private set; }
    public Transform KrulRight { get; private set; }

    public int Level { get; private set; }

    public SoundController Sounds { get; private set; }

    private void Start()
    {
        GameObject borders = GameObject.Find("Borders");
        LeftBorder = borders.transform.Find("Left");
        MiddleBorder = borders.transform.Find("Middle");
        RightBorder = borders.transform.Find("Right");
        LevelWin = GameObject.Find("Canvas").transform.Find("LevelWin").gameObject;
        KrulLeft = LevelWin.transform.Find("KrulLeft");
        KrulRight = LevelWin.transform.Find("KrulRight");

        Sounds = GetComponent<SoundController>();

        GameObject blocksTrade = GameObject.Find("Trade");
        TradeLeftToRight = blocksTrade.transform.Find("LeftToRight").GetComponent<TradeController>();
        TradeRightToLeft = blocksTrade.transform.Find("RightToLeft").GetComponent<TradeController>();

        // Uses integer division: on a 1920 by 1080 screen the left krul sits at (480, 540) and the
        // right one at (1440, 540).
        KrulLeft.transform.position = new Vector2(Screen.width / 4, Screen.height / 2);
        KrulRight.transform.position = new Vector2(Screen.width / 4 * 3, Screen.height / 2);

        ClustersInPlaceholders = new List<ClusterController>();

        GameObject levelSelector = GameObject.FindGameObjectWithTag("LevelSelector");
        if (levelSelector != null)
        {
            // GameObject.Find only finds active objects, so the default Level1 is switched off by
            // name while it is still active, and the chosen level is reached through
            // Transform.Find under Levels, which also finds inactive children.
            GameObject.Find("Level1").SetActive(false);
            LevelSelection selection = levelSelector.GetComponent<LevelSelection>();
            Level = selection.SelectedLevel;
            GameObject.Find("Levels").transform.Find("Level" + Level).gameObject.SetActive(true);
            // Trading stays locked only on level 1; level 2 unlocks it in NextLevelWait.
            if (Level != 1)
            {
                TradeLeftToRight.Locked = false;
                TradeRightToLeft.Locked = false;
            }
            // The selector is destroyed once its level has been read.
            Destroy(levelSelector);
        }
        else
        {
            Level = 1;
        }
        LoadLevel();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadSceneAsync("start");
        }
    }

    public void OnUpdate(Observable sender, object obj)
    {
        // Any payload other than PlaceholderChangeEventArgs throws at this cast.
        PlaceholderChangeEventArgs args = (PlaceholderChangeEventArgs)obj;
        if (args.Removed)
        {
            FilledPlaceholders.Remove(args.Placeholder);
            // A block whose parent has a ClusterController belongs to a cluster; removing the
            // cluster here lets its next placement show a popup again.
            ClusterController cluster = args.Placeholder.block.Transform.parent.GetComponent<ClusterController>();
            if (cluster != null)
            {
                ClustersInPlaceholders.Remove(cluster);
            }
        }
        else
        {
            // A placeholder that is already in the list is ignored, so repeated events are not
            // counted twice.
            if (!FilledPlaceholders.Contains(args.Placeholder))
            {
                ClusterController cluster = args.Placeholder.block.Transform.parent.GetComponent<ClusterController>();
                // For a single block, cluster is null, and null is never added, so every single
                // block gets a popup; a cluster gets one only on its first block's event.
                if (!ClustersInPlaceholders.Contains(cluster))
                {
                    Vector3 spawn = args.Placeholder.block.Transform.position;
                    if (cluster != null)
                    {
                        spawn = cluster.transform.position;
                        ClustersInPlaceholders.Add(cluster);
                    }

                    GameObject number = Instantiate(Resources.Load<GameObject>("Prefabs/Number"));
                    NumberController controller = number.GetComponent<NumberController>();
                    GameObject canvas = GameObject.Find("Canvas");
                    number.transform.SetAsLastSibling();
                    number.transform.position = spawn;
                    number.transform.SetParent(canvas.transform);
                    controller.side = args.Placeholder.side;
                    // A single block shows 1, and a cluster shows its parent's child count: a
                    // three-block cluster shows 3 once, at the cluster's position, while all three
                    // of its placeholders are added.
                    if (args.Placeholder.block is BlockController) controller.number = 1;
                    else
                    {
                        controller.number = args.Placeholder.block.Transform.parent.childCount;
                    }
                }
                FilledPlaceholders.Add(args.Placeholder);
            }
        }

        int leftBlocks = 0;
        int rightBlocks = 0;
        foreach(PlaceholderController placeholder in FilledPlaceholders)
        {
            if(placeholder.side == Side.LEFT)
            {
                leftBlocks++;
            }
            if(placeholder.side == Side.RIGHT)
            {
                rightBlocks++;
            }
        }
        // The level is won when each side's filled count equals the placeholder count taken in
        // LoadLevel, unless the win screen already shows that it is won.
        if(leftBlocks == BlocksLeft && rightBlocks == BlocksRight && !LevelWin.activeSelf)
        {
            NextLevel();
        }
    }

    public void NextLevel()
    {
        Sounds.LevelDone();
        Level++;
        SaveController save = GetComponent<SaveController>();
        // Level already points to the next level here, so the save records the highest level
        // reached: finishing level 3 with 3 saved stores 4.
        if(Level > save.Level)
        {
            save.Level = Level;
            save.Save();
        }
        LevelWin.SetActive(true);
        StartCoroutine(NextLevelWait());
    }

    private IEnumerator NextLevelWait()
    {
        // Each side picks one of three krul animations, which match krul sprites 0 to 2.
        int krulNrLeft = UnityEngine.Random.Range(0, 1000) % 3;
        int krulNrRight = UnityEngine.Random.Range(0, 1000) % 3;
        yield return new WaitForSeconds(0.5f);

        KrulLeft.GetComponent<Animator>().CrossFade("Krul_" + krulNrLeft, 0);
        KrulRight.GetComponent<Animator>().CrossFade("Krul_" + krulNrRight, 0);
        yield return new WaitForSeconds(0.375f);

        foreach (Transform child in KrulLeft)
        {
            // The number is whatever follows the first eight characters of the child's name, so a
            // child named Particle3 plays the state Particle3; a name in any other format makes
            // Convert throw.
            int nr = Convert.ToInt32(child.name.Substring(8));
            child.GetComponent<Animator>().CrossFade("Particle" + nr, 0);
        }
        foreach (Transform child in KrulRight)
        {
            int nr = Convert.ToInt32(child.name.Substring(8));
            child.GetComponent<Animator>().CrossFade("Particle" + nr, 0);
        }
        yield return new WaitForSeconds(2f);

        // After about 2.9 seconds of animation, both sides go back to the Empty state.
        KrulLeft.GetComponent<Animator>().CrossFade("Empty", 0);
        KrulRight.GetComponent<Animator>().CrossFade("Empty", 0);

        Sprite[] krullen = new Sprite[3];

        //hier wordt per krul alle sprites geloopt meot slechts één doel: het opzoeken van de eerste textuur (nr 0) van deze krul, ook wel krulx_0. We loopen alles langs om geen problemen te krijgen met de Unity mapstructuur
        Sprite[] krul1Sprites = Resources.LoadAll<Sprite>("Textures/krul1");
        foreach (Sprite spr in krul1Sprites)
        {
            if (spr.name.ToLower() == "krul1_0")
            {
                krullen[0] = spr;
                break;
            }
        }
        Sprite[] krul2Sprites = Resources.LoadAll<Sprite>("Textures/krul2");
        foreach (Sprite spr in krul2Sprites)
        {
            if (spr.name.ToLower() == "krul2_0")
            {
                krullen[1] = spr;
                break;
            }
        }
        Sprite[] krul3Sprites = Resources.LoadAll<Sprite>("Textures/krul3");
        foreach (Sprite spr in krul3Sprites)
        {
            if (spr.name.ToLower() == "krul3_0")
            {
                krullen[2] = spr;
                break;
            }
        }

        // Resets each Image to the first frame of the krul it played.
        KrulLeft.GetComponent<Image>().sprite = krullen[krulNrLeft];
        KrulRight.GetComponent<Image>().sprite = krullen[krulNrRight];
        LevelWin.SetActive(false);

        GameObject levels = GameObject.Find("Canvas").transform.Find("Levels").gameObject;
        // Level was already raised by NextLevel, so Level - 1 is the level that was just won.
        Transform prevLevel = levels.transform.Find("Level" + (Level - 1));
        Transform nextLevel = levels.transform.Find("Level" + Level);
        // When no Level object exists for the new number, the game ends.
        if (nextLevel == null)
        {
            Debug.Log("GAME WON!");
            SceneManager.LoadScene("gameOver");
        }
        else
        {
            prevLevel.gameObject.SetActive(false);
            nextLevel.gameObject.SetActive(true);

            LoadLevel();
            Debug.Log("Level " + Level);
            // Entering level 2 unlocks the trade slots one second after the new level appears.
            if(Level == 2)
            {
                yield return new WaitForSeconds(1f);
                TradeLeftToRight.Locked = false;
                TradeRightToLeft.Locked = false;
            }
        }
    }

    private void LoadLevel()
    {
        GameObject placeholdersLeft = GameObject.Find("PlaceholdersLeft");
        // The placeholder child counts set the win target for this level.
        BlocksLeft = placeholdersLeft.transform.childCount;
        GameObject placeholdersRight = GameObject.Find("PlaceholdersRight");
        BlocksRight = placeholdersRight.transform.childCount;
        FilledPlaceholders = new List<PlaceholderController>();

        //KIES KLEUR RANDOM
        int randColor = UnityEngine.Random.Range(0, 1000) % 5; //5 Colors
        //KIES TEXTURE
        Sprite blockTexture = Resources.Load<Sprite>("Textures/Block" + randColor);

        // All blocks on both sides get the same sprite, one of Block0 to Block4.
        GameObject blocksLeft = GameObject.Find("BlocksLeft");
        GameObject blocksRight = GameObject.Find("BlocksRight");

        foreach (Transform block in blocksLeft.transform)
        {
            // An object with no Image of its own is treated as a cluster, and its children are
            // coloured instead.
            if(block.GetComponent<Image>() == null)
            {
                foreach (Transform child in block)
                {
                    child.GetComponent<Image>().sprite = blockTexture;
                }
            }
            else
            {
                block.GetComponent<Image>().sprite = blockTexture;
            }
        }
        foreach (Transform block in blocksRight.transform)
        {
            if (block.GetComponent<Image>() == null)
            {
                foreach (Transform child in block)
                {
                    child.GetComponent<Image>().sprite = blockTexture;
                }
            }
            else
            {
                block.GetComponent<Image>().sprite = blockTexture;
            }
        }
    }
}
