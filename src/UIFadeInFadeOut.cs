/*
 * Fades a UI object in or out through a CanvasGroup it adds to itself on first use. ShowByFade and
 * HideByFade activate the object, reset alpha to the opposite end, set raycast blocking and store
 * a callback. FixedUpdate then eases alpha toward the target, snaps it once within 0.01 and runs
 * the callback. After a fade out it also deactivates the object.
 */
using UnityEngine;

public class UIFadeInFadeOut : MonoBehaviour
{
    public float alphaSpeed = 2;//透明变化速率
    public float targetAlpha;//目标透明度

    CanvasGroup canvasGroup;//画布组件
    System.Action callBack;//回调
    bool isUpdate = false;//是否更新UI透明度
    void FixedUpdate()
    {
        if (null == canvasGroup)
            return;

        if (false == isUpdate)
            return;
        if (targetAlpha != canvasGroup.alpha)
        {
            // Lerp closes a fixed share of the remaining gap each step. alphaSpeed 2 with a 0.02 s
            // fixed step moves 4%, so the fade slows as it nears the target.
            canvasGroup.alpha = Mathf.Lerp(canvasGroup.alpha, targetAlpha, alphaSpeed * Time.fixedDeltaTime);
            if (Mathf.Abs(targetAlpha - canvasGroup.alpha) <= 0.01f)
            {
                canvasGroup.alpha = targetAlpha;
                isUpdate = false;
                if (!(callBack is null))
                {
                    callBack();
                }
                if(targetAlpha == 0)
                {
                    this.transform.gameObject.SetActive(false);
                }
            }
        }
    }

    public void ShowByFade(System.Action cb)
    {
        if (null == canvasGroup)
        {
            canvasGroup = this.gameObject.AddComponent<CanvasGroup>();
        }
        targetAlpha = 1;
        canvasGroup.alpha = 0.0f;
        this.transform.gameObject.SetActive(true);
        // Clicks are blocked as soon as a fade in starts, while HideByFade stops blocking
        // immediately.
        canvasGroup.blocksRaycasts = true;
        callBack = cb;
        isUpdate = true;
    }

    public void HideByFade(System.Action cb)
    {
        if (null == canvasGroup)
        {
            canvasGroup = this.gameObject.AddComponent<CanvasGroup>();
        }
        targetAlpha = 0;
        canvasGroup.alpha = 1f;
        this.transform.gameObject.SetActive(true);
        canvasGroup.blocksRaycasts = false;
        callBack = cb;
        isUpdate = true;
    }
}
