using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One shop entry: a select frame, icon, price and buy/equip buttons; clicks are not handled yet.
/// </summary>
public class ShopItem : MonoBehaviour
{
    public Image mSelect;
    public Image mIcon;
    public Text mPriceText;
    public Button mButtonBuy;
    public Button mButtonDressOn;
    public Button mButtonDressDown;
    private Action mOperatorCallBack;
    private Action<string> mSelectCallBack;
    private long mPrice;
    public string mItemId;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The caller decides the selection state, so it must hide the frame on the other entries
    /// itself.
    /// </summary>
    public void ShowSelect(bool show)
    {
        mSelect.gameObject.SetActive(show);
    }

    public void ButtonClick(string parameter)
    {
       
    }
}
