/*
 * Moves a block or cluster sideways toward its own side's border on each physics step, a pull the
 * other controllers treat as gravity, and routes it to a trade holder. Those controllers pause the
 * pull with StopGravity, restart it with ResumeGravity and clear the animation state with
 * ResetGravity. The animation and animationGoal fields are written both here and by those
 * controllers. FixedUpdate here only reads animation, to end BLOCK_TO_GROUND at the border.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockPhysics : MonoBehaviour {
    public Side side;
    /// <summary>
    /// Shared animation state; NONE lets the block be dragged, stacked and pulled by gravity.
    /// </summary>
    public Animation animation = Animation.NONE;
    public Vector2 animationGoal = Vector2.zero;
    /// <summary>
    /// True while gravity is overridden (stopped).
    /// </summary>
    public bool GravityOverridden {
        get { return overrideGravity; }
    }

    private bool overrideGravity = false;
    /// <summary>
    /// Current sideways speed per physics step. It ramps up while gravity runs and is zeroed on any
    /// stop or arrival.
    /// </summary>
    private float moveSpeed = 0;

    private RectTransform rectTrans;
    private MainController main;
    private Canvas canvas;

    void Start() {
        main = Camera.main.GetComponent<MainController>();
        rectTrans = GetComponent<RectTransform>();
        canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
    }

    void FixedUpdate() {
        // Do we override gravity?
        if(!overrideGravity) {
            // Move block towards its side
            moveSpeed = Mathf.Lerp(moveSpeed, 50f, 0.05f);
            float pos = transform.position.x;

            // Block is standing on left side
            if(side == Side.LEFT) {
                // Block move left
                rectTrans.anchoredPosition -= new Vector2(moveSpeed, 0);
                // pos becomes the block's outer edge in world units. Within 1 unit of the border,
                // or past it, the block snaps so its edge touches the border, and its speed drops
                // to zero.
                pos -= (rectTrans.rect.width/2f) * canvas.scaleFactor;
                if(pos - main.LeftBorder.position.x <= 1) {
                    // The sound needs a speed above 2.5, so a block that reaches the border on its
                    // first step, at exactly 2.5, stays silent.
                    if(moveSpeed > 2.5f)
                        main.Sounds.BlocksCollide();
                    transform.position = new Vector2(main.LeftBorder.position.x + rectTrans.rect.width / 2 * canvas.scaleFactor, transform.position.y);
                    moveSpeed = 0;
                    // Reaching the border ends a BLOCK_TO_GROUND move.
                    if(animation == Animation.BLOCK_TO_GROUND)
                        animation = Animation.NONE;
                }
            }
            // Block is standing on right side
            else {
                // Block move right
                rectTrans.anchoredPosition += new Vector2(moveSpeed, 0);
                pos += (rectTrans.rect.width / 2f) * canvas.scaleFactor;
                if(main.RightBorder.position.x - pos <= 1) {
                    if(moveSpeed > 2.5f)
                        main.Sounds.BlocksCollide();
                    transform.position = new Vector2(main.RightBorder.position.x - rectTrans.rect.width / 2 * canvas.scaleFactor, transform.position.y);
                    moveSpeed = 0;
                    if(animation == Animation.BLOCK_TO_GROUND)
                        animation = Animation.NONE;
                }
            }
        }
    }

    public void StopGravity() {
        overrideGravity = true;
        moveSpeed = 0;
    }

    public void ResumeGravity() {
        overrideGravity = false;
    }

    /// <summary>
    /// Clears the animation, the goal and the speed but leaves the gravity override as it was, so
    /// callers pair it with ResumeGravity or StopGravity.
    /// </summary>
    public void ResetGravity() {
        moveSpeed = 0;
        animationGoal = Vector2.zero;
        animation = Animation.NONE;
    }

    public void OnTriggerEnter2D(Collider2D other) {
        if(other.tag.ToLower() == "trader") {
            // Entering a trader starts the trade slide unless the block is already crossing to the
            // other side.
            if(animation != Animation.BLOCK_TO_OTHER_SIDE) {
                ToTradeHolder();
            }
        }
    }

    public void OnTriggerExit2D(Collider2D other) {}

    public void ToTradeHolder() {
        // If main is null, we're still in prefab editor
        if(main == null)
            return;
        // Is this block already repositioning to trade holder?
        if(animation == Animation.BLOCK_TO_BEGIN_TRADE)
            return;

        // If it isn't, set it up so we have the correct animation goal
        animation = Animation.BLOCK_TO_BEGIN_TRADE;
        TradeController holder = main.TradeLeftToRight;
        if(side == Side.LEFT) {
            // The goal stops 50 scaled units short of the holder, on the block's own side.
            animationGoal = main.TradeLeftToRight.transform.position - new Vector3(50f * canvas.scaleFactor, 0);
        }
        else {
            animationGoal = main.TradeRightToLeft.transform.position + new Vector3(50f * canvas.scaleFactor, 0);
            holder = main.TradeRightToLeft;
        }
        // A locked holder cancels the slide. The block returns to gravity and is released from the
        // pointer, through BlockController for a single block and otherwise through the
        // ClusterController in its parent.
        if(holder.Locked) {
            ResetGravity();
            ResumeGravity();
            BlockController bc = GetComponent<BlockController>();
            ClusterController cc = GetComponentInParent<ClusterController>();
            if(bc != null)
                bc.holding = false;
            else
                cc.Holding = false;
            ResetGravity();
            return;
        }
        // Another block already waiting in this holder is sent back to gravity before this one
        // takes its place.
        if(holder.block != null && holder.block.Physics != this) {
            holder.block.Physics.ResetGravity();
            holder.block.Physics.ResumeGravity();
        }
        holder.block = GetComponent<IBlock>();
    }
}
