using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small scene, text, click-throttle and random helpers shared by the game's scripts.
/// </summary>
public static class CandyUtils
{
    /// <summary>
    /// Screen capture taken by the last DoSnapshot; the share button passes it on.
    /// </summary>
    public static Texture2D s_lastCSTexture;

    private static Dictionary<string, float> sLastClickTime = new Dictionary<string, float>();

    /// <summary>
    /// Depth-first search of root's descendants for the exact name, inactive ones included; null
    /// when absent.
    /// </summary>
    public static GameObject FindGameObject(GameObject root, string name)
    {
        if (root == null)
            return null;
        Transform parent = root.transform;
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name)
                return child.gameObject;
            GameObject found = FindGameObject(child.gameObject, name);
            if (found != null)
                return found;
        }
        return null;
    }

    /// <summary>
    /// The same below the active scene object named rootName, looked up on every call.
    /// </summary>
    public static GameObject FindGameObject(string rootName, string name)
    {
        return FindGameObject(GameObject.Find(rootName), name);
    }

    public static T FindComponent<T>(GameObject root, string name) where T : Component
    {
        GameObject go = FindGameObject(root, name);
        return go != null ? go.GetComponent<T>() : null;
    }

    /// <summary>
    /// Every descendant named "@key" with a Text shows StringTemplate key's text.
    /// </summary>
    public static void AutoSetLabel(GameObject root)
    {
        foreach (Text text in root.GetComponentsInChildren<Text>(true))
        {
            string name = text.gameObject.name;
            if (!name.StartsWith("@"))
                continue;
            StringTemplate tem = StringTemplate.Tem(name.Substring(1));
            if (tem != null)
                text.text = tem.text;
        }
    }

    /// <summary>
    /// False while the same key last returned true less than seconds ago (real time); otherwise
    /// records now and returns true.
    /// </summary>
    public static bool CanClick(string key, float seconds = 0.5f)
    {
        float now = Time.realtimeSinceStartup;
        float last;
        if (sLastClickTime.TryGetValue(key, out last) && now - last < seconds)
            return false;
        sLastClickTime[key] = now;
        return true;
    }

    /// <summary>
    /// Uniform in [min, max], never a value in exclude (unless every value is excluded).
    /// </summary>
    public static int RandomIntNotRepeat(int min, int max, HashSet<int> exclude)
    {
        List<int> values = new List<int>();
        for (int i = min; i <= max; i++)
        {
            if (exclude == null || !exclude.Contains(i))
                values.Add(i);
        }
        if (values.Count == 0)
            return Random.Range(min, max + 1);
        return values[Random.Range(0, values.Count)];
    }

    public static void Reshuffle<T>(List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T tem = list[i];
            list[i] = list[j];
            list[j] = tem;
        }
    }

    public static GameObject InstantiatePrefab(string resourcePath, GameObject parent)
    {
        GameObject prefab = Resources.Load<GameObject>(resourcePath);
        return Object.Instantiate(prefab, parent.transform);
    }

    public static void DoSnapshot()
    {
        s_lastCSTexture = ScreenCapture.CaptureScreenshotAsTexture();
    }
}
