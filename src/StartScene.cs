/*
 * Boots the game from the entry scene and redirects any other launched scene to StartScene. On a
 * persistent object it starts the SDK and ads, picks the UI language, loads texts and preloads
 * resources while driving the loading bar. It then loads the other static tables and the user
 * save, and opens MainScene. It also saves user data when the app quits or goes to the background.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartScene : MonoBehaviour
{
    [RuntimeInitializeOnLoadMethod]
    static void Initialize()
    {
        string entryScene = "StartScene";
        var currScene = SceneManager.GetActiveScene();
        if (currScene.name.Equals(entryScene) || currScene.name.EndsWith("Test"))
        {
            return;
        }
        SceneManager.LoadScene(entryScene);
    }

    void Start()
    {
        // Kept across scene loads so the quit and pause handlers below still run after MainScene
        // replaces this scene.
        DontDestroyOnLoad(this);
        // Starts the SDK and the ad manager (its Awake sets AdManager.Instance for GameFunction).
        OHayooSDK.Instance.Init();
        new GameObject("AdManager").AddComponent<AdManager>().Init();
        LoadingComponent.Instance.Show(false);
        StartCoroutine(StartInit());
    }

    IEnumerator StartInit()
    {
        CheckLanguage();
        yield return new WaitForSeconds(0.01f);
        StaticDataInterface.PreInit();
        yield return StartCoroutine(PreloadRes());
        StaticDataInterface.Init();
        LoadingComponent.Instance.SetProgress(1.0f);
        yield return null;
        // User data loads after the static tables, because a first-time save creates starter
        // crickets and their skills from StaticDataInterface.
        UserModel.Instance.Init();
        // Power recovered while the game was closed.
        UserModel.Instance.UpdateOffLineDate();
        EntryGame();
    }

    /// <summary>
    /// Saves progress on quit and when the app goes to the background, once the save is loaded.
    /// </summary>
    void OnApplicationQuit()
    {
        // Checks the flag instead of Instance, whose getter would load or create a save while
        // loading is still under way.
        if (UserModel.mIsInited)
        {
            UserModel.Instance.UpdateTime();
            UserModel.Instance.CheckSaveData();
        }
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            OnApplicationQuit();
        }
    }
    private void CheckLanguage()
    {
        Debug.Log("当前设备语言： " + Application.systemLanguage);
        // A saved language choice wins. Otherwise the system language maps to ZH or TW, and every
        // other language falls back to EN.
        var lang = PlayerPrefsEx.GetString(Constant.KEY_VERSION_LANGUARE);
        if (!string.IsNullOrEmpty(lang))
        {
            Config.VERSION_LANGUARE = lang;
            return;
        }

        switch (Application.systemLanguage)
        {
            case SystemLanguage.ChineseSimplified:
                Config.VERSION_LANGUARE = "ZH";
                break;
            case SystemLanguage.ChineseTraditional:
                Config.VERSION_LANGUARE = "TW";
                break;
            default:
                Config.VERSION_LANGUARE = "EN";
                break;
        }
    }
    IEnumerator PreloadRes()
    {
        List<string> packagePaths = new List<string>()
        {
            "",
        };
        ResourceManager.Instance.Init(packagePaths);
        yield return StartCoroutine(ResourceManager.Instance.LoadAllResource("", (finishCount, totalCount) =>
        {
            float progress = 0.0f;
            if (totalCount == 0)
            {
                progress = 1.0f;
            }
            else
            {
                progress = finishCount * 1.0f / totalCount;
            }
            // Resource loading fills the first 60% of the bar, e.g. 3 of 10 files gives 0.18, and
            // an empty load counts as done, giving 0.6. StartInit sets 1.0 after the static
            // tables.
            progress *= 0.6f;
            LoadingComponent.Instance.SetProgress(progress);
        }));
        Debug.Log("资源加载完成");
    }

    void EntryGame()
    {
        LoadingComponent.Instance.Hide();
        UnityHelper.LoadSceneAsync("MainScene");
    }
}
