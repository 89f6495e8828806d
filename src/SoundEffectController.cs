/*
 * Keeps a sound object alive across scene loads and destroys it once its clip stops playing; a
 * looping source never stops, and an object without a clip is kept.
 */
using UnityEngine;

public class SoundEffectController : MonoBehaviour
{
    private AudioSource source;

    private void Start()
    {
        source = GetComponent<AudioSource>();
        DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {
        if(source.clip != null)
        {
            if(!source.isPlaying)
            {
                Destroy(gameObject);
            }
        }
    }
}
