/*
 * Runs the level-select screen: it enables the level buttons up to the saved level and returns to
 * the start scene on Escape.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainLevelSelectController : MonoBehaviour
{
    private void Start()
    {
        LoadSaveFile();
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadSceneAsync("start");
        }
    }

    public void LoadSaveFile()
    {
        // SaveController.Awake has already loaded the file before this Start runs.
        int level = GetComponent<SaveController>().Level;
        GameObject parent = GameObject.Find("Buttons");
        // Buttons Level1 to LevelN, where N is the child count of Buttons, are looked up by name;
        // with 3 saved, Level1 to Level3 are enabled and later ones disabled. Names that are not
        // found are skipped.
        for (int i = 1; i <= parent.transform.childCount; i++)
        {
            GameObject obj = GameObject.Find("Level" + i);
            if (obj != null)
            {
                if (i <= level)
                {
                    obj.GetComponent<Button>().interactable = true;
                }
                else
                {
                    obj.GetComponent<Button>().interactable = false;
                }
            }
        }
    }
}
