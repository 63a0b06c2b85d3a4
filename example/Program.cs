/*
 * Drives the game from text commands. Main points the scene builder at Scenes.Build, loads the
 * menu, then reads standard input line by line until input ends or quit is set. Each non-empty
 * line is echoed with "> " and dispatched on its first word: look walks the active roots through
 * Look, wait and key step Engine, and any other word goes to Click. Click finds an active object
 * by name and calls a public method on one of its own components by reflection. The quit field is
 * shared between the Application.quitting handler and the read loop.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host: plays the engine's part. It loads the menu scene and reads commands from standard
/// input: look, wait SECONDS, key KEYCODE, OBJECT METHOD [ARG...], quit.
/// </summary>
public static class Program
{
    /// <summary>
    /// Set only by the Application.quitting handler registered in Main; the read loop checks it
    /// before reading each line.
    /// </summary>
    static bool quit;

    public static void Main()
    {
        Engine.SceneBuilder = Scenes.Build;
        Application.quitting += () => quit = true;
        UnityEngine.SceneManagement.SceneManager.LoadScene("menu");
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            // RemoveEmptyEntries collapses repeated spaces, so "wait  2" still gives two words; a
            // blank line gives none and is skipped without an echo.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line);
            switch (words[0])
            {
                case "look":
                    Console.WriteLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                    // Only roots that are active themselves are listed, and Look skips inactive
                    // children the same way, so hidden popups and screens are left out.
                    foreach (GameObject root in Engine.Roots.Where(r => r.activeSelf))
                    {
                        Look(root.transform, "  ");
                    }
                    break;
                case "wait":
                    // Invariant culture makes "0.5" parse the same under any locale.
                    Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "key":
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]);
                    // The key is held for one frame only: added, one frame run, then removed.
                    Engine.KeysHeld.Add(key);
                    Engine.Frame();
                    Engine.KeysHeld.Remove(key);
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Click(words);
                    break;
            }
        }
        // When input ends without a quit command, Quit still runs; it is not called a second time
        // when quitting was already raised.
        if (!quit)
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Calls the public method on the first component of the active object that has it, then runs
    /// one frame. A Button on the object that is not interactable ignores the click.
    /// </summary>
    static void Click(string[] words)
    {
        GameObject target = GameObject.Find(words[0]);
        Button button = target == null ? null : target.GetComponent<Button>();
        // A lone word gets the same message as a missing object, since there is no method name to
        // call.
        if (target == null || words.Length < 2)
        {
            Console.WriteLine("no active object " + words[0]);
            return;
        }
        // The click is refused before any method lookup, so the button's own interactable flag is
        // the only check.
        if (button != null && !button.interactable)
        {
            Console.WriteLine("button off");
            return;
        }
        string[] args = words.Skip(2).ToArray();
        // Passing true includes inactive components, and the filter keeps only those on target
        // itself; the first component that has a matching method wins.
        foreach (MonoBehaviour component in target.GetComponentsInChildren<MonoBehaviour>(true).Where(c => c.gameObject == target))
        {
            // The match is on name and parameter count only, so among overloads with the same
            // count the first one returned is used; static methods are called with a null
            // instance.
            MethodInfo method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == words[1] && m.GetParameters().Length == args.Length);
            if (method != null)
            {
                // Enum parameters parse by member name; all others go through Convert.ChangeType,
                // e.g. the argument "2" for an int parameter becomes 2.
                object[] values = method.GetParameters().Select((p, i) => p.ParameterType.IsEnum
                    ? Enum.Parse(p.ParameterType, args[i])
                    : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                // The call is handed to Engine.Invoke and one frame follows; a non-void result
                // prints as "= " plus its text.
                Engine.Invoke(() =>
                {
                    object result = method.Invoke(method.IsStatic ? null : component, values);
                    if (method.ReturnType != typeof(void))
                    {
                        Console.WriteLine("= " + result);
                    }
                });
                Engine.Frame();
                return;
            }
        }
        // Reached when no component on the object has a public method with that name and that
        // argument count.
        Console.WriteLine("no method " + words[1] + " on " + words[0]);
    }

    /// <summary>
    /// Prints an active object with what it shows, then its active children, indented.
    /// </summary>
    static void Look(Transform t, string indent)
    {
        string shows = "";
        // Only Text components on this very object count, so a child's label prints under the
        // child; several texts are joined, each one quoted.
        foreach (Text text in t.gameObject.GetComponentsInChildren<Text>().Where(c => c.gameObject == t.gameObject))
        {
            shows += " \"" + text.text + "\"";
        }
        Slider slider = t.GetComponent<Slider>();
        CanvasGroup group = t.GetComponent<CanvasGroup>();
        Light light = t.GetComponent<Light>();
        LineRenderer line = t.GetComponent<LineRenderer>();
        Button button = t.GetComponent<Button>();
        // The format "0.##" drops trailing zeros, so 0.5 prints as 0.5 and 1 as 1.
        shows += slider != null ? " slider " + slider.value.ToString("0.##") : "";
        shows += group != null ? " alpha " + group.alpha.ToString("0.##") : "";
        shows += light != null ? " light " + light.intensity : "";
        shows += line != null && line.positionCount > 0 ? " line " + line.positionCount + " points to " + line.GetPosition(line.positionCount - 1) : "";
        shows += line != null ? " width " + line.startWidth.ToString("0.##") : "";
        shows += button != null && !button.interactable ? " (off)" : "";
        shows += ((RectTransform)t).sizeDelta.x != 0 ? " size " + ((RectTransform)t).sizeDelta : "";
        // Default values are omitted: zero position and unit scale print nothing.
        shows += t.localPosition != new Vector3(0, 0, 0) ? " at " + t.localPosition : "";
        shows += t.localScale != Vector3.one ? " scale " + t.localScale : "";
        Console.WriteLine(indent + t.name + shows);
        for (int i = 0; i < t.childCount; i++)
        {
            if (t.GetChild(i).gameObject.activeSelf)
            {
                Look(t.GetChild(i), indent + "  ");
            }
        }
    }
}
