/*
 * Moves a group of child blocks as one unit between placeholders and across the trade slots. Start
 * collects the child ClusterBlockController components and registers the MainController as an
 * observer. Each LateUpdate checks whether every child block has a placeholder and, if so, sets a
 * BLOCK_TO_PLACEHOLDER goal. FixedUpdate then steps the cluster toward whatever goal its
 * BlockPhysics holds, and when it reaches its placeholders it sends one filled event per block.
 * PlaceholderLeave sends the matching removed event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ClusterController : Observable, IBlock
{
    /// <summary>
    /// Filled once in Start from the children present at that moment; blocks added later are not in
    /// it.
    /// </summary>
    private List<ClusterBlockController> blocks;
    private BlockPhysics physics;
    private RectTransform rectTrans;

    private MainController main;

    /// <summary>
    /// True while any child block is held; setting it writes the same value to every child.
    /// </summary>
    public bool Holding
    {
        get
        {
            foreach (ClusterBlockController block in blocks)
            {
                if (block.Holding)
                {
                    return true;
                }
            }
            return false;
        }
        set
        {
            foreach (ClusterBlockController block in blocks)
            {
                block.Holding = value;
            }
        }
    }
    public Transform Transform
    {
        get
        {
            return transform;
        }
    }
    public BlockPhysics Physics
    {
        get 
        { 
            return physics; 
        }
    }
    public List<ClusterBlockController> Blocks
    {
        get
        {
            // Returns a copy, so callers can change the returned list without changing the
            // cluster's own list.
            return new List<ClusterBlockController>(blocks);
        }
    }
    /// <summary>
    /// Set when the cluster reaches its placeholders and cleared by PlaceholderLeave; while it is
    /// set, LateUpdate stops recomputing the placement goal.
    /// </summary>
    private bool inPlaceholder;

    private Canvas canvas;

    private void Start()
    {
        blocks = new List<ClusterBlockController>();
        blocks.AddRange(transform.GetComponentsInChildren<ClusterBlockController>());

        rectTrans = GetComponent<RectTransform>();

        physics = GetComponent<BlockPhysics>();

        main = Camera.main.GetComponent<MainController>();

        canvas = GameObject.Find("Canvas").GetComponent<Canvas>();

        // Main receives every PlaceholderChangeEventArgs this cluster sends.
        AddObserver(main);
    }

    private void FixedUpdate()
    {
        if (physics.animation != Animation.NONE)
        {
            switch (physics.animation)
            {
                case Animation.BLOCK_TO_PLACEHOLDER:
                    // The cluster only moves into place while none of its blocks is being held.
                    if (!Holding)
                    {
                        // A Lerp factor of 0.5 halves the remaining distance every fixed step:
                        // from 10 units away it goes 5, 2.5, 1.25 and drops below 0.1 after seven
                        // steps.
                        transform.position = Vector2.Lerp(transform.position, physics.animationGoal, 0.5f);
                        if (Vector2.Distance(transform.position, physics.animationGoal) < 0.1f)
                        {
                            main.Sounds.BlockPlaced();
                            // One event per child block, so main sees each placeholder as filled.
                            foreach (IBlockSingle block in blocks)
                            {
                                NotifyObservers(new PlaceholderChangeEventArgs(block.Placeholder, false));
                            }
                            physics.ResetGravity();
                            inPlaceholder = true;
                        }
                    }
                    break;
                case Animation.BLOCK_TO_BEGIN_TRADE:
                    Holding = false;
                    transform.position = Vector2.Lerp(transform.position, physics.animationGoal, 0.5f);
                    if (Vector3.Distance(transform.position, physics.animationGoal) <= 0.1f)
                    {
                        // Each cluster that arrives at its trade slot checks here; the swap runs
                        // only once both trade slots hold a block, otherwise this one waits.
                        lock (main)
                        {
                            if (main.TradeLeftToRight.block != null && main.TradeRightToLeft.block != null)
                            {
                                main.Sounds.TradeComplete();
                                IBlock left = main.TradeLeftToRight.block;
                                IBlock right = main.TradeRightToLeft.block;

                                left.Physics.animation = Animation.BLOCK_TO_OTHER_SIDE;
                                // The goal lies past the trade slot by 50 canvas-scaled units plus
                                // half the block's width plus 1, so the block lands clear of the
                                // slot on the other side; the right block mirrors this with a
                                // subtraction.
                                left.Physics.animationGoal = main.TradeLeftToRight.transform.position + new Vector3(50f * canvas.scaleFactor + left.Transform.GetComponent<RectTransform>().rect.width / 2 + 1f, 0);
                                left.Physics.side = Side.RIGHT;
                                // Reparenting moves the block into the other side's container,
                                // which LoadLevel walks when it recolours blocks.
                                left.Transform.SetParent(GameObject.Find("BlocksRight").transform);

                                right.Physics.animation = Animation.BLOCK_TO_OTHER_SIDE;
                                right.Physics.animationGoal = main.TradeRightToLeft.transform.position - new Vector3(50f * canvas.scaleFactor + right.Transform.GetComponent<RectTransform>().rect.width / 2 + 1f, 0);
                                right.Physics.side = Side.LEFT;
                                right.Transform.SetParent(GameObject.Find("BlocksLeft").transform);

                                // Clearing both slots makes the swap happen once; the next arrival
                                // at a trade slot finds them empty.
                                main.TradeLeftToRight.block = null;
                                main.TradeRightToLeft.block = null;
                            }
                        }
                    }
                    break;
                case Animation.BLOCK_TO_OTHER_SIDE:
                    transform.position = Vector2.Lerp(transform.position, physics.animationGoal, 0.5f);
                    if (Vector3.Distance(transform.position, physics.animationGoal) <= 0.1f)
                    {
                        physics.ResetGravity();
                        physics.ResumeGravity();
                        // Returning skips StopGravity below, so gravity stays on once the block
                        // reaches the other side; BLOCK_TO_GROUND returns for the same reason.
                        return;
                    }
                    break;
                case Animation.BLOCK_TO_GROUND:
                    physics.ResumeGravity();
                    return;
            }
            // Reached by the cases that break, which keeps gravity off while the cluster is being
            // animated.
            physics.StopGravity();
        }
    }

    private void LateUpdate()
    {
        int mounts = 0;
        foreach (ClusterBlockController block in blocks)
        {
            if (block.Placeholder != null)
            {
                mounts++;
            }
        }
        // Runs every frame while all child blocks have a placeholder and the cluster has not yet
        // arrived, so the goal follows the placeholders.
        if (mounts == blocks.Count && !inPlaceholder)
        {
            bool first = true;
            float xpos = 0;
            float ypos = 0;
            foreach (ClusterBlockController block in blocks)
            {
                Vector3 pos = block.Placeholder.transform.position;
                // On the LEFT side xpos ends as the smallest placeholder x, and on the RIGHT side
                // as the largest; ypos always ends as the largest y. The first block seeds both
                // values.
                if (first || (pos.x < xpos && physics.side == Side.LEFT) || (pos.x > xpos && physics.side == Side.RIGHT))
                {
                    xpos = pos.x;
                }
                if (first || pos.y > ypos)
                {
                    ypos = pos.y;
                }
                first = false;
            }
            physics.animation = Animation.BLOCK_TO_PLACEHOLDER;
            if (physics.side == Side.LEFT)
            {
                // This is the centre of the cluster: half its scaled width inward from the outer
                // edge, and half its height below the top placeholder plus 25 scaled units. For
                // example, with scale 1, width 100, height 50, xpos 100 and ypos 200, the goal is
                // (150, 200).
                physics.animationGoal = new Vector2(xpos + rectTrans.rect.width * canvas.scaleFactor / 2, ypos + 25f * canvas.scaleFactor - rectTrans.rect.height * canvas.scaleFactor / 2);
            }
            else
            {
                physics.animationGoal = new Vector2(xpos - rectTrans.rect.width * canvas.scaleFactor / 2, ypos + 25f * canvas.scaleFactor - rectTrans.rect.height * canvas.scaleFactor / 2);
            }
        }
    }

    public void PlaceholderLeave(PlaceholderController placeholder)
    {
        // Clears the flag so LateUpdate can place the cluster again once all its blocks have
        // placeholders; only the given placeholder is reported as removed.
        inPlaceholder = false;
        NotifyObservers(new PlaceholderChangeEventArgs(placeholder, true));
    }
}
