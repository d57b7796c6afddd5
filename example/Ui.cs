/*
 * Provides small factories for named GameObjects placed under a parent, used by every scene
 * builder. The names matter because `ScriptRunner.Find` and `Show` address objects by their name
 * paths.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Ui
{
    public static GameObject Node(string name, Transform parent, Vector3 position)
    {
        GameObject go = new GameObject(name);
        // `SetParent` with `false` keeps local values, so `position` below is relative to the
        // parent, or to the world when the parent is null.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    public static GameObject Rect(string name, Transform parent)
    {
        // A `RectTransform` is added so the object can sit under the canvas. With a null parent it
        // stays at the scene root, as the canvas itself does.
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    public static Text Label(string name, Transform parent, string text)
    {
        Text label = Rect(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The `Image` is the button's graphic. The label child is always named "Text", which is why
    /// `Show` output ends in `/Text`. A null `text` adds no label, and a null action adds no
    /// listener.
    /// </summary>
    public static Button Btn(string name, Transform parent, string text, UnityAction action)
    {
        GameObject go = Rect(name, parent);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        if (text != null)
        {
            Label("Text", go.transform, text);
        }
        if (action != null)
        {
            button.onClick.AddListener(action);
        }
        return button;
    }

    /// <summary>
    /// The active flag is applied at creation. `ScriptRunner.Find` returns null for any child of a
    /// hidden panel until it is shown.
    /// </summary>
    public static GameObject Panel(string name, Transform parent, bool active)
    {
        GameObject go = Rect(name, parent);
        go.AddComponent<Image>();
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Creates a child node at the parent's origin and returns only the new component.
    /// </summary>
    public static T Add<T>(string name, Transform parent) where T : Component
    {
        return Node(name, parent, Vector3.zero).AddComponent<T>();
    }
}
