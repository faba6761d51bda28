using System.Collections.Generic;

/// <summary>
/// Debug watch list: the latest value of each watched name, for a debug display to show.
/// </summary>
public static class VariableWatcher
{
    private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

    /// <summary>
    /// Watched names with their latest value as text.
    /// </summary>
    public static IReadOnlyDictionary<string, string> Values => values;

    public static void Watch(string name, object value)
    {
        values[name] = value == null ? "null" : value.ToString();
    }

    public static void StopWatch(string name)
    {
        values.Remove(name);
    }
}

/// <summary>
/// Watch calls written on the watching object: this.Watch("speed", speed).
/// </summary>
public static class MonoBehaviourExtensions
{
    public static void Watch(this object watcher, string name, object value)
    {
        VariableWatcher.Watch(name, value);
    }

    public static void StopWatch(this object watcher, string name)
    {
        VariableWatcher.StopWatch(name);
    }
}
