/*
 * Plays the game's sounds: each method loads a clip from Resources by path and hands it to
 * PlayOneShot, which instantiates the SoundEffect prefab, sets and starts its AudioSource, and
 * returns the new object.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public void BlocksCollide()
    {
        PlayOneShot(Resources.Load<AudioClip>("Sounds/Block_Collide"));
    }

    public void BlockPickup()
    {
        PlayOneShot(Resources.Load<AudioClip>("Sounds/Block_Pickup"));
    }

    public void BlockPlaced()
    {
        PlayOneShot(Resources.Load<AudioClip>("Sounds/Block_Place"));
    }

    public void GUIButtonPress()
    {
        PlayOneShot(Resources.Load<AudioClip>("Sounds/GUI_ButtonPress"));
    }

    public void TradeComplete()
    {
        PlayOneShot(Resources.Load<AudioClip>("Sounds/Trade_Complete"));
    }

    public void LevelDone()
    {
        PlayOneShot(Resources.Load<AudioClip>("Sounds/Victory_Cheer"));
    }

    public void TradeUnlock()
    {
        PlayOneShot(Resources.Load<AudioClip>("Sounds/Trade_Unlock"));
    }

    public void PlayMenuTheme()
    {
        GameObject oldMusic = GameObject.Find("ThemeMusic");
        // The theme starts only when no object named ThemeMusic exists; the new one loops and
        // takes that name, so later calls leave the running theme alone.
        if(oldMusic == null)
        {
            GameObject themeMusic = PlayOneShot(Resources.Load<AudioClip>("Sounds/Menu_Theme"));
            themeMusic.GetComponent<AudioSource>().loop = true;
            themeMusic.name = "ThemeMusic";
        }        
    }

    public GameObject PlayOneShot(AudioClip clip)
    {
        GameObject newSound = Instantiate(Resources.Load<GameObject>("Prefabs/SoundEffect"));
        newSound.GetComponent<AudioSource>().clip = clip;
        newSound.GetComponent<AudioSource>().Play();
        return newSound;
    }
}
