/*
 * Bobs a UI title vertically: after a five-second wait it dips toward -35, rises toward -25, then
 * settles at -30 and waits again.
 */
using UnityEngine;

public class TitleAnimationController : MonoBehaviour {

    RectTransform rectTrans;

    /// <summary>
    /// Seconds since the last settle; the bob runs only after this exceeds timeout.
    /// </summary>
    float timepassed;
    Direction dir = Direction.DOWN;
    float timeout = 5;

    void Start () {
        rectTrans = GetComponent<RectTransform> ();
    }

    void Update () {
        if (timepassed > timeout) {
            if (dir == Direction.DOWN) {
                // Easing step: each frame covers 10*deltaTime of the remaining gap, about a sixth
                // at 60 fps.
                rectTrans.anchoredPosition = Vector3.Lerp (rectTrans.anchoredPosition, new Vector3(rectTrans.anchoredPosition.x, -35), 10 * Time.deltaTime);
                // A descent from above -28 ends here: snap to -30, restart the wait, and keep dir
                // DOWN.
                if (rectTrans.anchoredPosition.y <= -28 && rectTrans.anchoredPosition.y >= -29) {
                    timepassed = 0;
                    rectTrans.anchoredPosition = new Vector2 (rectTrans.anchoredPosition.x, -30);
                    return;
                    
                }
                if (rectTrans.anchoredPosition.y <= -34.9f) {
                    dir = Direction.UP;
                }
            } else {
                rectTrans.anchoredPosition = Vector3.Lerp (rectTrans.anchoredPosition, new Vector3 (rectTrans.anchoredPosition.x, -25), 10 * Time.deltaTime);
                if (rectTrans.anchoredPosition.y >= -25.1f) {
                    dir = Direction.DOWN;
                }
            }
        }
        timepassed += Time.deltaTime;
    }
}
