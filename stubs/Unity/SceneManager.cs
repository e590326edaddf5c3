// Stand-in for Unity's UnityEngine.SceneManagement and AsyncOperation (not Unity's code): scenes come from builders registered with Engine.RegisterScene.
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>A load in progress; yield it in a coroutine to wait for it.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }

        /// <summary>Fires once, when done.</summary>
        public event Action<AsyncOperation> completed;

        internal void Finish()
        {
            isDone = true;
            try
            {
                completed?.Invoke(this);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>A loaded scene (only its name).</summary>
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>Loads scenes at the end of the current frame: old root objects go (unless DontDestroyOnLoad), the builder runs.</summary>
    public static class SceneManager
    {
        internal static string sActive = "";

        public static Scene GetActiveScene() => new Scene { name = sActive };

        public static void LoadScene(string sceneName)
        {
            if (Check(sceneName))
            {
                Engine.sLoads.Add((sceneName, null));
            }
        }

        /// <summary>Null (with an error) for a scene nobody registered, as Unity does.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!Check(sceneName))
            {
                return null;
            }
            var op = new AsyncOperation();
            Engine.sLoads.Add((sceneName, op));
            return op;
        }

        static bool Check(string sceneName)
        {
            if (Engine.HasScene(sceneName))
            {
                return true;
            }
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered (Engine.RegisterScene).");
            return false;
        }
    }
}
