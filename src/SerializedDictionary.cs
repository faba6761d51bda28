using System;
using System.Collections.Generic;

/// <summary>
/// A dictionary that can be a serialized field.
/// </summary>
[Serializable]
public class SerializedDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
}
