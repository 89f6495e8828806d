using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a trade slot that plays an unlock animation and then blinks when empty or scrolls toward
/// the other side when it holds a block.
/// </summary>
public class TradeController : MonoBehaviour {
	
	public Side side; // The side of the TradeController. Use the editor for this.
	public IBlock block; // The block currently in the TradeController. Don't use the editor for this.

	RawImage img; // RawImage component on TradeController.
	RawImage lockImg; // RawImage component on the child lock.
	float blinkTimePassed; // Used to calculate the time it has passed since the end of the last blink, in seconds.
	float animationTimePassed; // Used to calculate the time it has passed since the end of the last animation frame, in seconds.
	
	float blinkTime = 0.5f; // The time of a blink.
	float animationTime = 0.25f; // The time of a unlocking animation frame.
	bool locked = true; // Is TradeController locked at the start of the game?
	int animationFrame = -1; // What animation frame should be played? Play nothing by default.
	/// <summary>
	/// Frame n of the unlock animation shows the lock at this v offset; four frames at 0.25 s each
	/// take 1 s.
	/// </summary>
	float[] lockPositions = { 0.75f, 0.5f, 0.0f, 1f }; // The lock's positions on the UVRect.

	/// <summary>
	/// Setting false only starts the animation; locked stays true until Update finishes the last
	/// frame.
	/// </summary>
	public bool Locked {
		get { return locked; }
		set {
			// Resets the slot texture to its side's resting row before locking or unlocking.
			if (side == Side.LEFT) img.uvRect = new Rect (0, 0.75f, img.uvRect.width, img.uvRect.height);
			else img.uvRect = new Rect (0, 0.5f, img.uvRect.width, img.uvRect.height);

			if (!value) {
				animationFrame = 0;
				animationTimePassed = 0;
				// Needs a SoundController on the main camera.
				Camera.main.GetComponent<SoundController> ().TradeUnlock ();
			}
			else {
				locked = value;
				lockImg.enabled = true;
			}
		}
	}

	void Awake () {
		img = GetComponent<RawImage> (); 
		lockImg = transform.Find("Lock").GetComponent<RawImage>(); 
	}

	void Update () {
		if (animationFrame >= 0) {
			animationTimePassed += Time.deltaTime; // Add to time passed since the last switch.
			if (animationTimePassed >= animationTime) {
				animationFrame++;
				animationTimePassed = 0;
			}
			// Checked before indexing so the frame never reads past lockPositions.
			if (animationFrame >= lockPositions.Length) {
				animationFrame = -1;
				locked = false;
				lockImg.enabled = false;
				return;
			} else {
				lockImg.uvRect = new Rect(0, lockPositions[animationFrame], 1, 0.25f);
			}
		}
		// Keeps the slot still until the unlock animation has ended.
		if (locked) return; // Don't change anything if the TradeController is locked.
		float x = img.uvRect.x;
		float y = img.uvRect.y;
		if (side == Side.LEFT) {
			if (block != null) { // Move the Rect to the right if there is a block in the TradeController.
				// The x offset keeps growing with no wrap, so the scroll relies on the texture
				// repeating.
				x -= Time.deltaTime * 0.3f;
				y = 0.75f;
			} else { // Prevent the Rect to stay on top of a block when there isn't one.
				x = 0;
				blinkTimePassed += Time.deltaTime; // Add to time passed since the last switch.
				if (blinkTimePassed >= blinkTime) {
					// Empty slots swap between two texture rows every blinkTime (0.5 s); any other
					// y goes to the lit row first.
					if (y == 0.75f) y = 0.25f;
					else y = 0.75f;
					
					blinkTimePassed = 0;
				}
			}
		} else {
			if (block != null) { // Move the Rect to the left if there is a block in the TradeController.
				x += Time.deltaTime * 0.3f;
				y = 0.5f;
			} else { // Prevent the Rect to stay on top of a block when there isn't one.
				x = 0.5f;
				blinkTimePassed += Time.deltaTime; // Add to time passed since the last switch.
				if (blinkTimePassed >= blinkTime) {
					if (y == 0.5f) y = 0.0f;
					else y = 0.5f;
					
					blinkTimePassed = 0;
				}
			}
		}
		img.uvRect = new Rect(x, y, img.uvRect.width, img.uvRect.height); // Set the new Rect.
	}
}
