using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The screen as text: every active Text with its path and text, and every active Button with its
/// path and whether it can be pressed.
/// </summary>
public static class Screen
{
    public static string Show(string path = null)
    {
        var sb = new StringBuilder();
        foreach (GameObject go in Host.AllObjects())
        {
            if (!go.activeInHierarchy)
                continue;
            string p = PathOf(go.transform);
            if (path != null && p != path && !p.StartsWith(path + "/"))
                continue;
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled)
                sb.Append(p).Append(": \"").Append((text.text ?? "").Replace("\n", "\\n")).Append("\"\n");
            Button button = go.GetComponent<Button>();
            if (button != null)
                sb.Append(p).Append(button.interactable ? " [button]\n" : " [button, disabled]\n");
        }
        return sb.ToString();
    }

    /// <summary>The path GameObject.Find takes: names from the root down, joined by "/".</summary>
    public static string PathOf(Transform t)
    {
        string p = t.gameObject.name;
        for (Transform up = t.parent; up != null; up = up.parent)
            p = up.gameObject.name + "/" + p;
        return p;
    }
}
