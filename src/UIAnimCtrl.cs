/*
 * Plays the battle screen's intro and per-round banner with DOTween and calls back into
 * BattleDialog to start each fight. PlayReadyAnim fades in the panels and slides the top and
 * bottom bars into place. In PK mode a round banner then crosses the screen, triggering PreBattle
 * at the centre and StartBattle as it leaves. PlayRoundAnim repeats that banner pass for later
 * rounds.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIAnimCtrl : MonoBehaviour {
    public Transform mTopTs;
    public Transform mBottomTs;
    public Transform mTopTargetTs;
    public Transform mBottomTargetTs;
    public List<Image> mImages;
    public List<Text> mTexts;

    public Image mReadyRound;
    public Sprite[] mReadyRoundSprite;
    public GameObject mStartPoint;
    public GameObject mCenterPoint;
    public GameObject mEndPointPoint;

    public BattleDialog mBattleDialog;

    void Start() { }

    void Update() { }

    /// <summary>
    /// Every listed image and text starts fully transparent so the fades have a start value, and
    /// the banner shows the first sprite, the one for round 0.
    /// </summary>
    public void PlayReadyAnim(bool isPk) {
        for (var i = 0; i < mImages.Count; i++) {
            mImages[i].color = new Color(
                mImages[i].color.r,
                mImages[i].color.g,
                mImages[i].color.b,
                0);
        }

        for (var i = 0; i < mTexts.Count; i++) {
            mTexts[i].color = new Color(
                mTexts[i].color.r,
                mTexts[i].color.g,
                mTexts[i].color.b,
                0);
        }

        mReadyRound.sprite = mReadyRoundSprite[0];

        var seq = DOTween.Sequence();
        seq.AppendInterval(0.3f);
        seq.Append(mTopTs.DOLocalMoveY(mTopTargetTs.localPosition.y, 1));
        seq.Join(mBottomTs.DOLocalMoveY(mBottomTargetTs.localPosition.y, 1));

        // Insert places each fade at 0.5 s from the sequence start, overlapping the bar slide that
        // runs from 0.3 s to 1.3 s.
        for (var i = 0; i < mImages.Count; i++) {
            seq.Insert(0.5f, mImages[i].DOFade(1, 1));
        }

        for (var i = 0; i < mTexts.Count; i++) {
            seq.Insert(0.5f, mTexts[i].DOFade(1, 1));
        }

        // The banner pass is appended after the intro, so PreBattle fires only once the banner's 1
        // s ease-out to the centre ends.
        if (isPk) {
            seq.Append(mReadyRound.transform.DOLocalMoveX(mCenterPoint.transform.localPosition.x, 1)
                .SetEase(Ease.OutExpo));
            seq.AppendCallback(() => { mBattleDialog.PreBattle(); });
            seq.Append(mReadyRound.transform.DOLocalMoveX(mEndPointPoint.transform.localPosition.x, 1)
                .SetEase(Ease.InExpo));
            seq.AppendCallback(() => { mBattleDialog.StartBattle(); });
        }
        else {
            // Practice mode starts the fight at once, without waiting for the intro, and the
            // banner is hidden.
            mBattleDialog.PreBattle();
            mBattleDialog.StartBattle();
        }

        mReadyRound.gameObject.SetActive(isPk);
    }

    /// <summary>
    /// index selects the banner sprite, so mReadyRoundSprite needs an entry for each round. The
    /// banner is reset to the start point before the same centre and exit pass.
    /// </summary>
    public void PlayRoundAnim(int index) {
        mReadyRound.sprite = mReadyRoundSprite[index];
        mReadyRound.transform.localPosition = mStartPoint.transform.localPosition;
        var seq = DOTween.Sequence();
        seq.Append(mReadyRound.transform.DOLocalMoveX(mCenterPoint.transform.localPosition.x, 1)
            .SetEase(Ease.OutExpo));
        seq.AppendCallback(() => { mBattleDialog.PreBattle(); });
        seq.Append(mReadyRound.transform.DOLocalMoveX(mEndPointPoint.transform.localPosition.x, 1)
            .SetEase(Ease.InExpo));
        seq.AppendCallback(() => { mBattleDialog.StartBattle(); });
    }
}
