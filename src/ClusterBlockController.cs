/*
 * Handles one cell of a multi-cell cluster. Pointer and trigger events on the cell act on its
 * parent, so dragging, stacking and trade routing move the whole cluster through the parent's
 * shared BlockPhysics. Placeholder and collision rules read the parent ClusterController's
 * Holding, while drags check the cell's own Holding. Placeholder claims are kept per cell, and
 * leaving one is reported to the cluster through PlaceholderLeave. Awake takes its references from
 * the parent, so a cell must sit directly under an object carrying both ClusterController and
 * BlockPhysics.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClusterBlockController : MonoBehaviour, IBlockSingle, IDragHandler, IPointerDownHandler, IPointerUpHandler {
    public ClusterController Cluster { get; private set; }
    public Transform Transform { get { return this.transform; } }
    /// <summary>
    /// Set by this cell's pointer down and cleared on release. OnDrag checks it, while trigger
    /// handling uses Cluster.Holding.
    /// </summary>
    public bool Holding { get; set; }
    public BlockPhysics Physics { get { return physics; } }
    public PlaceholderController Placeholder { get; private set; }

    private BlockPhysics physics;
    private RectTransform rectTrans;
    private MainController main;
    private Canvas canvas;
    /// <summary>
    /// Limits the collide sound to once per contact.
    /// </summary>
    private bool touchingBlock = false;

    void Awake() {
        main = Camera.main.GetComponent<MainController>();
        Cluster = transform.parent.GetComponent<ClusterController>();
        rectTrans = GetComponent<RectTransform>();
        // Physics lives on the parent, so every cell shares one animation, side and gravity state.
        physics = transform.parent.GetComponent<BlockPhysics>();
        canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
    }

    public void OnDrag(PointerEventData ev) {
        // Is the block still being held?
        if(!Holding)
            return;

        // We can't move the cluster around if it's dragging to the other side!
        transform.parent.position = ev.position;
        // The cluster still follows the pointer, but while it is crossing it is not routed to a
        // trade holder.
        if(physics.animation == Animation.BLOCK_TO_OTHER_SIDE) {
            return;
        }
        // Should block be transferred to trade area?
        bool leftDrop = (physics.side == Side.LEFT && transform.position.x + 25 > main.MiddleBorder.position.x);
        bool rightDrop = (physics.side == Side.RIGHT && transform.position.x - 25 < main.MiddleBorder.position.x);

        if(leftDrop || rightDrop) {
            if(physics.animation != Animation.BLOCK_TO_GROUND)
                physics.ToTradeHolder();
        }
    }

    public void OnPointerDown(PointerEventData ev) {
        touchingBlock = false;
        main.Sounds.BlockPickup();
        // Same hold and cancel logic as single blocks, except that the cluster parent is raised to
        // draw on top.
        if(physics.animation == Animation.NONE) {
            Holding = true;
            transform.parent.SetAsLastSibling();

            // We're holding the block, so don't move it
            physics.StopGravity();
        }
        if(physics.animation == Animation.BLOCK_TO_BEGIN_TRADE) {
            physics.ResetGravity();
            if(physics.side == Side.LEFT) {
                main.TradeLeftToRight.block = null;
            }
            else {
                main.TradeRightToLeft.block = null;
            }
            Holding = true;
        }
    }

    public void OnPointerUp(PointerEventData ev) {
        if(physics.animation == Animation.NONE && Holding) {
            // We're not holding the block anymore
            // Gravity can resume
            physics.ResumeGravity();

            // Reset placeholder, if not already empty
            if(Placeholder != null) {
                Holding = false;
                // A cell released while still caching a placeholder frees it through its exit
                // path.
                OnTriggerExit2D(Placeholder.GetComponent<Collider2D>());
            }
        }
        Holding = false;
    }

    void OnTriggerEnter2D(Collider2D other) {
        // Forwarding lets any cell that enters a trader send the whole cluster to trade.
        physics.OnTriggerEnter2D(other);
    }
    
    void OnTriggerStay2D(Collider2D other) {
        // Here a claim is only recorded; unlike single blocks, no placement animation is started.
        if(other.tag.ToLower() == "placeholder" && Cluster.Holding) {
            PlaceholderController pc = other.GetComponent<PlaceholderController>();
            Vector2 pos = Vector2.zero;
            if(physics.side == Side.LEFT) {
                pos = new Vector2(other.transform.position.x + other.GetComponent<RectTransform>().rect.width / 2 * canvas.scaleFactor, other.transform.position.y);
            }
            else {
                pos = new Vector2(other.transform.position.x - other.GetComponent<RectTransform>().rect.width / 2 * canvas.scaleFactor, other.transform.position.y);
            }

            // Check if block is in placeholder; Falling on it
            bool yDown = transform.position.y > pos.y - 30f;
            bool yUp = transform.position.y < pos.y + 30f;
            bool xDown = transform.position.x > pos.x - 30f;
            bool xUp = transform.position.x < pos.x + 30f;
            // The window is 30 units on each axis around the placeholder's facing edge, tighter
            // than the 35 used for single blocks.
            if(yUp && yDown && xDown && xUp) {
                // Only allow one block to overlap a placeholder at once
                if(pc.block != null) {
                    return;
                }

                // Turn this into the current placeholder
                pc.block = this;

                // Cache it
                if(Placeholder != null && Placeholder != pc) {
                    // Moving to another placeholder frees this cell's previous claim.
                    Placeholder.block = null;
                }
                Placeholder = pc;
            }
            else {
                OnTriggerExit2D(other);
            }
            
        }

        if(other.tag.ToLower() == "block") {
            // This block is NOT being held
            // It is NOT in an animation
            // The block clicked could be a part of the CLUSTER
            if(!Cluster.Holding && physics.animation == Animation.NONE && other.transform.parent != transform.parent) {
                // We're touching another block
                BlockController otherBlock = other.GetComponent<BlockController>();
                ClusterBlockController clusterBlock = other.GetComponent<ClusterBlockController>();
                IBlock otherBlockFull = other.GetComponent<IBlock>();
                if(otherBlockFull == null) {
                    // When the collider's own object has no IBlock, the parent's IBlock is used
                    // instead.
                    otherBlockFull = other.transform.parent.GetComponent<IBlock>();
                }
                if(otherBlockFull.Physics.animation != Animation.NONE && otherBlockFull.Physics.animation != Animation.BLOCK_TO_PLACEHOLDER) {
                    return;
                }

                // Are we holding the clicked block or the other one?
                bool holdingCheck = (otherBlock != null && otherBlock.holding || clusterBlock != null && clusterBlock.Cluster.Holding);
                bool placeholderCheck = (otherBlock != null && otherBlock.Placeholder != null || clusterBlock != null && clusterBlock.Placeholder != null);
                // A neighbour resting idle in a placeholder and not held is treated as absent.
                if(placeholderCheck && otherBlockFull.Physics.animation == Animation.NONE && !holdingCheck) {
                    // If it's not touching, make sure it does not trigger
                    OnTriggerExit2D(other);
                    return;
                }

                // A cell resting in its own placeholder keeps the cluster where it is.
                if(Placeholder != null && physics.animation == Animation.NONE && !Cluster.Holding) {
                    return;
                }

                // Should block be transferred to trade area?
                bool leftDrop = (physics.side == Side.LEFT && transform.position.x + 25 > main.MiddleBorder.position.x);
                bool rightDrop = (physics.side == Side.RIGHT && transform.position.x - 25 < main.MiddleBorder.position.x);

                if(leftDrop || rightDrop) {
                    // Near the middle border the cluster is marked BLOCK_TO_GROUND and gravity
                    // resumes, as for single blocks.
                    physics.animation = Animation.BLOCK_TO_GROUND;
                    physics.ResumeGravity();
                }
                else {
                    // clusterOffset lets the cluster be moved so that this cell, not the cluster
                    // pivot, lands edge to edge with the other block.
                    Vector3 clusterOffset = Cluster.transform.position - transform.position;
                    if(physics.side == Side.LEFT) {
                        if(transform.position.x > other.transform.position.x) {
                            if(!touchingBlock)
                                main.Sounds.BlocksCollide();
                            touchingBlock = true;
                            // At scale 1, take the other block at x 100 and the cell at 150, both
                            // 60 wide, with the cluster at 120, so the offset is −30. The cluster
                            // moves to 100 + 30 + (−30 + 30) = 130, putting the cell at 160 with
                            // its left edge on the other block's right edge at 130.
                            Cluster.transform.position = new Vector2(other.transform.position.x + (other.GetComponent<RectTransform>().rect.width / 2 * canvas.scaleFactor) + (clusterOffset.x + rectTrans.rect.width / 2 * canvas.scaleFactor), Cluster.transform.position.y);
                            physics.StopGravity();
                        }
                    }
                    if(physics.side == Side.RIGHT) {
                        if(transform.position.x < other.transform.position.x) {
                            if(!touchingBlock)
                                main.Sounds.BlocksCollide();
                            touchingBlock = true;
                            // Mirror case: other at 300, cell at 250 and cluster at 280 give an
                            // offset of 30 and a cluster x of 300 − 30 + (30 − 30) = 270. The cell
                            // then sits at 240, with its right edge at 270.
                            Cluster.transform.position = new Vector2(other.transform.position.x - (other.GetComponent<RectTransform>().rect.width / 2 * canvas.scaleFactor) + (clusterOffset.x - rectTrans.rect.width / 2 * canvas.scaleFactor), Cluster.transform.position.y);
                            physics.StopGravity();
                        }
                    }
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D other) {
        physics.OnTriggerExit2D(other);
        if(other.tag.ToLower() == "placeholder") {
            PlaceholderController pc = other.GetComponent<PlaceholderController>();
            // Leaving this cell's own placeholder clears the shared animation and reports that
            // placeholder to the cluster.
            if(pc == Placeholder) {
                physics.ResetGravity();
                Cluster.PlaceholderLeave(Placeholder);
            }
            // The placeholder's block is cleared only when it is this cell.
            if(pc.block != null && pc.block.Transform == transform) {
                pc.block = null;
            }
            if(Placeholder == pc) {
                Placeholder = null;
            }
        }
        if(other.tag.ToLower() == "block" && !Cluster.Holding) {
            if(physics.animation == Animation.NONE || physics.animation == Animation.BLOCK_TO_PLACEHOLDER) {
                // When contact with a block outside the cluster ends, gravity restarts unless this
                // cell rests in its placeholder.
                if(other.transform.parent != transform.parent) {
                    touchingBlock = false;
                    if(physics.animation != Animation.NONE && physics.animation != Animation.BLOCK_TO_PLACEHOLDER) {
                        return;
                    }

                    if(Placeholder != null && physics.animation == Animation.NONE && !Cluster.Holding) {
                        return;
                    }

                    physics.ResumeGravity();
                }
            }
        }
    }
}
