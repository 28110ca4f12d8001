/*
 * Shows a lobby pop-up that promotes one of three content groups (index 0, 1 or 2) and can send
 * the player to a matching shop tab. Initialize clears the state and hides the pop-up.
 * GetIsActiveEventPopup then picks the index and uses up one unit of the shared
 * UtilitySetting.MAX_EVENTPOPUP_ACTIVECNT count. ActiveEventPopup shows the group and label for
 * that index, so the index must be chosen before activation. The store and cancel handlers both
 * close the pop-up, and the store handler also opens the SHOP panel on a tab picked from the same
 * index.
 */
using UnityEngine;
using I2.Loc;

public class EventShopPopup : MonoBehaviour
{
    #region PUBLIC_VALUE_AREA
    public GameObject _missileContents = null;
    public GameObject _statContents = null;
    public GameObject _goodsContents = null;

    public UILabel _contentsLabel = null;
    public UILabel _storeLabel = null;
    public UILabel _closeLabel = null;
    #endregion //PUBLIC_VALUE_AREA

    #region PUBLIC_PROPERTY_AREA
    /// <summary>
    /// After reset this is -1, meaning no content is chosen; 0, 1 and 2 select the missile, stat
    /// and goods groups in setData and the message term in getContentIndexMessage.
    /// </summary>
    public int _currActiveContentIndex { get; private set; }
    #endregion //PUBLIC_PROPERTY_AREA

    #region PUBLIC_METHOD_AREA
    public void Initialize()
    {
        reset();
        this.setActive(false);
    }

    /// <summary>
    /// Uses whatever index GetIsActiveEventPopup stored last; after Initialize alone the index is
    /// -1, so no content group is switched on.
    /// </summary>
    public void ActiveEventPopup()
    {
        if (null != SoundManager.Instance) { SoundManager.Instance.PlayEFFECT("ui_button_normal", false, 1.0f); }
        this.setData();
        this.setActive(true);

    }

    public void DeActivateEventPopup()
    {
        this.setActive(false);
    }

    /// <summary>
    /// Once the counter is zero or below, this hides the pop-up and returns false; otherwise it
    /// stores the index, decrements the counter and returns true, so a counter of 2 lets only the
    /// next two calls succeed.
    /// </summary>
    public bool GetIsActiveEventPopup(int currActiveIndex)
    {
        if(0 < UtilitySetting.MAX_EVENTPOPUP_ACTIVECNT)
        {
            // When IBSC is set, a request for index 2 becomes 0 or 1, since the int RandomRange
            // excludes its upper bound, so the goods group is never chosen in that case.
            if (ServerUserData.Instance != null && ServerUserData.Instance.IBSC && currActiveIndex == 2)
                currActiveIndex = Random.RandomRange(0, 2);
            
            this._currActiveContentIndex = currActiveIndex;
            UtilitySetting.MAX_EVENTPOPUP_ACTIVECNT--;

            return true;
        }

        this.DeActivateEventPopup();
        return false;
    }

    public void OnclickGotoStore()
    {
        if (null != SoundManager.Instance) { SoundManager.Instance.PlayEFFECT("ui_button_normal", false, 1.0f); }

        // If the SHOP panel isn't found, no tab is set and the lobby stays visible, but the pop-up
        // still closes.
        GameObject shopPanelObj = UIManager.Instance.FindScenePanelObj(UtilitySetting.E_SCENE_TYPE.LOBBY, "SHOP");
        if(null != shopPanelObj)
        {
            // Index 0 opens tab 1, index 1 opens tab 0, and any other value, including -1, opens
            // tab 4.
            if (_currActiveContentIndex == 0)
                shopPanelObj.GetComponent<SHOPPanel>().SetActivePanelTab(1, true, false);
            else if(_currActiveContentIndex == 1)
                shopPanelObj.GetComponent<SHOPPanel>().SetActivePanelTab(0, true, false);
            else
                shopPanelObj.GetComponent<SHOPPanel>().SetActivePanelTab(4, true, false);

            UIManager.Instance.FindScenePanelObj(UtilitySetting.E_SCENE_TYPE.LOBBY, "LOBBY").GetComponent<LOBBYPanel>().SetActive(false);
        }

        this.setActive(false);
    }

    public void OnClickCancel()
    {
        if (null != SoundManager.Instance) { SoundManager.Instance.PlayEFFECT("ui_pop_up_normal", false, 1.0f); }
        this.setActive(false);
    }
    #endregion //PUBLIC_METHOD_AREA

    #region PRIVATE_METHOD_AREA
    private void setActive(bool isActive)
    {
        this.gameObject.SetActive(isActive);
    }

    private void setData()
    {
        // Exactly one group is enabled for indices 0 to 2; any other index matches no case and
        // leaves the groups as reset left them.
        switch (_currActiveContentIndex)
        {
            case 0:
                if (null != this._missileContents) { this._missileContents.SetActive(true); }
                if (null != this._statContents) { this._statContents.SetActive(false); }
                if (null != this._goodsContents) { this._goodsContents.SetActive(false); }
                break;
            case 1:
                if (null != this._missileContents) { this._missileContents.SetActive(false); }
                if (null != this._statContents) { this._statContents.SetActive(true); }
                if (null != this._goodsContents) { this._goodsContents.SetActive(false); }
                break;
            case 2:
                if (null != this._missileContents) { this._missileContents.SetActive(false); }
                if (null != this._statContents) { this._statContents.SetActive(false); }
                if (null != this._goodsContents) { this._goodsContents.SetActive(true); }
                break;
        }

        // The term key comes from the same index, so the label stays in step with the visible
        // group.
        string contentsMessage = this.getContentIndexMessage(_currActiveContentIndex);
        if (null != this._contentsLabel)
            this._contentsLabel.text = LocalizationManager.GetTermTranslation(contentsMessage);
    }

    private int getCurrRandomContentIndex()
    {
        int retVal = -1;
        return retVal;
    }

    private string getContentIndexMessage(int currContentIndex)
    {
        // Indices other than 0 to 2 match no case and return this empty key unchanged.
        string retVal = string.Empty;
        switch (currContentIndex)
        {
            case 0:
                retVal = "needWeapon";
                break;
            case 1:
                retVal = "needStrength";
                break;
            case 2:
                retVal = "needCoin";
                break;
        }

        return retVal;
    }

    /// <summary>
    /// Called from Initialize: clears the index, hides every group, blanks the contents label and
    /// sets the fixed store and close button texts.
    /// </summary>
    private void reset()
    {
        this._currActiveContentIndex = -1;

        if (null != _missileContents) { _missileContents.SetActive(false); }
        if (null != _statContents) { _statContents.SetActive(false); }
        if (null != _goodsContents) { _goodsContents.SetActive(false); }

        if (null != _contentsLabel) { _contentsLabel.text = string.Empty; }
        if (null != _storeLabel) { _storeLabel.text = LocalizationManager.GetTermTranslation("gostore"); }
        if (null != _closeLabel) { _closeLabel.text = LocalizationManager.GetTermTranslation("cancel"); }
    }
    #endregion //PRIVATE_METHOD_AREA
}
