using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every dialog opened through DialogManager, which hands it the parameters it was
/// opened with.
/// </summary>
public class BaseDialog : MonoBehaviour
{
    /// <summary>
    /// Set by DialogManager right after the view is instantiated, before its Start runs.
    /// </summary>
    [NonSerialized]
    public Dictionary<string, object> mParameters;

    /// <summary>
    /// The value passed under key, or null when the dialog was opened without it.
    /// </summary>
    public object GetParameter(string key)
    {
        object value;
        if (mParameters == null || !mParameters.TryGetValue(key, out value))
        {
            return null;
        }
        return value;
    }
}
