// Stand-in for the maker's framework (MTUtils): scene lookup and language helpers.
using UnityEngine;

public static class MTUtils
{
    // Depth-first search of root's descendants by exact name, inactive ones included; then GetComponent.
    public static T FindComponent<T>(GameObject root, string name) where T : Component
    {
        GameObject go = root != null ? Find(root.transform, name) : null;
        return go != null ? go.GetComponent<T>() : null;
    }

    static GameObject Find(Transform parent, string name)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name)
                return child.gameObject;
            GameObject found = Find(child, name);
            if (found != null)
                return found;
        }
        return null;
    }

    // Lower-case English name of the device language: "english", "chinese", ...
    public static string GetLanguage()
    {
        return Application.systemLanguage.ToString().ToLowerInvariant();
    }
}
