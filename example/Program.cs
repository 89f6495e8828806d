// The example host: does the engine's part. It registers the scenes, loads "start", then reads one
// command a line from standard input and runs one frame after each.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// quit turns true when Application.quitting fires, and the loop then stops before reading another
// line.
bool quit = false;
Application.quitting += () => quit = true;
Scenes.Register();
Engine.LoadScene("start");
// One frame before any input runs Start on the loaded scripts, so the first command meets a
// started scene.
Engine.Frame();

string line;
while (!quit && (line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // A blank line runs no frame.
    if (words.Length == 0)
        continue;
    // Each word after the command becomes a float read in the invariant culture, and a word that
    // does not parse becomes 0; for "press 400 abc" numbers is [400, 0].
    float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : 0).ToArray();
    switch (words[0])
    {
        case "press": Engine.Press(new Vector2(numbers[0], numbers[1])); break;
        case "drag": Engine.Drag(new Vector2(numbers[0], numbers[1])); break;
        case "release": Engine.Release(); break;
        // The key name is matched to KeyCode ignoring case; Frame clears keys at its end, so only
        // one frame sees the press.
        case "key": Engine.PressKey(Enum.Parse<KeyCode>(words[1], true)); break;
        // Run rounds the seconds up to whole frames after taking off a thousandth of a frame, so
        // float error cannot add one; the frame after the switch then adds one more.
        case "wait": Engine.Run(numbers[0]); break;
        case "load": Engine.LoadScene(words[1]); break;
        case "click":
            // Find sees only active objects, and ?. turns a missing object into a null button.
            Button button = GameObject.Find(words[1])?.GetComponent<Button>();
            if (button != null && button.interactable)
                button.onClick();
            else
                Console.WriteLine("No button " + words[1] + " to click");
            break;
        case "show":
            foreach (Transform root in Engine.Roots)
                Show(root, "");
            break;
        default: Console.WriteLine("Commands: press X Y, drag X Y, release, key escape, wait SECONDS, load SCENE, click NAME, show"); break;
    }
    // Every non-blank line ends with one frame, which carries out the destroys and any scene load
    // that the command requested.
    Engine.Frame();
}

// Prints an active object, indented under its parent, with what a player would see of it.
static void Show(Transform t, string indent)
{
    // An inactive object is skipped together with its whole subtree.
    if (!t.gameObject.activeSelf)
        return;
    // World position to at most one decimal: 100 prints as 100 and 12.34 as 12.3.
    string seen = indent + t.name + " (" + t.position.x.ToString("0.#", CultureInfo.InvariantCulture) + ", " + t.position.y.ToString("0.#", CultureInfo.InvariantCulture) + ")";
    Text text = t.GetComponent<Text>();
    Image image = t.GetComponent<Image>();
    RawImage raw = t.GetComponent<RawImage>();
    Button button = t.GetComponent<Button>();
    AudioSource source = t.GetComponent<AudioSource>();
    Animator animator = t.GetComponent<Animator>();
    if (text != null) seen += " text \"" + text.text + "\"";
    if (image != null) seen += " sprite " + (image.sprite?.name ?? "none");
    if (raw != null) seen += " uv " + raw.uvRect.x.ToString("0.##", CultureInfo.InvariantCulture) + " " + raw.uvRect.y.ToString("0.##", CultureInfo.InvariantCulture);
    // Only the first Graphic on the object is checked.
    if (t.GetComponent<Graphic>() is Graphic drawn && !drawn.enabled) seen += " hidden";
    if (button != null) seen += button.interactable ? " interactable" : " not interactable";
    if (source != null) seen += " clip " + source.clip?.name + (source.isPlaying ? " playing" : "");
    if (animator?.state != null) seen += " state " + animator.state;
    Console.WriteLine(seen);
    foreach (Transform child in t)
        Show(child, indent + "  ");
}
