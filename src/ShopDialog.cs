/*
 * Shop window whose ButtonClick handles two buttons: close destroys the dialog, and checkproperty
 * opens the property dialog with dialogName set to "Shop".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class ShopDialog : BaseDialog
{
    public Text mCurrentCount;
    public Transform mScrollRoot;
    public GameObject mShopItem;
    public Image[] mImages;
    public Text[] mTexts;

    //商店item组
    public List<ShopItem> mShopItems = new List<ShopItem>();
    // Start is called before the first frame update
    void Start()
    {
           
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ButtonClick(string parameter)
    {
        switch (parameter)
        {
            case "close":
                {
                    DialogManager.Instance.DestroyDialog(this);
                }
                break;
            case "checkproperty":
                {
                    // The caller is named in a dictionary handed to CreateDialog, the same way
                    // MainUiDialog passes dialogName to MyCricketDialog.
                    Dictionary<string, System.Object> parameters = new Dictionary<string, object>();
                    parameters.Add("dialogName", "Shop");
                    DialogManager.Instance.CreateDialog("UI/Property/PropertyDialog", parameters);
                }
                break;
        }
    }
}
