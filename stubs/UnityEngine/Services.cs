// Stand-in for the Unity engine: time, input, saved preferences, scenes and the application, as far
// as the game calls them.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => 1f / 60;
    }

    public enum KeyCode
    {
        Escape,
        R,
        P
    }

    /// <summary>
    /// Reads the input that the host sets for the frame.
    /// </summary>
    public static class Input
    {
        public static Vector3 mousePosition => Host.mousePosition;

        public static float GetAxis(string axisName) => Host.axes.TryGetValue(axisName, out float value) ? value : 0;

        public static bool GetButton(string buttonName) => Host.held.Contains(buttonName);

        public static bool GetButtonDown(string buttonName) => Host.down.Contains(buttonName);

        public static bool GetKeyDown(KeyCode key) => Host.down.Contains(key.ToString());
    }

    /// <summary>
    /// Kept as key=value lines in the file at Host.prefsPath, so they last from one run to the next.
    /// </summary>
    public static class PlayerPrefs
    {
        public static int GetInt(string key, int defaultValue = 0)
        {
            string line = File.Exists(Host.prefsPath) ? File.ReadLines(Host.prefsPath).FirstOrDefault(l => l.StartsWith(key + "=")) : null;
            return line == null ? defaultValue : int.Parse(line.Substring(key.Length + 1));
        }

        public static void SetInt(string key, int value)
        {
            var lines = File.Exists(Host.prefsPath) ? File.ReadLines(Host.prefsPath).Where(l => !l.StartsWith(key + "=")).ToList() : new System.Collections.Generic.List<string>();
            lines.Add(key + "=" + value);
            File.WriteAllLines(Host.prefsPath, lines);
        }

        public static void DeleteAll() => File.Delete(Host.prefsPath);
    }

    public static class Application
    {
        /// <summary>
        /// The run ends after this frame.
        /// </summary>
        public static void Quit()
        {
            Host.quit = true;
            Host.output.WriteLine("quit");
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Draws nothing: there is no renderer.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    /// <summary>
    /// Counted in game time.
    /// </summary>
    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Loads at the end of the frame: the scene's objects go and the registered builder runs.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Host.sceneToLoad = sceneBuildIndex;
    }
}
