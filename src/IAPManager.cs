/*
 * Handles purchase requests by logging a warning and reporting failure immediately, and reports
 * purchasing as disabled.
 */
using System;
using UnityEngine;
public class IAPManager
{
    private Action successCallback;
    private Action failCallback;
    private bool IAP_ENBALED = false;

    private static IAPManager instance = null;

    public static IAPManager GetInstance()
    {
        if (instance == null)
        {
            instance = new IAPManager();
        }
        return instance;
    }

    public void Init()
    {

    }

    public void DeInit()
    {

    }

    public void Purchase(string productId, Action success = null, Action fail = null)
    {
        Debug.LogWarning("当前平台不支持内购");
        // Only the fail callback is called, and it runs synchronously. Success is never invoked,
        // and when fail is null the call only logs.
        if(fail != null)
        {
            fail();
        }
    }

    public bool IsIAPEnabled()
    {
        return IAP_ENBALED;
    }
}
