/*
 * Static game helpers with no shared state. Small lookups turn a skill quality or a cricket star
 * into a sprite name, with a default for unknown values. The experience helpers scale a cricket's
 * per-level experience from the static table. GetEnemyCricket builds a complete random opponent
 * from a PK scene's star and level ranges and the matching cricket's stat ranges, growth rates and
 * random skills. The remaining methods format seconds as a clock string and forward sounds, ads,
 * purchases and scene loading to their managers.
 */
using DG.Tweening;
using UnityEngine;

public class GameFunction
{
    public static string GetSkillBgRes(int quality)
    {
        switch (quality)
        {
            case 1:
                return "colour_bar_1";
            case 2:
                return "colour_bar_2";
            case 3:
                return "colour_bar_3";
        }
        // Quality 1 and any value outside 1–3 both get colour_bar_1.
        return "colour_bar_1";
    }
    /// <summary>
    /// 获取蛐蛐卡片颜色资源
    /// </summary>
    /// <returns></returns>
    public static string GetCricketBgRes(int star)
    {
        switch (star)
        {
            case 1:
                return "guanzi_2";
            case 2:
                return "guanzi_3";
            case 3:
                return "guanzi_4";
            case 4:
                return "guanzi_5";
        }
        // Stars 1–4 map one step up to guanzi_2–guanzi_5. Any other star, such as 0 or 5, gets
        // guanzi_1.
        return "guanzi_1";
    }
    /// <summary>
    /// 获取蛐蛐最大经验值
    /// </summary>
    /// <returns></returns>
    public static int GetCricketNextLevelExp(string id, int level)
    {
        // Linear in level: with LevelExp 50, level 3 needs 50 × 4 = 200.
        return StaticDataInterface.Crickets.GetCricket(id).LevelExp * (level + 1);
    }

    public static int GetCricktAddExp(int loseLevel, int winLevel, int levelExp)
    {
        // Float division keeps half levels. A loser at level 4 against a winner at level 2 with
        // levelExp 100 gives (3 / 2) × 100 = 150. Equal levels give exactly levelExp, and the cast
        // truncates any fraction.
        return (int)((loseLevel / 2.0f + 1) / (winLevel / 2.0f + 1) * levelExp);
    }

