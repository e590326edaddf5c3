/*
 * Sets up the main screen: hides the loading view, opens the main dialog and starts music. It also
 * registers a power-recovery scheduler callback, whose handle OnDestroy uses to remove it.
 */
using System;
using UnityEngine;

public class MainScene : MonoBehaviour
{
    System.Action mScheduleTimer;

    void Start()
    {
        LoadingComponent.Instance.Hide();
        DialogManager.Instance.CreateDialog("UI/MainUI/MainUiDialog");
        mScheduleTimer = SchedulerManager.Instance.Scheduler(() =>
        {
            // Reads the static field rather than Instance, so the user model must already be
            // loaded, as StartScene does before opening this scene.
            UserModel.instance.UpdateRecoverCricketPower(1);
        }, 1, -1);
        AudioManager.Instance.PlayBgMusic("Sound/mainBgm", true, 0.5f);
    }

    void Update()
    {

    }

    void OnDestroy()
    {
        if (null != mScheduleTimer)
        {
            SchedulerManager.Instance.RemoveScheduler(mScheduleTimer);
        }
        mScheduleTimer = null;
    }
}
