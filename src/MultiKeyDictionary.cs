using System.Collections.Generic;

/// <summary>
/// An outer dictionary maps each T1 key to an inner T2-to-T3 dictionary. Its indexer returns that
/// inner dictionary.
/// </summary>
public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            // Reading a missing key adds and returns an empty inner dictionary, so lookups never
            // throw.
            if (!ContainsKey(key))
                Add(key, new Dictionary<T2, T3>());
            
            TryGetValue(key, out Dictionary<T2, T3> value);
            return value;
        }
    }

    public bool ContainsKey(T1 key1, T2 key2)
    {
        TryGetValue(key1, out Dictionary<T2, T3> value);
        if (value == null)
            return false;
        return value.ContainsKey(key2);
    }

}
