// Stands in for the Unity engine: time, screen, input, log, application, resources and scene loading.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The engine's clock: every frame is one fixed step.
    /// </summary>
    public static class Time
    {
        public static float deltaTime => 0.02f;
    }

    /// <summary>
    /// The screen in pixels.
    /// </summary>
    public static class Screen
    {
        public static int width => 800;
        public static int height => 600;
    }

    public enum KeyCode
    {
        Escape
    }

    /// <summary>
    /// Keys that the host pressed for this frame.
    /// </summary>
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
    }

    /// <summary>
    /// Writes log lines to the standard output as they come.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Assembly-CSharp");

        /// <summary>
        /// A folder that exists; the host may point it elsewhere.
        /// </summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set => dataPath = value;
        }

        /// <summary>
        /// Raised by Quit; the host ends its run on it.
        /// </summary>
        public static event Action quitting;

        public static void Quit() => quitting?.Invoke();
    }

    /// <summary>
    /// Assets that the host registered under their Resources paths.
    /// </summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => LoadAll<T>(path).FirstOrDefault();

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Engine.assets.TryGetValue(path, out var found) ? found.OfType<T>().ToArray() : new T[0];
        }
    }

    /// <summary>
    /// Makes a coroutine wait this much game time.
    /// </summary>
    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Both loads take effect at the end of the frame.
    /// </summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;

        public static void LoadSceneAsync(string sceneName) => Engine.sceneToLoad = sceneName;
    }
}
