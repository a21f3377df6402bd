/*
 * Replays a text script of input against the engine host, one command per line, while keeping held
 * input alive across later commands. Start registers the scenes, empties the host's input sets and
 * loads scene 0. Run splits a line into a command, a name that may contain spaces, and trailing
 * numbers, then either edits Host.down, Host.held and Host.axes or steps frames through Frames.
 * Each hold or axis is logged in inputs with the frame it ends on. Frames advances that counter
 * with Host.Frame and drops any input whose end has come, so time passes only during wait, press
 * and click. The show command prints a component's fields through Fields and Describe.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Plays a script of input, one command a line, at 60 frames a second. hold and axis go on for
/// their seconds while the script goes on; wait, press and click let time pass.
/// </summary>
public static class Play
{
    // Buttons held and axes set, with the frame they end on.
    static readonly List<(string name, bool isAxis, int until)> inputs = new List<(string, bool, int)>();
    /// <summary>
    /// Counts frames stepped by Frames, and the end frames in inputs are measured against it; Start
    /// does not reset it.
    /// </summary>
    static int frame;
    static readonly string[] commands = { "wait", "aim", "press", "hold", "axis", "click", "show" };

    public static void Start()
    {
        Scenes.Register();
        inputs.Clear();
        Host.down.Clear();
        Host.held.Clear();
        Host.axes.Clear();
        Host.quit = false;
        Host.LoadScene(0);
    }

    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : "";
        // The numbers come last; a name (such as "Mouse X") may hold spaces.
        int count = command == "wait" || command == "hold" ? 1 : command == "axis" ? 2 : 0;
        // Example: "axis Mouse X 0.5 2" gives 5 words and count 2, so nameWords is 2, the name is
        // "Mouse X" and the numbers are 0.5 and 2. Too few words make nameWords negative, and Take
        // then yields an empty name.
        int nameWords = words.Length - 1 - count;
        string name = string.Join(" ", words.Skip(1).Take(nameWords));
        var numbers = new float[count];
        // Only wait may have no name, and every other command needs one. A negative nameWords
        // fails this check before the Range lambda runs, so the lambda never indexes past the
        // words. Numbers are parsed in the invariant culture, so "0.5" reads the same on every
        // machine.
        bool read = commands.Contains(command) && (command == "wait" ? nameWords == 0 : nameWords > 0)
            && Enumerable.Range(0, count).All(i => float.TryParse(words[1 + nameWords + i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i]));
        // The object is looked up for every command, but only click, aim and show use it. A name
        // that is unknown or inactive leads to the final "cannot find" branch.
        GameObject target = GameObject.Find(name);
        if (!read)
        {
            Host.output.WriteLine("cannot read: " + line);
        }
        else if (command == "wait")
        {
            Frames(numbers[0]);
        }
        else if (command == "press" || command == "hold")
        {
            Host.down.Add(name);
            Host.held.Add(name);
            // A press ends one frame on. A hold ends after its seconds: "hold Fire1 0.5" at frame
            // 10 ends at frame 40. Host.Frame itself clears Host.down after each frame, so the
            // button is down for one frame only.
            inputs.Add((name, false, frame + (command == "press" ? 1 : Count(numbers[0]))));
            if (command == "press")
            {
                // Steps a single frame so the game sees the press before Frames releases it.
                Frames(1f / 60);
            }
        }
        else if (command == "axis")
        {
            Host.axes[name] = numbers[0];
            // The value stays set until its frame count passes, then Frames removes the axis from
            // Host.axes.
            inputs.Add((name, true, frame + Count(numbers[1])));
        }
        else if (command == "click" && Scenes.clicks.ContainsKey(name) && target != null)
        {
            // The registered action runs only if its object also exists as an active scene object.
            Scenes.clicks[name]();
            Frames(1f / 60);
        }
        else if (command == "aim" && target != null)
        {
            GameObject camera = GameObject.Find("Camera");
            // Host.Aim moves the mouse onto the target's screen point and fails when the point
            // lies behind the camera.
            if (camera == null || !Host.Aim(camera.GetComponent<Camera>(), target.transform.position))
            {
                Host.output.WriteLine("cannot aim at " + name + ": it is not in view");
            }
        }
        else if (command == "show" && target != null)
        {
            foreach (Component component in Host.Components(target))
            {
                Host.output.WriteLine(name + "." + component.GetType().Name + ": " + string.Join(" ", Fields(component)));
            }
        }
        else
        {
            Host.output.WriteLine("cannot find " + name);
        }
    }

    /// <summary>
    /// Rounds to whole frames: 0.5 s gives 30 frames, and 0.01 s gives round(0.6) = 1.
    /// </summary>
    static int Count(float seconds) => (int)Math.Round(seconds * 60);

    static void Frames(float seconds)
    {
        // Stops early once the game asks to quit.
        for (int i = 0; i < Count(seconds) && !Host.quit; i++)
        {
            Host.Frame();
            frame++;
            // The matches are copied first, since the loop removes them from inputs.
            foreach (var input in inputs.Where(input => input.until <= frame).ToList())
            {
                inputs.Remove(input);
                if (input.isAxis)
                {
                    Host.axes.Remove(input.name);
                }
                else
                {
                    Host.held.Remove(input.name);
                }
            }
        }
    }

    /// <summary>
    /// Each field of the component, private ones too; engine objects by name.
    /// </summary>
    static IEnumerable<string> Fields(Component component)
    {
        // Walks up the base classes so that inherited fields of game classes are printed, stopping
        // before the engine's own base types.
        for (Type type = component.GetType(); type != typeof(Component) && type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                yield return field.Name + "=" + Describe(field.GetValue(component));
            }
        }
    }

    static string Describe(object value)
    {
        // The string case must come before IEnumerable, or the text would print as a list of
        // characters. Numbers use the invariant culture.
        return value switch
        {
            null => "null",
            Object obj => obj.name,
            string text => "\"" + text + "\"",
            LayerMask mask => ((int)mask).ToString(),
            Quaternion rotation => rotation.eulerAngles.ToString(),
            IEnumerable items => "[" + string.Join(", ", items.Cast<object>().Select(Describe)) + "]",
            IFormattable number => number.ToString(null, CultureInfo.InvariantCulture),
            _ => value.ToString()
        };
    }
}
