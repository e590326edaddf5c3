/*
 * Runs a timed cricket-catching round in a dialog. A repeating scheduler steps mCatchStatus from
 * Ready through StartCatch to Catching. At Catching, one audio object is built per scene entry and
 * a countdown tween drains mProgressTime over mDownTime. While catching, coroutines play random
 * cricket calls; each call enables and shakes its button and pulses its ring image, and each
 * finished call starts more. A catch, through CatchCricket or at the countdown's end, stops the
 * calls, draws a cricket by weighted star from that index's scene entry, shows it and gives it to
 * the player, and "continue" charges the scene's gold and resets through InitUI so the scheduler
 * starts a new round.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BirthScene1Dialog : BaseDialog 
{

    /// <summary>
    /// Fill image reset to 1 in InitUI and tweened linearly to 0 over mDownTime to show the time
    /// left.
    /// </summary>
    public Image mProgressTime;

    /// <summary>
    /// Indexes here line up with mSceneQualitys, mVoiceObjs and mVoices, so one index names a
    /// spot's scene entry, audio object and ring image.
    /// </summary>
    public List<Button> mButtons;

    public List<Image> mVoices;

    public GameObject mCricketInfoRoot;

    public Text mCricketName;

    public List<Image> mCricketStars;

    public Image mCricketIcon;

    public Image mCricketBg;

    public Text mCostGoldText;

    /// <summary>
    /// Filled in InitUI with one random-quality scene entry per button; Quality picks the call clip
    /// and ring size, and Star and Weight feed the cricket draw.
    /// </summary>
    private List<Static_BirthScene_t> mSceneQualitys = new List<Static_BirthScene_t>();

    /// <summary>
    /// Duration passed to DOFillAmount, so at 30 the bar takes 30 seconds to empty.
    /// </summary>
    private float mDownTime = 30f;

    /// <summary>
    /// Handle returned by the scheduler, kept so OnDestroy can remove it.
    /// </summary>
    private Action mScheduleTimer;

    private Sequence mSeqDownTime;

    /// <summary>
    /// Moves Ready, StartCatch, Catching on successive StartDownTime ticks, then End on a catch;
    /// only InitUI sets it back to Ready.
    /// </summary>
    private CatchStatus mCatchStatus;

    private string mSceneID;

    private int mSceneCostGold;

    private List<GameObject> mVoiceObjs = new List<GameObject>();

    /// <summary>
    /// Voice indexes whose call is waiting to start or playing.
    /// </summary>
    private HashSet<int> mPlayingVoices = new HashSet<int>();

    /// <summary>
    /// Calls admitted by PlayerVoice and not yet finished; StartPlayVoice draws fewer new calls as
    /// this rises.
    /// </summary>
    private int playVoiceingCount;


    // Use this for initialization
    void Start ()
    {
        mSceneID = (string)GetParameter("SceneID");
        mSceneCostGold = StaticDataInterface.BrithScene.GetSceneCostGold(mSceneID);
        InitUI();
        // The first tick runs now and only moves Ready to StartCatch; the next scheduled tick
        // starts the calls and the countdown.
        StartDownTime();
        // Keeps ticking for the dialog's whole life, even after a round ends; the handle is
        // removed in OnDestroy.
        mScheduleTimer = SchedulerManager.Instance.Scheduler(delegate {
            StartDownTime();
        },1,-1);
    }

    private void Update()
    {
        
    }

    private void OnDestroy()
    {
        if (mScheduleTimer != null)
        {
            SchedulerManager.Instance.RemoveScheduler(mScheduleTimer);
        }
        mScheduleTimer = null;
        // The countdown's end callback would otherwise catch on this destroyed dialog.
        if (mSeqDownTime != null)
        {
            mSeqDownTime.Kill();
        }
    }

    /// <summary>
    /// 初始化UI
    /// </summary>
    private void InitUI()
    {
        // Resets per-round state; the audio objects of a finished round were already destroyed by
        // DeleteDoTween, so clearing the list here drops no live objects.
        playVoiceingCount = 0;
        mPlayingVoices.Clear();
        mVoiceObjs.Clear();
        mSceneQualitys.Clear();
        for (int i = 0; i < mButtons.Count; i++)
        {
            // Buttons stay disabled until PlayerVoice enables the one whose call is sounding.
            mButtons[i].enabled = false;
            Static_BirthScene_t scene_t = StaticDataInterface.BrithScene.GetRandomQualityScene(mSceneID);
            mSceneQualitys.Add(scene_t);
        }
        mCatchStatus = CatchStatus.Ready;
        mProgressTime.fillAmount = 1f;
        for(int i=0;i< mVoices.Count; i++)
        {
            // Rings start transparent and at zero scale so none shows before its call.
            mVoices[i].color = new Color(1f,1f,1f,0f);
            mVoices[i].transform.localScale = Vector3.zero;
        }
    }


    /// <summary>
    /// 开始倒计时
    /// </summary>
    private void StartDownTime()
    {
        // After a catch the scheduler still ticks, and this return makes those ticks do nothing
        // until InitUI sets Ready.
        if(mCatchStatus == CatchStatus.End)
        {
            return;
        }
        // Catching has no case, so ticks during the countdown change nothing.
        switch (mCatchStatus)
        {
            case CatchStatus.Ready:
                mCatchStatus = CatchStatus.StartCatch;
                break;
            case CatchStatus.StartCatch:
                mCatchStatus = CatchStatus.Catching;
                PlayCricketSond();
                mSeqDownTime = DOTween.Sequence();
                mSeqDownTime.Append(mProgressTime.DOFillAmount(0f, mDownTime).SetEase(Ease.Linear));
                // When the bar empties the round ends; if no catch has shown the info panel yet,
                // one is made at a random index.
                mSeqDownTime.AppendCallback(delegate {
                    mCatchStatus = CatchStatus.End;
                    if (!mCricketInfoRoot.activeSelf)
                    {
                        CatchCricket(UnityHelper.RandomRange(0, 10));
                    }
                });
                break;
        }
    }

    /// <summary>
    /// 播放蟋蟀声音
    /// </summary>
    private void PlayCricketSond()
    {
        for (int i = 0; i < mSceneQualitys.Count; i++)
        {
            // Clip path is the prefix plus the quality number, so quality 2 loads
            // "Sound/CrickertCall2".
            string path = "Sound/CrickertCall" + mSceneQualitys[i].Quality;
            AudioClip clip = ResourceManager.Instance.LoadResource<AudioClip>(path);
            // Each clip gets its own child object and AudioSource so several calls can sound at
            // once.
            GameObject audioSourceObj = new GameObject();
            audioSourceObj.transform.position = this.transform.position;
            audioSourceObj.transform.SetParent(this.transform);
            AudioSource source = audioSourceObj.AddComponent<AudioSource>();
            source.clip = clip;
            mVoiceObjs.Add(audioSourceObj);
        }
        StartPlayVoice();
    }

    private void StartPlayVoice()
    {
        // The upper bound shrinks as calls are admitted: with 2 in progress the call is
        // RandomRange(1, 4).
        int count = UnityHelper.RandomRange(1, 6- playVoiceingCount);
        if (count <= 0)
        {
            return;
        }
        // Picks count indices from the audio objects; a repeat index, or one still waiting to
        // sound, is turned away by the check in PlayerVoice.
        List<int> numlist = RandomData.RandomNum(count, mVoiceObjs.Count, true);
        for (int i = 0; i < numlist.Count; i++)
        {
            int index = numlist[i];
            AudioSource source = mVoiceObjs[index].GetComponent<AudioSource>();
            StartCoroutine(PlayerVoice(index, source, i));
        }
    }

    /// <summary>
    /// 播放
    /// </summary>
    private IEnumerator PlayerVoice(int index,AudioSource audioSource,int id)
    {
        // A call already sounding or already in mPlayingVoices is dropped before the counter
        // changes, so each index runs at most one call at a time.
        if (audioSource.isPlaying || !mPlayingVoices.Add(index))
        {
            yield break;
        }
        // Counted before the wait, so StartPlayVoice calls made during the delay already see this
        // call.
        playVoiceingCount ++;
        int waitTime = UnityHelper.RandomRange(0, 5);
        yield return new WaitForSeconds(waitTime);
        audioSource.Play();
        // The Button is enabled only while its call sounds; the rotation is reset so the looping
        // shake starts level.
        mButtons[index].enabled = true;
        mButtons[index].transform.rotation = new Quaternion(0f,0f,0f,1f);
        mButtons[index].transform.DOShakeRotation(1.0f, new Vector3(0f, 0f, 10f)).SetLoops(-1);
        int duration = UnityHelper.RandomRange(2, 7);
        mVoices[index].color = new Color(1f, 1f, 1f, 1f);
        mVoices[index].transform.localScale = Vector3.zero;
        // Ring target scale is twice this: quality 1 gives 0.5, quality 3 gives 5/6, and any
        // unlisted quality gives 2.
        float onceTime = GetPlayOnceTime(mSceneQualitys[index].Quality);
        float fadeTime = 0.6f;
        Sequence seq = DOTween.Sequence();
        seq.Append(mVoices[index].transform.DOScale(onceTime * 2, fadeTime));
        // The fade starts halfway through the 0.6 s growth and lasts 0.6 s, so one loop of the
        // ring takes 0.9 s.
        seq.Insert(fadeTime / 2f, mVoices[index].DOFade(0f, fadeTime));
        seq.SetLoops(-1);
        // The id lets DeleteDoTween kill every ring sequence at a catch, even ones whose coroutine
        // has stopped.
        seq.SetId("voiceID");
        yield return new WaitForSeconds(duration);
        audioSource.Stop();
        seq.Kill();
        // Passing true completes the shake as it is killed.
        mButtons[index].transform.DOKill(true);
        mButtons[index].enabled = false;
        // One physics step passes before the ring is hidden and the slot freed.
        yield return new WaitForFixedUpdate();
        mVoices[index].color = new Color(1f, 1f, 1f, 0f);
        mVoices[index].transform.localScale = Vector3.zero;
        playVoiceingCount--;
        mPlayingVoices.Remove(index);
        // Each finished call refills the slots, so calling goes on until a catch stops all
        // coroutines.
        StartPlayVoice();
    }

    private void FixedUpdate()
    {
        
    }

    /// <summary>
    /// 获取播放一次的 时间
    /// </summary>
    private float GetPlayOnceTime(int quality)
    {
        switch (quality)
        {
            case 1:
                return 0.25f;
            case 2:
                return 1f / 3;
            case 3:
                return 5f / 12;
            default:
                return 1;
        }
    }

    /// <summary>
    /// 随机摔出一个蟋蟀
    /// </summary>
    public Static_Cricket_t GetRandomCricketID(Static_BirthScene_t sceneInfo)
    {
        // Stays 0 if the draw matches no entry, as when all weights are zero and the range is
        // empty.
        int star = 0;
        List<int> starList = new List<int>();
        // Star and Weight parse into parallel lists; entry j of each belongs together.
        Utils.ParseStrings(sceneInfo.Star,ref starList);
        List<int> weightList = new List<int>();
        Utils.ParseStrings(sceneInfo.Weight, ref weightList);
        // 总权重
        int maxWeight = 0;
        for (int i = 0; i < weightList.Count; i++)
        {
            maxWeight += weightList[i];
        }
        // Draw spans 0 to maxWeight - 1; weights 3,1 give 0..3, where 0..2 hit the first star and
        // 3 the second.
        int randomWeight = UnityHelper.RandomRange(0, maxWeight);
        int tempWeight = 0;
        for (int j = 0; j < weightList.Count; j++)
        {
            // Each entry takes as many values as its weight, so a zero weight is never drawn.
            if (randomWeight >= tempWeight && randomWeight < tempWeight + weightList[j])
            {
                star = starList[j];
                break;
            }
            tempWeight += weightList[j];
        }
        List<Static_Cricket_t> cricketList = StaticDataInterface.Crickets.GetCricketsByStar(star);
        // Uniform pick among the crickets of the chosen star.
        int randomIndex = UnityHelper.RandomRange(0,cricketList.Count);
        return cricketList[randomIndex];
    }

    /// <summary>
    /// 抓取蟋蟀
    /// </summary>
    public void CatchCricket(int index)
    {
        // Stops the countdown so its end callback cannot catch a second time.
        if (mSeqDownTime != null)
        {
            mSeqDownTime.Kill();
        }
        mCatchStatus = CatchStatus.End;
        // The active panel is also what the countdown callback checks before catching.
        mCricketInfoRoot.SetActive(true);
        // Also kills tweens and call coroutines; the display below comes from this call, not the
        // coroutine. The calls stop first, so none resumes after the clean-up.
        StopAllCoroutines();
        StartCoroutine(DeleteDoTween());
        // The cricket comes from the scene entry at this index, so the spot chosen decides the
        // star weights used.
        Static_Cricket_t cricketInfo = GetRandomCricketID(mSceneQualitys[index]);
        mCricketName.text = cricketInfo.Name;
        for (int i = 0; i < mCricketStars.Count; i++)
        {
            // Shows one star image per star: with five images and Star 3, the first three show.
            mCricketStars[i].gameObject.SetActive(i < cricketInfo.Star);
        }
        string bgRes = GameFunction.GetCricketBgRes(cricketInfo.Star);
        UnityHelper.UpdateSprite(Constant.res_path_ui + bgRes, mCricketBg);
        mCricketBg.SetNativeSize();
        UnityHelper.UpdateSprite(Constant.res_path_game + cricketInfo.Icon, mCricketIcon);
        mCricketIcon.SetNativeSize();
        mCostGoldText.text = mSceneCostGold.ToString();
        // The caught cricket is added to the player's collection.
        UserModel.instance.AddCrickets(cricketInfo.ID);
    }

    // 删除所有正在播放或等待播放的动作
    IEnumerator DeleteDoTween()
    {
        // Only this dialog's tweens: the call rings by their id and the button shakes.
        DOTween.Kill("voiceID");
        for (int i = 0; i < mVoiceObjs.Count; i++)
        {
            // mVoiceObjs holds one object per scene entry, which matches the button count, so the
            // same index reaches the button.
            Destroy(mVoiceObjs[i]);
            mButtons[i].transform.DOKill();
        }
        mVoiceObjs.Clear();
        // Rings are hidden one physics step later.
        yield return new WaitForFixedUpdate();
        for (int i = 0; i < mVoices.Count; i++)
        {
            mVoices[i].color = new Color(1f, 1f, 1f, 0f);
            mVoices[i].transform.localScale = Vector3.zero;
        }
        // Stops any coroutine still running on this dialog, this one included.
        StopAllCoroutines();
    }

    public void ButtonClick(string parameter)
    {
        switch (parameter)
        {
            case "close":
                // Destroying the dialog runs OnDestroy, which removes the scheduler and countdown.
                DialogManager.Instance.DestroyDialog(this);
                break;
            case "continue":
                // Gold must cover the scene cost; if not, a tip is shown and the panel stays up.
                if (UserModel.instance.mGold < mSceneCostGold)
                {
                    DialogManager.Instance.AddTipDialog("铜币不足");
                    return;
                }
                UserModel.instance.mGold -= mSceneCostGold;
                mCricketInfoRoot.SetActive(false);
                // Back at Ready, the still-running scheduler starts the new round over its next
                // two ticks.
                InitUI();
                break;
        }
    }
}
