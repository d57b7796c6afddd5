/*
 * Replays a text script against the running scenes. Blank lines and lines starting with `#` are
 * skipped, and every other line is echoed, split into words and dispatched by its first word.
 * Actions click buttons by hierarchy path, tap grid cells, hold keys, set input axes, wait, or
 * print the visible texts and unit states. An error on a line is printed and the script goes on;
 * the run stops early once `Host.QuitRequested` is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public static class ScriptRunner
{
    public static void Run(IEnumerable<string> lines)
    {
        foreach (string raw in lines)
        {
            string line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line);
            try
            {
                // A missing word or an unparsable number throws here and is reported as "bad
                // action". The line is dropped and the next one runs.
                Act(Words(line));
            }
            catch (Exception e)
            {
                Console.WriteLine("bad action: " + e.Message);
            }
            // The quit request is checked after every action, so lines after a quit button are
            // never run.
            if (Host.QuitRequested)
            {
                Console.WriteLine("Application quit");
                return;
            }
        }
    }

    public static void Act(List<string> w)
    {
        switch (w[0])
        {
            case "click":
                // The remaining words are joined with single spaces, so a path containing spaces
                // can be written unquoted. Runs of several spaces collapse to one.
                Click(string.Join(" ", w.GetRange(1, w.Count - 1)));
                break;
            case "tap":
                Tap(w[1], int.Parse(w[2]));
                break;
            case "key":
                // The key name must match a `KeyCode` member exactly, because `Enum.Parse` is
                // case-sensitive here. A frame runs after the key is held.
                Host.HoldKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
                Host.Frame();
                break;
            case "axis":
                // Setting an axis does not advance a frame; a following `wait` or frame-running
                // action does that.
                CrossPlatformInputManager.SetAxis(w[1], Number(w[2]));
                break;
            case "wait":
                Host.Wait(Number(w[1]));
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("unknown action " + w[0]);
                break;
        }
    }

    /// <summary>
    /// The target must resolve to an active object with an interactable `Button`. Otherwise a
    /// message is printed and no frame runs.
    /// </summary>
    static void Click(string path)
    {
        GameObject go = Find(path);
        Button button = go == null ? null : go.GetComponent<Button>();
        if (button == null || !button.interactable)
        {
            Console.WriteLine("no active button " + path);
            return;
        }
        // The button is selected in the event system before its listeners run.
        EventSystem.current.SetSelectedGameObject(go);
        try
        {
            button.onClick.Invoke();
        }
        catch (Exception e)
        {
            // A handler exception is stored in `Host.Errors` and logged rather than thrown, so the
            // frame below still runs and the script continues.
            Host.Errors.Add(e);
            Debug.LogError(e);
        }
        Host.Frame();
    }

    /// <summary>
    /// Only "GridA" and "GridB" are recognised. The index counts children of the manager's
    /// `ParentA`/`ParentB`, so `tap GridA 0` sends `OnMouseDown` to the first cell.
    /// </summary>
    static void Tap(string grid, int index)
    {
        NPCManager manager = NPCManager.Instance;
        GameObject cells = manager == null ? null : grid == "GridA" ? manager.ParentA : grid == "GridB" ? manager.ParentB : null;
        if (cells == null || index < 0 || index >= cells.transform.childCount)
        {
            Console.WriteLine("no cell " + grid + " " + index);
            return;
        }
        GameObject cell = cells.transform.GetChild(index).gameObject;
        if (!cell.activeInHierarchy)
        {
            Console.WriteLine(grid + " cell " + index + " is hidden");
            return;
        }
        cell.SendMessage("OnMouseDown");
        Host.Frame();
    }

    /// <summary>
    /// The first segment is found by name anywhere in the scene. Each later segment is a child
    /// name, or `#n` for the child at index n. A `#` segment that is not a number falls back to a
    /// name lookup. Any missing step, an index at or beyond the child count, or an inactive final
    /// object gives null. For example, `Canvas/Army/#0` is the army panel's first child.
    /// </summary>
    public static GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        GameObject root = GameObject.Find(parts[0]);
        Transform t = root == null ? null : root.transform;
        for (int i = 1; i < parts.Length && t != null; i++)
        {
            int n;
            if (parts[i].StartsWith("#") && int.TryParse(parts[i].Substring(1), out n))
            {
                t = n < t.childCount ? t.GetChild(n) : null;
            }
            else
            {
                t = t.Find(parts[i]);
            }
        }
        return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
    }

    /// <summary>
    /// Prints the labels under "Canvas", then every unit in both team lists with team, name, state
    /// and health. `"0.#"` drops trailing zeros, so 70 prints as 70 and 87.46 as 87.5.
    /// </summary>
    public static void Show()
    {
        GameObject canvas = GameObject.Find("Canvas");
        if (canvas != null)
        {
            Texts(canvas.transform, canvas.name);
        }
        NPCManager manager = NPCManager.Instance;
        if (manager == null)
        {
            return;
        }
        foreach (List<NPCs> team in new[] { manager.TeamA_NPC, manager.TeamB_NPC })
        {
            foreach (NPCs unit in team)
            {
                NPCBehaviour ai = unit.AI;
                if (ai != null)
                {
                    Console.WriteLine(ai.Team + " " + ai.name + " " + ai.GetStateMachine().State + " " + ai.Health.ToString("0.#", CultureInfo.InvariantCulture));
                }
            }
        }
    }

    /// <summary>
    /// An inactive object hides its whole subtree. Each line shows the name path from the canvas
    /// down, such as `Canvas/Army/Play/Text: Play`.
    /// </summary>
    static void Texts(Transform t, string path)
    {
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        Text text = t.GetComponent<Text>();
        if (text != null && text.enabled)
        {
            Console.WriteLine(path + ": " + text.text);
        }
        foreach (Transform child in t)
        {
            Texts(child, path + "/" + child.name);
        }
    }

    /// <summary>
    /// With the invariant culture, "0.5" parses the same whatever the machine's locale.
    /// </summary>
    static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A token starting with a quote runs to the next quote and may hold spaces; a missing closing
    /// quote takes the rest of the line. An unquoted token ends at a space or tab. `i = end + 1`
    /// steps past the closing quote or separator. For example, `click "A B/C"` gives `click` and `A
    /// B/C`.
    /// </summary>
    static List<string> Words(string line)
    {
        List<string> words = new List<string>();
        int i = 0;
        while (i < line.Length)
        {
            if (char.IsWhiteSpace(line[i]))
            {
                i++;
                continue;
            }
            bool quoted = line[i] == '"';
            int start = quoted ? i + 1 : i;
            int end = quoted ? line.IndexOf('"', start) : line.IndexOfAny(new[] { ' ', '\t' }, start);
            if (end < 0)
            {
                end = line.Length;
            }
            words.Add(line.Substring(start, end - start));
            i = end + 1;
        }
        return words;
    }
}
