/*
 * Keeps the highest unlocked level in a text file named blockswap.conf under the persistent data
 * path, with one "key = value" line per setting.
 */
using System;
using UnityEngine;

public class SaveController : MonoBehaviour
{
    private string path = string.Empty;

    public int Level { get; set; }

    private void Awake()
    {
        // Level defaults to 1, and Load runs in Awake, so other components see the saved value by
        // the time their Start runs.
        Level = 1;
        path = Application.persistentDataPath + "/blockswap.conf";
        Load();
    }

    public void Save()
    {
        // Overwrites the whole file with just the Level line.
        using (var writer = new System.IO.StreamWriter(path, false))
        {
            writer.WriteLine("Level = " + Level);
        }
    }

    public void Load()
    {
        if (!System.IO.File.Exists(path))
        {
            // A missing file is created empty, which leaves Level at 1.
            var file = System.IO.File.CreateText(path);
            file.Close();
        }

        using (var reader = new System.IO.StreamReader(path))
        {
            var file = reader.ReadToEnd();
            var lines = file.Split(new[] { "\n" }, StringSplitOptions.None);

            foreach (string text in lines)
            {
                var kvp = text.Split('=');
                if (kvp.Length < 2)
                    continue;

                // Keys are matched without case and both parts are trimmed, so "level=4" and a
                // trailing carriage return still read correctly; any text after a second '=' is
                // ignored.
                LoadProperty(kvp[0].Trim(), kvp[1].Trim());

            }
        }
    }

    public void Delete()
    {
        Level = 1;
        System.IO.File.Delete(path);
    }

    private void LoadProperty(string key, string value)
    {
        try
        {
            switch (key.ToLower())
            {
                case "level":
                    Level = Convert.ToInt32(value);
                    break;
            }

        }
        catch (FormatException)
        {
            // A non-numeric value leaves Level unchanged.
            Debug.LogError("Kon value voor '" + key + "' niet casten");
        }
    }
}
