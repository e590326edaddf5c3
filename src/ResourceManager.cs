using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Loads and caches assets from Resources; LoadAllResource preloads those named in the resource
/// list.
/// </summary>
public class ResourceManager
{
    private static ResourceManager mInstance;
    public static ResourceManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new ResourceManager();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Loaded assets by type and path.
    /// </summary>
    private Dictionary<string, UnityEngine.Object> mCache = new Dictionary<string, UnityEngine.Object>();

    /// <summary>
    /// Every asset comes from the one Resources folder, so the package paths are not kept.
    /// </summary>
    public void Init(List<string> packagePaths)
    {
    }

    /// <summary>
    /// Preloads every path in the list file under path, one a frame, reporting (finished, total).
    /// A path with an extension is a text file; one without is a view.
    /// </summary>
    public IEnumerator LoadAllResource(string path, Action<int, int> progress)
    {
        string listPath = Path.ChangeExtension(Config.RESOURCES_LIST_FILE_NAME, null);
        if (!string.IsNullOrEmpty(path))
        {
            listPath = path + "/" + listPath;
        }
        List<string> paths = new List<string>();
        TextAsset list = LoadResource<TextAsset>(listPath);
        if (list != null)
        {
            foreach (string line in list.text.Split('\n'))
            {
                if (line.Trim().Length > 0)
                {
                    paths.Add(line.Trim());
                }
            }
        }
        progress?.Invoke(0, paths.Count);
        for (int i = 0; i < paths.Count; i++)
        {
            if (Path.HasExtension(paths[i]))
            {
                LoadResourceEditText(paths[i]);
            }
            else
            {
                LoadResource<GameObject>(paths[i]);
            }
            progress?.Invoke(i + 1, paths.Count);
            yield return null;
        }
    }

    /// <summary>
    /// Resources.Load with a cache; null when the asset is missing.
    /// </summary>
    public T LoadResource<T>(string path) where T : UnityEngine.Object
    {
        string key = typeof(T).FullName + ":" + path;
        UnityEngine.Object asset;
        if (!mCache.TryGetValue(key, out asset) || asset == null)
        {
            asset = Resources.Load<T>(path);
            if (asset == null)
            {
                Debug.LogWarning("找不到资源：" + path);
                return null;
            }
            mCache[key] = asset;
        }
        return (T)asset;
    }

    /// <summary>
    /// The text of a text file such as "CSV/Texts.csv", or null when it is missing.
    /// </summary>
    public string LoadResourceEditText(string path)
    {
        TextAsset text = LoadResource<TextAsset>(Path.ChangeExtension(path, null));
        return text == null ? null : text.text;
    }
}
