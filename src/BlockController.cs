/*
 * Drives one draggable single block in a two-sided UI game. Pointer events start and end holding,
 * trigger callbacks snap the block against its neighbours and claim placeholders, and FixedUpdate
 * plays the animation stored on the sibling BlockPhysics. Block state is split between this
 * component (holding, touchingBlock and the cached Placeholder) and BlockPhysics (side, animation,
 * animationGoal and the gravity override), and most branches read or write both. Trade holders and
 * borders are reached through the MainController on the main camera. Start registers that
 * controller as an observer, and it later receives PlaceholderChangeEventArgs when a placeholder
 * is filled or left.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BlockController : Observable, IBlock, IBlockSingle, IDragHandler, IPointerDownHandler, IPointerUpHandler {
    /// <summary>
    /// Set while the pointer holds this block. Dragging and placeholder claiming only happen while
    /// it is true, and FixedUpdate holds back the placeholder drop until it is cleared.
    /// </summary>
    public bool holding = false;
    /// <summary>
    /// Records that the collide sound already played for the current contact, so the sound fires
    /// once per contact instead of every physics step. It is cleared on pointer down and when
    /// contact with a block ends.
    /// </summary>
    public bool touchingBlock = false;
    /// <summary>
    /// The placeholder this block has claimed, or null. It is kept in step with that placeholder's
    /// own block field.
    /// </summary>
    public PlaceholderController Placeholder { get; private set; }
    public Transform Transform { get { return this.transform; } }
    public BlockPhysics Physics { get { return physics; } }

    private RectTransform rectTrans;
    private MainController main;
    private BlockPhysics physics;
    private Canvas canvas;

    /// <summary>
    /// References are found by name and by component, so the scene needs an object named Canvas and
    /// a MainController on the main camera before any handler below runs.
    /// </summary>
    void Start() {
        canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        rectTrans = GetComponent<RectTransform>();
        physics = GetComponent<BlockPhysics>();
        main = Camera.main.GetComponent<MainController>();

        // Register the main controller as an observer for this 
        AddObserver(main);
    }

    /// <summary>
    /// Nothing happens here while animation is NONE, which leaves motion to BlockPhysics. Each
    /// animation case lerps toward animationGoal and finishes within 0.1 units. Every path that has
    /// not finished, and any animation without a case here, falls through to StopGravity so the
    /// sideways pull does not fight the animation.
    /// </summary>
    void FixedUpdate() {
        if(physics.animation != Animation.NONE) {
            // Drop block to target, if one is set
            switch(physics.animation) {
                case Animation.BLOCK_TO_PLACEHOLDER:
                    // A block still held by the pointer waits here; the drop starts once it is
                    // released.
                    if(holding)
                        break;
                    // Each step covers 30% of the remaining distance, so 100 units away becomes
                    // 70, then 49, and so on until within 0.1.
                    transform.position = Vector3.Lerp(transform.position, physics.animationGoal, 0.3f);
                    if(Vector3.Distance(transform.position, physics.animationGoal) <= 0.1f) {
                        // On arrival, ResetGravity returns the animation to NONE, while the
                        // StopGravity after the switch keeps the block resting in the placeholder.
                        // Observers get false here, whereas leaving a placeholder sends true.
                        main.Sounds.BlockPlaced();
                        NotifyObservers(new PlaceholderChangeEventArgs(Placeholder, false));
                        physics.ResetGravity();
                    }
                    break;
                case Animation.BLOCK_TO_BEGIN_TRADE:
                    // Releasing the hold every step keeps drags from moving the block while it
                    // slides. OnPointerDown can still cancel the slide by resetting the animation.
                    holding = false;
                    // Move block nicely to animation goal
                    transform.position = Vector2.Lerp(transform.position, physics.animationGoal, 0.5f);
                    // When the block has reached our animation goal...
                    if(Vector3.Distance(transform.position, physics.animationGoal) <= 0.1f) {
                        // A block resting at its trade goal checks on every step. The exchange
                        // runs on the first step where both holders hold a block, so the second
                        // block to arrive usually starts it.
                        lock(main) {
                            // If they boathave a block, move them to the other side
                            if(main.TradeLeftToRight.block != null && main.TradeRightToLeft.block != null) {
                                // Setup animation target
                                IBlock otherLeft = main.TradeLeftToRight.block;
                                IBlock otherRight = main.TradeRightToLeft.block;

                                // Right side block
                                otherLeft.Physics.animation = Animation.BLOCK_TO_OTHER_SIDE;
                                // The block from the left holder crosses to the right. Its goal is
                                // the holder's position plus 50 scaled units, plus half the
                                // block's width, plus 1; at scale 1 and width 60 that is 81 units
                                // right of the holder.
                                otherLeft.Physics.animationGoal = main.TradeLeftToRight.transform.position + new Vector3(50f * canvas.scaleFactor + otherLeft.Transform.GetComponent<RectTransform>().rect.width / 2 + 1f, 0);
                                otherLeft.Physics.side = Side.RIGHT;
                                // Reparenting moves it into the other side's container, and the
                                // side switch makes BlockPhysics pull it toward the right border
                                // once gravity resumes.
                                otherLeft.Transform.SetParent(GameObject.Find("BlocksRight").transform);

                                // Left side
                                otherRight.Physics.animation = Animation.BLOCK_TO_OTHER_SIDE;
                                // Mirror of the move above: the block from the right holder goes
                                // left by the same kind of offset.
                                otherRight.Physics.animationGoal = main.TradeRightToLeft.transform.position - new Vector3(50f * canvas.scaleFactor + otherRight.Transform.GetComponent<RectTransform>().rect.width / 2 + 1f, 0);
                                otherRight.Physics.side = Side.LEFT;
                                otherRight.Transform.SetParent(GameObject.Find("BlocksLeft").transform);

                                // Disable blocks on target
                                main.TradeLeftToRight.block = null;
                                main.TradeRightToLeft.block = null;
                            }
                        }
                    }
                    break;
                case Animation.BLOCK_TO_OTHER_SIDE:
                    // Move block nicely to animation goal
                    transform.position = Vector2.Lerp(transform.position, physics.animationGoal, 0.5f);
                    // When the block has reached our animation goal...
                    if(Vector3.Distance(transform.position, physics.animationGoal) <= 0.1f) {
                        // Arrival clears the animation and hands the block back to gravity;
                        // returning skips the StopGravity below.
                        physics.ResetGravity();
                        physics.ResumeGravity();
                        return;
                    }
                    break;
            }
            physics.StopGravity();
            return;
        }
    }

    /// <summary>
    /// The block follows the pointer. Coming within 25 units of the middle border on its own side
    /// hands it to ToTradeHolder: with the border at x 500, a left block at 480 gives 505 &gt; 500
    /// and starts the trade slide.
    /// </summary>
    public void OnDrag(PointerEventData ev) {
        // Is the block still being held?
        if(!holding)
            return;
        transform.position = ev.position;

        // Should block be transferred to trade area?
        bool leftDrop = (physics.side == Side.LEFT && transform.position.x + 25 > main.MiddleBorder.position.x);
        bool rightDrop = (physics.side == Side.RIGHT && transform.position.x - 25 < main.MiddleBorder.position.x);

        if(leftDrop || rightDrop) {
            // A block already marked BLOCK_TO_GROUND after a collision near the middle is not sent
            // to trade.
            if(physics.animation != Animation.BLOCK_TO_GROUND)
                physics.ToTradeHolder();
        }
    }

    /// <summary>
    /// Pointer down either starts a hold on an idle block or cancels a pending trade slide.
    /// </summary>
    public void OnPointerDown(PointerEventData ev) {
        touchingBlock = false;
        main.Sounds.BlockPickup();
        if(physics.animation == Animation.NONE) {
            // Making it the last sibling draws the block above the others while it is dragged.
            transform.SetAsLastSibling();

            // We're holding the block, so don't move it
            physics.StopGravity();
            holding = true;
        }
        if(physics.animation == Animation.BLOCK_TO_BEGIN_TRADE) {
            // Cancelling returns the animation to NONE and empties the trade holder on the block's
            // own side. Gravity stays overridden from the slide's StopGravity calls, so the block
            // remains under the pointer.
            physics.ResetGravity();
            if(physics.side == Side.LEFT) {
                main.TradeLeftToRight.block = null;
            }
            else {
                main.TradeRightToLeft.block = null;
            }
            holding = true;
        }
    }

    /// <summary>
    /// Release only restarts gravity for an idle held block. A block already animating into a
    /// placeholder keeps that animation, and FixedUpdate plays it now that holding is false.
    /// </summary>
    public void OnPointerUp(PointerEventData ev) {
        if(physics.animation == Animation.NONE && holding) {
            // We're not holding the block anymore
            // Gravity can resume
            physics.ResumeGravity();

            // Reset placeholder, if not already empty
            if(Placeholder != null) {
                // An idle block released while still caching a placeholder gives it up through the
                // same path as leaving its trigger, so observers are told the placeholder was
                // left.
                holding = false;
                OnTriggerExit2D(Placeholder.GetComponent<Collider2D>());
            }
        }
        holding = false;
    }

    /// <summary>
    /// Runs every physics step for each overlapping collider and handles two tags: claiming a
    /// placeholder while held, and side-to-side stacking against other blocks while idle.
    /// </summary>
    void OnTriggerStay2D(Collider2D other) {
        if(other.tag.ToLower() == "placeholder" && holding) {
            PlaceholderController pc = other.GetComponent<PlaceholderController>();
            Vector2 pos = Vector2.zero;
            if(physics.side == Side.LEFT) {
                // The target point is the placeholder's edge facing the block's side: the right
                // edge for left blocks and the left edge for right blocks.
                pos = new Vector2(other.transform.position.x + other.GetComponent<RectTransform>().rect.width / 2 * canvas.scaleFactor, other.transform.position.y);
            }
            else {
                pos = new Vector2(other.transform.position.x - other.GetComponent<RectTransform>().rect.width / 2 * canvas.scaleFactor, other.transform.position.y);
            }

            // Check if block is in placeholder; Falling on it
            bool yDown = transform.position.y > pos.y - 35f;
            bool yUp = transform.position.y < pos.y + 35f;
            bool xDown = transform.position.x > pos.x - 35f;
            bool xUp = transform.position.x < pos.x + 35f;
            
            // The centre must lie within 35 units of that point on both axes. For example, a
            // placeholder at x 300, 80 wide at scale 1, gives a point at 340 and an x window of
            // 305 to 375.
            if(yUp && yDown && xDown && xUp) {
                // Placeholder is already holding a block
                if(pc.block != null) {
                    // A placeholder already filled by any block, this one included, is left
                    // unchanged.
                    return;
                }

                // Turn this into the current placeholder
                pc.block = this;
                physics.animation = Animation.BLOCK_TO_PLACEHOLDER;
                if(physics.side == Side.LEFT) {
                    // The goal puts the block's near edge on the placeholder's centre; FixedUpdate
                    // moves it there once the pointer lets go.
                    physics.animationGoal = other.transform.position + new Vector3(rectTrans.rect.width * canvas.scaleFactor / 2, 0, 0);
                }
                else {
                    physics.animationGoal = other.transform.position - new Vector3(rectTrans.rect.width * canvas.scaleFactor / 2, 0, 0);
                }

                // Cache it
                if(Placeholder != null && Placeholder != pc) {
                    // Moving straight to a different placeholder frees the previous one.
                    Placeholder.block = null;
                }
                Placeholder = pc;
            }
            else {
                // Straying out of the window while the colliders still overlap counts as leaving
                // the placeholder.
                OnTriggerExit2D(other);
            }
            
        }

        if(other.tag.ToLower() == "block") {
            // Only cells of one cluster ignore each other; single blocks share BlocksLeft or
            // BlocksRight as parent and still collide.
            if(!holding && physics.animation == Animation.NONE && (other.transform.parent != transform.parent || other.GetComponent<ClusterBlockController>() == null)) {
                // We're touching another block
                BlockController otherBlock = other.GetComponent<BlockController>();
                ClusterBlockController clusterBlock = other.GetComponent<ClusterBlockController>();
                IBlock otherBlockFull = other.GetComponent<IBlock>();
                // When the collider's own object has no IBlock, the parent's IBlock is used
                // instead.
                if(otherBlockFull == null) {
                    otherBlockFull = other.transform.parent.GetComponent<IBlock>();
                }
                // Neighbours in any animation other than a placeholder drop are ignored.
                if(otherBlockFull.Physics.animation != Animation.NONE && otherBlockFull.Physics.animation != Animation.BLOCK_TO_PLACEHOLDER) {
                    return;
                }

                // Are we holding the clicked block or the other one?
                bool holdingCheck = (otherBlock != null && otherBlock.holding || clusterBlock != null && clusterBlock.Cluster.Holding);
                bool placeholderCheck = (otherBlock != null && otherBlock.Placeholder != null || clusterBlock != null && clusterBlock.Placeholder != null);
                // A neighbour resting idle in a placeholder and not held is treated as absent, so
                // this block does not stop against it.
                if(placeholderCheck && otherBlockFull.Physics.animation == Animation.NONE && !holdingCheck) {
                    // If it's not touching, make sure it does not trigger
                    OnTriggerExit2D(other);
                    return;
                }

                // A block resting in its own placeholder stays put rather than being pushed.
                if(Placeholder != null && physics.animation == Animation.NONE && !holding) {
                    return;
                }

                // Should block be transferred to trade area?
                bool leftDrop = (physics.side == Side.LEFT && transform.position.x + 25 > main.MiddleBorder.position.x);
                bool rightDrop = (physics.side == Side.RIGHT && transform.position.x - 25 < main.MiddleBorder.position.x);

                if(leftDrop || rightDrop) {
                    // Near the middle border the block is marked BLOCK_TO_GROUND and gravity
                    // resumes; BlockPhysics clears that mark when the block reaches its side's
                    // border.
                    physics.animation = Animation.BLOCK_TO_GROUND;
                    physics.ResumeGravity();
                }
                else {
                    if(physics.side == Side.LEFT) {
                        // Only the block farther from its border snaps, so that it sits edge to
                        // edge beside the other. With the other at x 100, both blocks 60 wide and
                        // scale 1, it moves to 100 + 30 + 30 = 160 and stops.
                        if(transform.position.x > other.transform.position.x) {
                            if(!touchingBlock)
                                main.Sounds.BlocksCollide();
                            touchingBlock = true;
                            transform.position = new Vector2(other.transform.position.x + (other.GetComponent<RectTransform>().rect.width / 2 * canvas.scaleFactor) + (rectTrans.rect.width / 2 * canvas.scaleFactor), transform.position.y);
                            physics.StopGravity();
                        }
                    }
                    if(physics.side == Side.RIGHT) {
                        // Mirror for right-side blocks: this block is placed to the left of the
                        // other.
                        if(transform.position.x < other.transform.position.x) {
                            if(!touchingBlock)
                                main.Sounds.BlocksCollide();
                            touchingBlock = true;
                            transform.position = new Vector2(other.transform.position.x - (other.GetComponent<RectTransform>().rect.width / 2 * canvas.scaleFactor) - (rectTrans.rect.width / 2 * canvas.scaleFactor), transform.position.y);
                            physics.StopGravity();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Besides trigger exits, this is called directly from release and stay handling to undo a
    /// placeholder claim or a contact.
    /// </summary>
    void OnTriggerExit2D(Collider2D other) {
        if(other.tag.ToLower() == "placeholder") {
            PlaceholderController pc = other.GetComponent<PlaceholderController>();
            // Only the cached placeholder resets the animation and notifies observers with true.
            if(pc == Placeholder) {
                physics.ResetGravity();
                NotifyObservers(new PlaceholderChangeEventArgs(Placeholder, true));
            }
            // The placeholder's block is cleared only when it points at this block, compared by
            // transform.
            if(pc.block != null && pc.block.Transform == transform) {
                pc.block = null;
            }
            if(Placeholder == pc) {
                Placeholder = null;
            }
        }
        if(other.tag.ToLower() == "block" && !holding) {
            if(physics.animation == Animation.NONE || physics.animation == Animation.BLOCK_TO_PLACEHOLDER) {
                if(other.transform.parent != transform.parent || other.GetComponent<ClusterBlockController>() == null) {
                    touchingBlock = false;
                    if(physics.animation != Animation.NONE && physics.animation != Animation.BLOCK_TO_PLACEHOLDER) {
                        return;
                    }

                    if(Placeholder != null && physics.animation == Animation.NONE && !holding) {
                        return;
                    }

                    // When contact with a neighbour ends, the block slides toward its border
                    // again, unless it rests in its placeholder.
                    physics.ResumeGravity();
                }
            }
        }
    }
}
