using System;
using System.Collections.Generic;

namespace Serialization
{
    /// <summary>
    /// A Dictionary that can be saved: Newtonsoft.Json writes it as a JSON object (keys as text)
    /// and reads it back.
    /// </summary>
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
