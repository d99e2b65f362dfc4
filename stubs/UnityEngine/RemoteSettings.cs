// Stand-in for RemoteSettings (Unity engine): no server; values come from Set (the host's --remote and tests), otherwise the defaults.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine;

public static partial class RemoteSettings
{
    public delegate void UpdatedEventHandler();

    public static event UpdatedEventHandler Updated;

    static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

    public static void Set(string key, object value) { s_Values[key] = value; }

    // Raises Updated at once with the values set so far.
    public static void ForceUpdate()
    {
        Console.WriteLine("remote settings update");
        if (Updated != null) Updated();
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        return s_Values.TryGetValue(key, out object v) ? Convert.ToInt32(v, CultureInfo.InvariantCulture) : defaultValue;
    }

    public static bool GetBool(string key, bool defaultValue = false)
    {
        return s_Values.TryGetValue(key, out object v) ? Convert.ToBoolean(v, CultureInfo.InvariantCulture) : defaultValue;
    }
}