    public static CricketInfo GetEnemyCricket(int sceneIndex)
    {
        Static_PkScene_t sceneData = StaticDataInterface.PKScene.GetSceneData(sceneIndex);
        // The upper bounds passed are MaxStar + 1 and MaxLevel + 1, so both maxima can be rolled.
        int star = UnityHelper.RandomRange(sceneData.MinStar, sceneData.MaxStar + 1);
        int level = UnityHelper.RandomRange(sceneData.MinLevel, sceneData.MaxLevel + 1);

        var cricketArray = StaticDataInterface.Crickets.GetCricketsByStar(star);
        // Picks one cricket of the rolled star by random index.
        int index = UnityHelper.RandomRange(0, cricketArray.Count);
        var crickData = cricketArray[index];
        CricketInfo cricketEnemyInfo = new CricketInfo();
        cricketEnemyInfo.ID = crickData.ID;
        cricketEnemyInfo.winTimes = 0;
        cricketEnemyInfo.loseTimes = 0;
        cricketEnemyInfo.continuousWinTimes = 0;
        cricketEnemyInfo.experience = 0;
        cricketEnemyInfo.curLevel = level;

        //计算初始属性
        cricketEnemyInfo.initHp = UnityHelper.RandomRange(crickData.MinHp, crickData.MinHp + crickData.MaxHp / 2);
        // Like the Hp roll above, each range runs from Min to Min plus half of Max, with integer
        // halving. MinPower 100 and MaxPower 300 give bounds 100 and 250.
        cricketEnemyInfo.initPower = UnityHelper.RandomRange(crickData.MinPower, crickData.MinPower + crickData.MaxPower / 2);
        cricketEnemyInfo.initAttack = UnityHelper.RandomRange(crickData.MinAttack, crickData.MinAttack + crickData.MaxAttack / 2);
        cricketEnemyInfo.initSpeed = UnityHelper.RandomRange(crickData.MinSpeed, crickData.MinSpeed + crickData.MaxSpeed / 2);
        cricketEnemyInfo.initCritRate = UnityHelper.RandomRange(crickData.MinCritRate, crickData.MinCritRate + crickData.MaxCritRate / 2);
        cricketEnemyInfo.initCritDamage = UnityHelper.RandomRange(crickData.MinCritDamage, crickData.MinCritDamage + crickData.MaxCritDamage / 2);
        cricketEnemyInfo.initParryRate = UnityHelper.RandomRange(crickData.MinParryRate, crickData.MinParryRate + crickData.MaxParryRate / 2);
        cricketEnemyInfo.initParryDamage = UnityHelper.RandomRange(crickData.MinParryDamage, crickData.MinParryDamage + crickData.MaxParryDamage / 2);
        // These three use half of Max alone as the upper bound, without adding Min.
        cricketEnemyInfo.curCounterattackRate = UnityHelper.RandomRange(crickData.MinCounterattackRate, crickData.MaxCounterattackRate / 2);
        cricketEnemyInfo.curKillRate = UnityHelper.RandomRange(crickData.MinKillRate, crickData.MaxKillRate / 2);
        cricketEnemyInfo.curFighting = UnityHelper.RandomRange(crickData.MinFighting, crickData.MaxFighting / 2);

        //计算随等级成长属性
        cricketEnemyInfo.curHp = (int)(crickData.GrowUpHp * level + cricketEnemyInfo.initHp);
        // Max Hp is the level-grown Hp (growth × level + initial, truncated, e.g. 10 × 3 + 200 =
        // 230), and the enemy starts at full Hp.
        cricketEnemyInfo.maxHp = cricketEnemyInfo.curHp;
        cricketEnemyInfo.maxPower = (int)(crickData.GrowUpPower * level + cricketEnemyInfo.initPower);
        // Power is rolled between half and all of the grown maximum, so an enemy may enter battle
        // with partial power.
        cricketEnemyInfo.curPower = UnityHelper.RandomRange(cricketEnemyInfo.maxPower / 2, cricketEnemyInfo.maxPower);
        cricketEnemyInfo.maxAttck = (int)(crickData.GrowUpAttack * level + cricketEnemyInfo.initAttack);
        cricketEnemyInfo.maxSpeed = (int)(crickData.GrowUpSpeed * level + cricketEnemyInfo.initSpeed);
        cricketEnemyInfo.maxCritRate = (int)(crickData.GroupCritRate * level + cricketEnemyInfo.initCritRate);
        cricketEnemyInfo.maxCritDamage = (int)(crickData.GrowUpCritDamage * level + cricketEnemyInfo.initCritDamage);
        cricketEnemyInfo.maxParryRate = (int)(crickData.GrowUpParryRate * level + cricketEnemyInfo.initParryRate);
        cricketEnemyInfo.maxParryDamage = (int)(crickData.GrowUpParryDamage * level + cricketEnemyInfo.initParryDamage);
        //计算出技能
        cricketEnemyInfo.skillInfos = new System.Collections.Generic.List<string>();
        // A one-star cricket gets no skills, and each extra star adds one randomly chosen skill
        // ID.
        int skillNum = crickData.Star - 1;
        if (skillNum > 0)
        {
            var skillArray = StaticDataInterface.Skills.GetRandomSkillDatas(skillNum);
            for (int i = 0; i < skillArray.Count; i++)
            {
                cricketEnemyInfo.skillInfos.Add(skillArray[i].ID);
            }
        }

        return cricketEnemyInfo;
    }

    public static void PlayButtonSound()
    {
        AudioManager.Instance.PlaySound("Sound/defaultButton");
    }
    public static string GetTime(long t)
    {
        long minute = t / 60;
        // Splits the seconds into minutes and a remainder. 125 gives 2:05 and 600 gives 10:00,
        // because {0:d1} pads minutes to at least one digit and {1:d2} pads seconds to two.
        long second = t - minute * 60;
        return string.Format("{0:d1}:{1:d2}", minute, second);
    }

    public static void ShowRewardAd(System.Action callBack)
    {
        AdManager.Instance.ShowRewardAd("Default", (AdType adType, AdCloseType closeType) => {
            // Only a fully watched ad grants the reward. Any other close type drops the callback.
            if (closeType == AdCloseType.FINISHED)
            {
                callBack?.Invoke();
            }
        });
    }

    public static void ShowInterstitialAd(System.Action closeCallback)
    {
        AdManager.Instance.ShowInterstitialAd(closeCallback);
    }

    public static void Purchase(string productID, System.Action successAction = null, System.Action failAction = null)
    {
        IAPManager.GetInstance().Purchase(productID, successAction, failAction);
    }

    public static void LoadSceneAsync(string sceneName, System.Action completed = null)
    {
        UnityHelper.LoadSceneAsync(sceneName, () => {
            // Once the new scene has loaded, the banner is torn down before the caller's callback
            // runs.
            AdManager.Instance.OnBannerDestroy();
            completed?.Invoke();
        });
    }
}
