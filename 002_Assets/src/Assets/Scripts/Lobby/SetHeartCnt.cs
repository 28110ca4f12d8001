/*
 * Shows a row of heart sprites for a heart count. ResetHeartCnt clamps the stored index and, when
 * activating, either toggles heart objects (type 0) or swaps their sprites between full and locked
 * (other types). It then sets the alpha tweens through setTween and shows or hides the GameObject.
 * UpdateData re-reads the heart stat from ServerUserData or LocalUserData and calls ResetHeartCnt;
 * SetEffectStart replays the tweens on hearts up to the given count.
 */
using UnityEngine;

public class SetHeartCnt : MonoBehaviour
{
    /// <summary>
    /// One sprite per heart slot. _type 0 shows or hides slots; any other value keeps them shown
    /// and switches sprite names.
    /// </summary>
    public UISprite[] _hearts = null;
    public int _type;


    private int _lastHeartIndex;
    private float _activeTimer;

    // Util
    public void ResetHeartCnt(int heartCnt, bool isActive)
    {
        // Safe Active
        if (_hearts.Length < heartCnt)
        {
            // A count above the array length is clamped, so 7 hearts on a 5-slot array store 5.
            _lastHeartIndex = _hearts.Length;
        }
        else
        {
            _lastHeartIndex = heartCnt;
        }

        // Active Setting
        if (isActive)
        {
            for (int index = 0; index < _hearts.Length; index++)
            {
                //if figure
                if (_type == 0)
                {
                    // Type 0 uses <=, so heartCnt 2 shows slots 0, 1 and 2 and hides the rest;
                    // heartCnt -1 hides every slot.
                    if (index <= heartCnt)
                    {
                        _hearts[index].gameObject.SetActive(true);
                    }
                    else
                    {
                        _hearts[index].gameObject.SetActive(false);
                    }
                }
                else
                {
                    // Other types use a strict <, so heartCnt 2 gives full sprites on slots 0 and
                    // 1 and lock sprites from slot 2 on.
                    if (index < heartCnt)
                    {
                        _hearts[index].gameObject.GetComponent<UISprite>().spriteName = "icon_hp_full";
                    }
                    else
                    {
                        _hearts[index].gameObject.GetComponent<UISprite>().spriteName = "icon_hp_lock";
                    }
                }
            }

            // tween
            setTween(heartCnt);
        }




        // Set Active
        setActive(isActive);
    }

    public void UpdateData()
    {
        // Returns without change when no heart array is assigned.
        if (null == _hearts)
        {
            return;
        }

        // Update
        ResetHeartCnt(getCurrStatValue((int)UtilitySetting.E_GOODS.CH), true);
    }

    /// <summary>
    /// For each slot up to and including heartCnt that has a TweenAlpha, the tween is reset and
    /// played, and its component is then disabled in the same call.
    /// </summary>
    public void SetEffectStart(int heartCnt, bool isActive)
    {
        for (int index = 0; index < _hearts.Length; index++)
        {
            if (index <= heartCnt)
            {
                if (null != _hearts[index].gameObject.GetComponent<TweenAlpha>())
                {
                    _hearts[index].gameObject.GetComponent<TweenAlpha>().ResetToBeginning();
                    _hearts[index].gameObject.GetComponent<TweenAlpha>().PlayForward();
                    _hearts[index].gameObject.GetComponent<TweenAlpha>().enabled = false;
                }
            }
        }
    }





    // 아이템 상태를 Update해주는 함수
    private int getCurrStatValue(int currGoodsIndex)
    {
        // Same lookup as in SetGoodsPopup: the server value when ServerUserData exists, otherwise
        // the local one; an unknown index gives -1.
        int statLevel = -1;

        // Online Data
        if (null != ServerUserData.Instance)
        {
            statLevel = getCurrStatValue_SERVER(currGoodsIndex);
            return statLevel;
        }

        // Offline Data
        switch (currGoodsIndex)
        {
            // Stat
            case (int)UtilitySetting.E_GOODS.CP:
                statLevel = LocalUserData.Instance.CharacterPower;
                break;

            case (int)UtilitySetting.E_GOODS.CS:
                statLevel = LocalUserData.Instance.CharacterMoveSpeed;
                break;

            case (int)UtilitySetting.E_GOODS.MS:
                statLevel = LocalUserData.Instance.MissileSpeed;
                break;

            case (int)UtilitySetting.E_GOODS.MD:
                statLevel = LocalUserData.Instance.MissileDelay;
                break;

            case (int)UtilitySetting.E_GOODS.CH:
                statLevel = LocalUserData.Instance.CharacterHeartCnt;
                break;
        }

        return statLevel;
    }

    private int getCurrStatValue_SERVER(int currGoodsIndex)
    {
        int statLevel = -1;

        switch (currGoodsIndex)
        {
            // Stat
            case (int)UtilitySetting.E_GOODS.CP:
                statLevel = ServerUserData.Instance.Cp;
                break;

            case (int)UtilitySetting.E_GOODS.CS:
                statLevel = ServerUserData.Instance.Cs;
                break;

            case (int)UtilitySetting.E_GOODS.MS:
                statLevel = ServerUserData.Instance.Ms;
                break;

            case (int)UtilitySetting.E_GOODS.MD:
                statLevel = ServerUserData.Instance.Md;
                break;

            case (int)UtilitySetting.E_GOODS.CH:
                statLevel = ServerUserData.Instance.Ch;
                break;
        }

        return statLevel;
    }


    /// <summary>
    /// Slots below heartCnt have their tween reset, played and then disabled. Only the slot at
    /// index heartCnt has its tween enabled, so heartCnt 3 leaves slot 3's TweenAlpha on. Slots
    /// above are not touched.
    /// </summary>
    private void setTween(int heartCnt)
    {
        for (int index = 0; index < _hearts.Length; index++)
        {
            if (index < heartCnt)
            {
                if (null != _hearts[index].gameObject.GetComponent<TweenAlpha>())
                {
                    _hearts[index].gameObject.GetComponent<TweenAlpha>().ResetToBeginning();
                    _hearts[index].gameObject.GetComponent<TweenAlpha>().PlayForward();
                    _hearts[index].gameObject.GetComponent<TweenAlpha>().enabled = false;
                }
            }
            else if (index == heartCnt)
            {
                if (null != _hearts[index].gameObject.GetComponent<TweenAlpha>())
                {
                    _hearts[index].gameObject.GetComponent<TweenAlpha>().enabled = true;
                }
            }
        }
    }

    // Util
    private void setActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }
}
