// The example that plays Unity's part for the cricket game: it registers the three scenes, starts the
// game, runs frames and turns typed commands into clicks, keys and frames, and prints the screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Reads commands from standard input one line at a time. Each command is echoed and run, and the
/// last dialog message is noted after each one.
/// </summary>
public static class Program
{
    /// <summary>
    /// Kept after a tip closes itself, so "screen" still shows it; empty until some dialog has
    /// shown a message.
    /// </summary>
    static string mLastMessage = "";

    public static int Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        // Invariant culture makes parsing and printed numbers the same on every machine; "0.5"
        // would not parse where the comma is the decimal separator.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Scenes must be registered before Boot, which loads the start scene by name.
        RegisterScenes();
        Engine.Boot("StartScene");
        // Start-up loads the tables and the save, then enters the main menu by itself.
        for (int i = 0; i < 500 && SceneManager.GetActiveScene().name == "StartScene"; i++)
        {
            // Waits at most 500 frames for the start scene to leave; after that, input is read
            // anyway.
            Engine.RunFrames(1);
        }
        Engine.RunFrames(2);
        // Notes a message shown during start-up before the first command.
        Remember();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with "#" are skipped without being echoed.
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line);
            if (line == "quit")
            {
                break;
            }
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                // Invoke wraps exceptions thrown by the called method in
                // TargetInvocationException, so the inner message is the game's own. A failing
                // command does not stop the loop.
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
            // Runs after failed commands too, so a dialog opened before the error is still noted.
            Remember();
        }
        Engine.Quit();
        return 0;
    }

    /// <summary>
    /// Each scene's objects, as the scene file would hold them.
    /// </summary>
    public static void RegisterScenes()
    {
        // Each factory builds a scene's root objects when that scene is loaded.
        Engine.RegisterScene("StartScene", () => new GameObject("StartScene").AddComponent<StartScene>());
        Engine.RegisterScene("MainScene", () => new GameObject("MainScene").AddComponent<MainScene>());
        Engine.RegisterScene("GameScene", () =>
        {
            var camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 0, -10);
            camera.AddComponent<Camera>().orthographic = true;
            camera.AddComponent<CameraAutoFix>();

            // The manager's fields are set before it wakes, as the scene file would set them.
            var managerObj = new GameObject("GameManager");
            // The object is inactive while the component is added, so GameManager's Awake waits
            // until SetActive(true) below, after every field is set.
            managerObj.SetActive(false);
            var manager = managerObj.AddComponent<GameManager>();
            manager.mBattleRoot = new GameObject("BattleRoot");
            manager.mBattleRoot.SetActive(false);
            manager.mSelfStartPosition = new GameObject("SelfStartPosition");
            manager.mSelfStartPosition.transform.position = new Vector3(-3, 0, 0);
            manager.mEnemyStartPosition = new GameObject("EnemyStartPosition");
            manager.mEnemyStartPosition.transform.position = new Vector3(3, 0, 0);
            // Turned 180 degrees about y so the enemy faces the self side.
            manager.mEnemyStartPosition.transform.rotation = Quaternion.Euler(0, 180, 0);
            manager.mSpriteShadow = new GameObject("Shadow").AddComponent<SpriteRenderer>();
            manager.mCricketPrefab = Resources.Load<GameObject>("Prefab/Cricket");
            managerObj.SetActive(true);
        });
    }

    static void Run(string line)
    {
        // At most three parts, so the last one keeps its spaces: "set A.mName Tom Smith" gives the
        // text "Tom Smith". A missing argument throws, and Main prints the error.
        string[] parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        switch (parts[0])
        {
            case "wait":
                Engine.RunSeconds(float.Parse(parts[1], CultureInfo.InvariantCulture));
                break;
            case "frames":
                Engine.RunFrames(int.Parse(parts[1]));
                break;
            case "click":
                // One frame after the call lets the game react before the next command.
                Click(parts[1], parts.Length > 2 ? parts[2] : null);
                Engine.RunFrames(1);
                break;
            case "set":
                Set(parts[1], parts.Length > 2 ? parts[2] : "");
                Engine.RunFrames(1);
                break;
            case "key":
                // The key is parsed by its exact enum name; an unknown name throws.
                Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1]));
                Engine.RunFrames(1);
                break;
            case "screen":
                PrintScreen();
                break;
            default:
                Console.WriteLine("unknown command: " + parts[0]);
                break;
        }
    }

    /// <summary>
    /// Finds the active component named "Type" or "Type#i" (the i-th active one).
    /// </summary>
    static Component Find(string typeName)
    {
        int index = 0;
        int hash = typeName.IndexOf('#');
        if (hash >= 0)
        {
            // "PopDialog#1" gives index 1 and type "PopDialog"; without "#", the first match is
            // used.
            index = int.Parse(typeName.Substring(hash + 1));
            typeName = typeName.Substring(0, hash);
        }
        // Matches the short type name against components on active objects only, in AllObjects
        // order.
        var found = Engine.AllObjects
            .Where(o => o.activeInHierarchy)
            .SelectMany(o => o.GetComponents<Component>())
            .Where(c => c.GetType().Name == typeName)
            .ToList();
        if (index >= found.Count)
        {
            throw new Exception("no active " + typeName + (hash >= 0 ? "#" + index : ""));
        }
        return found[index];
    }

    static void Click(string target, string arg)
    {
        // "PopDialog#1.ButtonClick" splits at the last dot into "PopDialog#1" and "ButtonClick"; a
        // target without a dot throws.
        int dot = target.LastIndexOf('.');
        Component component = Find(target.Substring(0, dot));
        string methodName = target.Substring(dot + 1);
        MethodInfo method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .First(m => m.Name == methodName && m.GetParameters().Length == (arg == null ? 0 : 1));
        object[] values = arg == null
            ? new object[0]
            : new[] { Convert.ChangeType(arg, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
        method.Invoke(component, values);
    }

    static void Set(string target, string text)
    {
        int dot = target.LastIndexOf('.');
        Component component = Find(target.Substring(0, dot));
        // The name after the dot must be a public field holding an InputField; anything else
        // throws.
        var input = (InputField)component.GetType().GetField(target.Substring(dot + 1)).GetValue(component);
        input.text = text;
    }

    /// <summary>
    /// Keeps the message of the tip or pop-up dialog shown last.
    /// </summary>
    static void Remember()
    {
        foreach (var obj in Engine.AllObjects.Where(o => o.activeInHierarchy))
        {
            // The "&& tip" test drops destroyed components. A later object in the scan overwrites
            // an earlier one's message.
            if (obj.GetComponent<TipDialog>() is TipDialog tip && tip)
            {
                mLastMessage = tip.mMessage.text;
            }
            if (obj.GetComponent<PopDialog>() is PopDialog pop && pop)
            {
                mLastMessage = pop.mMessage.text;
            }
        }
    }

    static void PrintScreen()
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        // Prints only the children of each dialog root, not the root's own components.
        foreach (var obj in Engine.AllObjects.Where(o => o.activeInHierarchy && o.GetComponent<BaseDialog>()))
        {
            Console.WriteLine("[" + obj.GetComponent<BaseDialog>().GetType().Name + "]");
            PrintChildren(obj.transform, "");
        }
        Console.WriteLine("message: " + mLastMessage);
    }

    static void PrintObject(Transform node, string path)
    {
        // An inactive child prints "off", and nothing below it is printed.
        if (!node.gameObject.activeSelf)
        {
            Console.WriteLine("  " + path + " = off");
            return;
        }
        // One line for each Text, Image, InputField or Button component; other components print
        // nothing.
        foreach (var component in node.GetComponents<Component>())
        {
            if (component is Text text)
            {
                Console.WriteLine("  " + path + " = " + text.text);
            }
            else if (component is Image image)
            {
                string sprite = image.sprite ? image.sprite.name : "none";
                // The fill is shown with up to two decimals: 0.5 prints "0.5" and 1 prints "1".
                Console.WriteLine("  " + path + " = image " + sprite + " fill " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
            }
            else if (component is InputField input)
            {
                Console.WriteLine("  " + path + " = input " + input.text);
            }
            else if (component is Button button)
            {
                // Shows the Button component's enabled flag.
                Console.WriteLine("  " + path + " = button " + (button.enabled ? "on" : "off"));
            }
        }
        PrintChildren(node, path + "/");
    }

    /// <summary>
    /// Children of the same name are told apart as name, name#1, name#2...
    /// </summary>
    static void PrintChildren(Transform node, string prefix)
    {
        var names = new Dictionary<string, int>();
        foreach (Transform child in node)
        {
            // The counts are kept per parent, so numbering starts again at each level.
            names.TryGetValue(child.name, out int count);
            names[child.name] = count + 1;
            PrintObject(child, prefix + child.name + (count > 0 ? "#" + count : ""));
        }
    }
}
