using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Small Unity helpers: random numbers, sprites and scene loading.
/// </summary>
public static class UnityHelper
{
    /// <summary>
    /// A random int from min up to max, max left out.
    /// </summary>
    public static int RandomRange(int min, int max)
    {
        return Utils.RandomRange(min, max);
    }

    /// <summary>
    /// Puts the sprite at path on image.
    /// </summary>
    public static void UpdateSprite(string path, Image image)
    {
        image.sprite = ResourceManager.Instance.LoadResource<Sprite>(path);
    }

    /// <summary>
    /// Loads a scene in the background; completed runs once it is loaded.
    /// </summary>
    public static void LoadSceneAsync(string name, Action completed = null)
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(name);
        if (completed != null)
        {
            operation.completed += op => completed();
        }
    }
}
