/*
 * Holds one shared instance of each static data table and loads them in two steps. PreInit loads
 * only the texts, and Init loads the remaining tables; StartScene calls Init after resource
 * preloading.
 */
using UnityEngine;

public class StaticDataInterface
{
    public static StaticTexts Texts = new StaticTexts();

    public static StaticConfig Configs = new StaticConfig();

    public static StaticSkill Skills = new StaticSkill();

    public static StaticCricket Crickets = new StaticCricket();

    public static StaticBirthScene BrithScene = new StaticBirthScene();

    public static StaticPkScene PKScene = new StaticPkScene();

    public static StaticNickName NickName = new StaticNickName();

    public static void PreInit()
    {
        Texts.Init();
    }
    public static void Init()
    {
        Configs.Init();
        Skills.Init();
        Crickets.Init();
        BrithScene.Init();
        PKScene.Init();
        NickName.Init();
        Debug.Log("Common Static Data Init");
    }

    public static void Deinit()
    {

    }
}
