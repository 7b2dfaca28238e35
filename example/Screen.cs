using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The screen as text: every active Text with its path and text, and every active Button with its
/// path and whether it can be pressed; and the object at such a path.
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

    /// <summary>
    /// The path GameObject.Find takes: names from the root down, joined by "/"; but a name that its
    /// siblings repeat gets its place among them, from 1 ("ShopItem(Clone)#2"), which Find takes.
    /// </summary>
    public static string PathOf(Transform t)
    {
        string p = NameOf(t);
        for (Transform up = t.parent; up != null; up = up.parent)
            p = NameOf(up) + "/" + p;
        return p;
    }

    static string NameOf(Transform t)
    {
        string name = t.gameObject.name;
        int count = 0, place = 0;
        if (t.parent != null)
            foreach (Transform sibling in t.parent)
                if (sibling.gameObject.name == name)
                {
                    count++;
                    if (sibling == t)
                        place = count;
                }
        return count > 1 ? name + "#" + place : name;
    }

    /// <summary>The active object at a path as PathOf writes it, else GameObject.Find's.</summary>
    public static GameObject Find(string path)
    {
        foreach (GameObject go in Host.AllObjects())
            if (go.activeInHierarchy && PathOf(go.transform) == path)
                return go;
        return GameObject.Find(path);
    }
}
