/*
 * Named values carried by a message.
 */
using System.Collections.Generic;

public class Bundle
{
    private Dictionary<string, object> mValues = new Dictionary<string, object>();

    public void SetValue<T>(string key, T value)
    {
        mValues[key] = value;
    }

    /// <summary>
    /// A missing key and a value of another type both give default(T). For example, a string stored
    /// under "type" and read as int gives 0. Contains&lt;T&gt; tells these cases apart from a
    /// stored default.
    /// </summary>
    public T GetValue<T>(string key)
    {
        object value;
        if (mValues.TryGetValue(key, out value) && value is T)
        {
            return (T)value;
        }
        return default(T);
    }

    public bool Contains<T>(string key)
    {
        object value;
        return mValues.TryGetValue(key, out value) && value is T;
    }
}
