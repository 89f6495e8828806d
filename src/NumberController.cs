/*
 * Shows a floating number popup: Start sets its text, a random colour and a rotation based on its
 * side, and Update fades and enlarges it until it is gone.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NumberController : MonoBehaviour
{
    public Side side;
    public int number;
    private Text text;
    private Color[] colors = new Color[]
    {
        Color.blue,
        Color.cyan,
        Color.green,
        Color.magenta,
        Color.red,
        Color.yellow
    };

    private void Start()
    {
        text = GetComponent<Text>();
        text.text = number.ToString();

        // Each number gets its own material copy, so recolouring it leaves other texts alone. The
        // copy is destroyed with the number.
        text.material = new Material(Resources.Load<Material>("Materials/Text"));
        text.material.color = colors[UnityEngine.Random.Range(0, 1000) % colors.Length];

        if (side == Side.LEFT)
        {
            // Turned -90 degrees on the LEFT side and 90 degrees on the RIGHT; any other side
            // keeps its rotation.
            transform.localEulerAngles = new Vector3(0, 0, -90);
        }
        else if (side == Side.RIGHT)
        {
            transform.localEulerAngles = new Vector3(0, 0, 90);
        }
    }

    private void Update()
    {
        Color color = text.material.color;
        // Alpha drops by 0.01 per frame while the scale grows by 0.04, so from alpha 1 and scale 1
        // the popup lasts about 100 frames and ends near scale 5.
        color.a -= 0.01f;
        text.material.color = color;
        transform.localScale += new Vector3(0.04f, 0.04f);
        if (color.a <= 0)
        {
            Destroy(text.material);
            Destroy(gameObject);
        }
    }
}
