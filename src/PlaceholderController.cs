/*
 * Shows whether the placeholder is occupied by moving its texture's vertical UV offset, to 0 when
 * a block is set and 0.5 when it is empty, while keeping x, width and height.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlaceholderController : MonoBehaviour
{
    public IBlockSingle block;
    public Side side;
    private RawImage img;

    private void Start()
    {
        img = GetComponent<RawImage>();
    }

    private void Update()
    {
        if (block != null)
        {
            img.uvRect = new Rect(img.uvRect.x, 0f, img.uvRect.width, img.uvRect.height);
        }
        else
        {
            img.uvRect = new Rect(img.uvRect.x, 0.5f, img.uvRect.width, img.uvRect.height);
        }
    }
}
