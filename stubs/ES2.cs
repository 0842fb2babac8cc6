// Stand-in for the Easy Save 2 store (ES2): values kept by key in memory for the run. It keeps
// copies, so a saved list or array does not change when the caller's does, and neither does
// the caller's when the stored one is loaded again.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public static class ES2
{
    internal static Dictionary<string, object> store = new Dictionary<string, object>();

    public static void Save<T>(T data, string key)
    {
        store[key] = data is IList list ? list.Cast<object>().ToArray() : (object)data;
    }

    public static bool Exists(string key) { return store.ContainsKey(key); }
    public static T Load<T>(string key) { return (T)store[key]; }
    public static List<T> LoadList<T>(string key) { return ((object[])store[key]).Cast<T>().ToList(); }
    public static T[] LoadArray<T>(string key) { return ((object[])store[key]).Cast<T>().ToArray(); }
}
