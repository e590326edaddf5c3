/*
 * Runs one round of a catching minigame. After a ready stage, crickets chirp at random under the
 * buttons for 30 seconds, and a cricket is caught whose star rank is drawn from the scene's
 * weights. A scheduled action calls StartDownTime to move through the CatchStatus stages Ready,
 * StartCatch, Catching and End, while PlayerVoice coroutines enable and disable buttons and refill
 * themselves through StartPlayVoice. CatchCricket, called with a button index or by the bar
 * running out, ends the round, stops coroutines and tweens, shows the catch and adds it to the
 * user. The continue button pays the scene cost again, and InitUI resets the stages so the same
 * scheduled action starts a new round.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BirthSceneDialog : BaseDialog
{
    /// <summary>
    /// 开始蟋蟀UI
    /// </summary>
    public GameObject mReadyRoot;
    public Image mReadyText;
    public Image mProgressTime;

    /// <summary>
    /// 抓蟋蟀按钮
    /// </summary>
    public List<Button> mButtons;
    /// <summary>
    /// 抓蟋蟀获得品质
    /// </summary>
    private List<Static_BirthScene_t> mSceneQualitys = new List<Static_BirthScene_t>();
    /// <summary>
    /// 倒计时间隔
    /// </summary>
    private float mDownTime = 30;
    /// <summary>
    /// 鸣叫语音
    /// </summary>
    public List<Image> mVoices;
    /// <summary>
    /// Audio holder objects, one per quality row, created by PlayCricketSond. They share indexes
    /// with mButtons and mVoices.
    /// </summary>
    private List<GameObject> mVoiceObjs = new List<GameObject>();
    /// <summary>
    /// Voice indexes whose chirp is waiting to start or playing.
    /// </summary>
    private HashSet<int> mPlayingVoices = new HashSet<int>();
    /// <summary>
    /// 倒计时
    /// </summary>
    public List<Sprite> mReadySprite;
    /// <summary>
    /// Ready countdown position into mReadySprite, decremented on each StartDownTime call.
    /// </summary>
    private int mStartDownTime = 0;
    /// <summary>
    /// Handle kept so OnDestroy can remove the scheduled action.
    /// </summary>
    private System.Action mScheduleTimer;
    /// <summary>
    /// The bar tween for the catching stage. CatchCricket and OnDestroy kill it so its end callback
    /// cannot catch again.
    /// </summary>
    private Sequence mSeqDownTime;
    private CatchStatus mCatchStatus = CatchStatus.End;

    //抓取到蟋蟀信息界面
    public GameObject mCricketInfoRoot;
    public Text mCricketName;
    public List<Image> mCricketStars;
    public Image mCricketIcon;
    public Image mCricketBg;
    public Text mCostGoldText;
    private string mSceneID;
    /// <summary>
    /// Cost read from scene data. It is shown after a catch and charged again by continue.
    /// </summary>
    private int mSceneCostGold = 0;

    void Start()
    {
        // SceneID comes from the dialog that opens this one. It selects the quality rows and the
        // cost.
        mSceneID = (string)GetParameter("SceneID");
        mSceneCostGold = StaticDataInterface.BrithScene.GetSceneCostGold(mSceneID);
        InitUI();
        //开始抓取        
        StartDownTime();
        
        // After the immediate call above, further StartDownTime calls come from this action at a
        // 1-second interval. Once the status is End they change nothing until continue resets it.
        mScheduleTimer = SchedulerManager.Instance.Scheduler(() =>
        {
            StartDownTime();
        }, 1f);
        
    }

    // Update is called once per frame
    void Update()
    {

    }


    void OnDestroy()
    {
        if (mScheduleTimer != null)
        {
            // Removes the scheduled action so no StartDownTime runs on a destroyed dialog.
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
    /// Resets a round: every button is disabled, one random quality row is rolled per button, the
    /// ready stage is shown and all chirp rings are hidden at zero scale. Buttons come on again
    /// only from PlayerVoice.
    /// </summary>
    private void InitUI()
    {
        playVoiceingCount = 0;
        mPlayingVoices.Clear();
        mVoiceObjs.Clear();
        mSceneQualitys.Clear();
        for (int i = 0; i < mButtons.Count; i++)
        {
            mButtons[i].enabled = false;
            Static_BirthScene_t scene = StaticDataInterface.BrithScene.GetRandomQualityScene(mSceneID);
            mSceneQualitys.Add(scene);
        }

        mStartDownTime = 0;
        mReadyRoot.SetActive(true);
        mReadyText.sprite = mReadySprite[mStartDownTime];
        mReadyText.SetNativeSize();
        mCatchStatus = CatchStatus.Ready;
        mProgressTime.fillAmount = 1f;
        for (int i = 0; i < mVoices.Count; i++)
        {
            mVoices[i].color = new Color(1f, 1f, 1f, 0);
            mVoices[i].transform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// Advances the round one stage per call. With mStartDownTime reset to 0, the first Ready call
    /// drops it to -1 and switches to StartCatch without showing another sprite. The next call
    /// starts the chirps and the bar. Calls in Catching or End change nothing.
    /// </summary>
    private void StartDownTime()
    {
        if (mCatchStatus == CatchStatus.End)
        {
            return;
        }

        switch (mCatchStatus)
        {
            case CatchStatus.Ready:
                mStartDownTime--;
                if (mStartDownTime < 0)
                {
                    mCatchStatus = CatchStatus.StartCatch;
                    mReadyRoot.gameObject.SetActive(false);
                }
                else
                {
                    mReadyText.sprite = mReadySprite[mStartDownTime];
                    mReadyText.SetNativeSize();
                }
                break;
            case CatchStatus.StartCatch:
                mCatchStatus = CatchStatus.Catching;
                PlayCricketSond();
                mSeqDownTime = DOTween.Sequence();
                // Empties the bar linearly over mDownTime, starting from its current fill, which
                // is 1 after InitUI.
                mSeqDownTime.Append(mProgressTime.DOFillAmount(0, mDownTime).SetEase(Ease.Linear));
                // If the bar runs out with no catch shown, the round ends with a catch at a random
                // index.
                mSeqDownTime.AppendCallback(() =>
                {
                    mCatchStatus = CatchStatus.End;
                    if (!mCricketInfoRoot.activeSelf)
                    {
                        CatchCricket(UnityHelper.RandomRange(0, 10));
                    }
                });
                break;
        }
    }

    #region 播放蟋蟀鸣唱

    /// <summary>
    /// Creates one child AudioSource per quality row, with the clip chosen by that row's Quality,
    /// then starts the first batch of chirps.
    /// </summary>
    private void PlayCricketSond()
    {
        for (int i = 0; i < mSceneQualitys.Count; i++)
        {
            string sound = "Sound/CrickertCall" + mSceneQualitys[i].Quality;
            AudioClip clip = ResourceManager.Instance.LoadResource<AudioClip>(sound);
            var go = new GameObject();
            go.transform.position = this.transform.position;
            go.transform.SetParent(this.transform);
            AudioSource audioSource = go.AddComponent<AudioSource>();
            audioSource.clip = clip;
            mVoiceObjs.Add(go);
        }

        StartPlayVoice();
    }

    /// <summary>
    /// 显示几个蟋蟀可以捕捉
    /// </summary>
    private void StartPlayVoice()
    {
        // The batch size shrinks as chirps are claimed: with 2 playing, it is drawn from
        // RandomRange(1, 4).
        int num = UnityHelper.RandomRange(1, 6 - playVoiceingCount);
        if (num <= 0)
        {
            return;
        }
        // Picks num distinct voice indexes; an index that is already playing or waiting to play
        // is skipped in PlayerVoice.
        List<int> indexs = RandomData.RandomNum(num, mVoiceObjs.Count);
        for (int i = 0; i < indexs.Count; i++)
        {
            int index = indexs[i];
            var audioSource = mVoiceObjs[index].GetComponent<AudioSource>();
            StartCoroutine(PlayerVoice(index, audioSource, i));
        }
    }

    /// <summary>
    /// 延时播放鸣叫
    /// </summary>
    private IEnumerator PlayerVoice(int index, AudioSource audioSource, int id)
    {
        // Skips an index that is sounding or already claimed. HashSet.Add returns false for a
        // duplicate.
        if (audioSource.isPlaying || !mPlayingVoices.Add(index))
        {
            yield break;
        }

        // Counted before the delay, so refills started by other coroutines see this slot as taken.
        playVoiceingCount++;
        var time = UnityHelper.RandomRange(0, 5);
        yield return new WaitForSeconds(time);
        audioSource.Play();
        // The button is tappable only while its cricket chirps, and is disabled again after
        // duration seconds.
        mButtons[index].enabled = true;
        mButtons[index].transform.rotation = new Quaternion(0, 0, 0, 1);
        // The shake loops without end until DOKill at the end of the chirp completes and stops it.
        mButtons[index].transform.DOShakeRotation(1f, new Vector3(0, 0, 10f), 10, 20, true).SetLoops(-1);
        int duration = UnityHelper.RandomRange(2, 7);
        mVoices[index].color = new Color(1f, 1f, 1f, 1f);
        mVoices[index].transform.localScale = Vector3.zero;
        float onceTime = GetPlayOnceTime(mSceneQualitys[index].Quality);
        float fadeTime = 0.6f;
        // The ring grows to twice the quality's once-time over 0.6 s and fades over 0.6 s starting
        // at 0.3 s, so one loop lasts 0.9 s. Quality 1 grows to 0.5, and an unlisted quality grows
        // to 2.
        var seq = DOTween.Sequence();
        seq.Append(mVoices[index].transform.DOScale(onceTime * 2, fadeTime));
        seq.Insert(fadeTime / 2, mVoices[index].DOFade(0, fadeTime));
        seq.SetLoops(-1);
        // The id lets DeleteDoTween kill every ring at once.
        seq.SetId("voiceID");
        yield return new WaitForSeconds(duration);
        audioSource.Stop();
        seq.Kill();
        mButtons[index].transform.DOKill(true);
        mButtons[index].enabled = false;
        // Waits one fixed step after the kills before hiding the ring and freeing the slot.
        yield return new WaitForFixedUpdate();
        mVoices[index].color = new Color(1f, 1f, 1f, 0);
        mVoices[index].transform.localScale = Vector3.zero;
        playVoiceingCount--;
        mPlayingVoices.Remove(index);
        // Each finished chirp refills the free slots, which keeps the chirping going until
        // a catch stops all coroutines.
        StartPlayVoice();
    }


    private void FixedUpdate()
    {
    }

    /// <summary>
    /// Chirps claimed or playing. StartPlayVoice narrows each new batch by it.
    /// </summary>
    private int playVoiceingCount = 0;
    /// <summary>
    /// 鸣唱一首歌的时间
    /// </summary>
    private float GetPlayOnceTime(int quality)
    {
        // Qualities 1, 2 and 3 map to rising times, and any other quality uses 1.
        switch (quality)
        {
            case 1:
                return 0.25f;
            case 2:
                return 0.3333333f;
            case 3:
                return 0.4166667f;
            default:
                return 1f;
        }
    }
    #endregion

    /// <summary>
    /// 随机获得捕获蟋蟀ID
    /// </summary>
    public Static_Cricket_t GetRandomCricketID(Static_BirthScene_t sceneInfo)
    {
        // Star and Weight are ';'-separated lists paired by position. If the roll matches no
        // entry, star stays 0 and the cricket is drawn from the star-0 list.
        int star = 0;
        List<int> starVec = new List<int>();
        Utils.ParseStrings(sceneInfo.Star, ref starVec, ';');
        List<int> weiVec = new List<int>();
        Utils.ParseStrings(sceneInfo.Weight, ref weiVec, ';');
        int total = 0;
        for (int i = 0; i < weiVec.Count; i++)
        {
            total += weiVec[i];
        }
        // The roll covers 0..total - 1 and each entry takes as many values as its weight (60 goes
        // to the second entry), so a zero weight is never drawn.
        int ran = UnityHelper.RandomRange(0, total);
        int now = 0;
        for (int i = 0; i < weiVec.Count; i++)
        {
            if (ran >= now && ran < now + weiVec[i])
            {
                star = starVec[i];
                break;
            }
            else
            {
                now += weiVec[i];
            }
        }

        // Any cricket of the drawn star is equally likely.
        List<Static_Cricket_t> cricketTs = StaticDataInterface.Crickets.GetCricketsByStar(star);
        int ranIndex = UnityHelper.RandomRange(0, cricketTs.Count);
        Static_Cricket_t cricketT = cricketTs[ranIndex];
        return cricketT;
    }


    /// <summary>
    /// 抓取到蟋蟀
    /// </summary>
    public void CatchCricket(int index)
    {
        // Killing the bar first keeps its end callback from catching a second time.
        if (mSeqDownTime != null)
        {
            mSeqDownTime.Kill();
        }
        // End makes further scheduled calls do nothing until continue calls InitUI.
        mCatchStatus = CatchStatus.End;
        mCricketInfoRoot.SetActive(true);
        // Stops the chirp coroutines at once, so none resumes after the clean-up, then clears
        // this dialog's tweens and the audio objects.
        StopAllCoroutines();
        // Started after StopAllCoroutines, so the clean-up itself still runs.
        StartCoroutine(DeleteDoTween());
        Static_Cricket_t cricketT = GetRandomCricketID(mSceneQualitys[index]);
        mCricketName.text = cricketT.Name;

        for (int i = 0; i < mCricketStars.Count; i++)
        {
            // A 3-star cricket shows the first three star icons.
            mCricketStars[i].gameObject.SetActive(i < cricketT.Star);
        }

        string bg = GameFunction.GetCricketBgRes(cricketT.Star);
        UnityHelper.UpdateSprite(Constant.res_path_ui + bg, mCricketBg);
        mCricketBg.SetNativeSize();
        UnityHelper.UpdateSprite(Constant.res_path_game + cricketT.Icon, mCricketIcon);
        mCricketIcon.SetNativeSize();
        mCostGoldText.text = mSceneCostGold.ToString();
        // The cricket is added to the user as soon as it is shown.
        UserModel.instance.AddCrickets(cricketT.ID);
    }

    /// <summary>
    /// Clean-up after a catch. Destroying the audio objects stops their sound, and the list is
    /// cleared so PlayCricketSond builds fresh ones next round.
    /// </summary>
    IEnumerator DeleteDoTween()
    {
        // Only this dialog's tweens: the chirp rings by their id and the button shakes.
        DOTween.Kill("voiceID");
        for (int i = 0; i < mVoiceObjs.Count; i++)
        {
            Destroy(mVoiceObjs[i]);
            mButtons[i].transform.DOKill();
        }

        mVoiceObjs.Clear();

        // The rings are hidden one fixed step after the kills, as in PlayerVoice.
        yield return new WaitForFixedUpdate();
        for (int i = 0; i < mVoices.Count; i++)
        {
            mVoices[i].color = new Color(1f, 1f, 1f, 0);
            mVoices[i].transform.localScale = Vector3.zero;
        }

        // Ends any coroutine still running, this one included.
        StopAllCoroutines();
    }

    public void ButtonClick(string parameter)
    {
        switch (parameter)
        {
            case "close":
                {
                    // OnDestroy then removes the scheduled action and kills the bar.
                    DialogManager.Instance.DestroyDialog(this);
                    break;
                }
            case "continue":
                {
                    // Another round costs the scene price again. With too little gold, a tip is
                    // shown and the result stays on screen.
                    if (UserModel.instance.mGold < mSceneCostGold)
                    {
                        DialogManager.Instance.AddTipDialog("铜币不足");
                        return;
                    }

                    UserModel.instance.mGold -= mSceneCostGold;
                    //继续抓蟋蟀
                    mCricketInfoRoot.SetActive(false);
                    // InitUI puts the status back to Ready, so the still-running scheduled action
                    // restarts the countdown.
                    InitUI();
                    break;
                }

        }
    }
}
