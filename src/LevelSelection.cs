using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Carries the level chosen on the level-select screen into main, where MainController reads it
/// and destroys this object.
/// </summary>
public class LevelSelection : MonoBehaviour
{
    public int SelectedLevel { get; private set; }

    /// <summary>
    /// Called by the level buttons. The object is kept across the load only once a level is chosen,
    /// so a later plain start of main starts at level 1.
    /// </summary>
    public void SelectLevel(int level)
    {
        SelectedLevel = level;
        DontDestroyOnLoad(gameObject);
        SceneManager.LoadScene("main");
    }
}
