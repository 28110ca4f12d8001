/*
 * Drives the popup shown after the player dies, in one of two layouts picked by an int type. Type
 * 0 offers rebirth by rewarded ad or by coin, and any other value offers only the two exit
 * buttons. SetActive sets up the buttons, texts and Spine animation for the type before it shows
 * the object. The cancel handler switches to the exit layout while the popup stays visible.
 * Rebirth paths call GameManager.ReBirth with the server loading indicator around it; exit buttons
 * write UtilitySetting.GameEndNextFlowIndex, hand it to the game UI and then hide the popup.
 */
using UnityEngine;
using I2.Loc;

public class InGameResultNextFlowPopup : MonoBehaviour
{
	public UILabel _titleLabel;
	public UILabel _contentsLabel;
	public UILabel _riseCostLabel;

	public UIButton [] _buttons;

	public Spine.Unity.SkeletonAnimation _skeletonAnimation;

	int _popupType = 0;

	public void Initialize()
	{
		reset();
	}

	/// <summary>
	/// Layout is set up only when showing; hiding just deactivates the object and keeps the texts
	/// that were last set.
	/// </summary>
	public void SetActive(int type, bool isActive)
	{
		if (isActive)
		{
			_popupType = type;
			setBtnActive(type);
			setData(type);
		}

		setActive(isActive);
	}

	public void OnClickAdsRebirth()
	{
		if (null != NativeManager.Instance)
		{
			NativeManager.Instance.SHOW_REWARD_VIDEO(() => OnRewardedVideoAdsShowComplete());
		}

		// The popup hides as soon as the ad is requested, so the rebirth runs in the ad callback
		// while the popup is already inactive; if NativeManager is absent, nothing rebirths but
		// the popup still closes.
		setActive(false);
	}

	void OnRewardedVideoAdsShowComplete()
	{
		if (null != UIManager.Instance)
			UIManager.Instance.SetActiveServerLoading(true);

		GameManager.Instance.ReBirth();

		if (null != UIManager.Instance)
			UIManager.Instance.SetActiveServerLoading(false);

		setActive(false);
	}

	public void OnClickCashRebirth()
	{
		// Without a row for the current stage the click does nothing: there is no coin check, no
		// loading indicator, and the popup stays open.
		if (!LowData._stageLowData.DataInfoDic.ContainsKey((byte)UtilitySetting.CURRENT_STAGE_INDEX)) return;

		if (null != UIManager.Instance)
			UIManager.Instance.SetActiveServerLoading(true);

		int currUsableCoin = -1;
		// Server data takes precedence over local data whenever a ServerUserData instance exists,
		// and the same choice decides which store is debited below.
		if (ServerUserData.Instance != null)
		{
			currUsableCoin = ServerUserData.Instance.Coin;
		}
		else
		{
			currUsableCoin = LocalUserData.Instance.CoinCnt;
		}

		// Strict less-than, so a player holding exactly the cost can rebirth; for example, 50
		// coins against a cost of 50 passes and leaves 0.
		if (currUsableCoin < LowData._stageLowData.DataInfoDic[(byte)UtilitySetting.CURRENT_STAGE_INDEX].RiseCost_s)
		{
			if (null != UIManager.Instance)
				UIManager.Instance.SetActiveServerLoading(false);

			UIManager.Instance.SetActiveGlobalPopup(true, UtilitySetting.E_POPUP_BTNTYPE.ONE,
													LocalizationManager.GetTermTranslation("sys"),
													LocalizationManager.GetTermTranslation("notenoughcost"),
													onCallback: () => onCallbackOK());
			// Returning here leaves this popup open behind the global "not enough" popup, so the
			// player can still pick another option.
			return;
		}
		else
		{
			int consumeCoin = LowData._stageLowData.DataInfoDic[(byte)UtilitySetting.CURRENT_STAGE_INDEX].RiseCost_s;
			if (ServerUserData.Instance != null)
			{
				// Coins are debited before ReBirth runs; for example, 120 coins and a cost of 50
				// store 70.
				ServerUserData.Instance.SetCoin(ServerUserData.Instance.Coin - consumeCoin);
			}
			else
			{
				LocalUserData.Instance.SetCoinCnt(LocalUserData.Instance.CoinCnt - consumeCoin);
			}

			// The coin path passes isAds: false, while the ad callback relies on ReBirth's default
			// for that argument.
			GameManager.Instance.ReBirth(isAds: false);

			if (null != UIManager.Instance)
				UIManager.Instance.SetActiveServerLoading(false);
		}

		setActive(false);
	}

	public void OnclickRebirthCancel()
	{
		if (null != SoundManager.Instance)
			SoundManager.Instance.PlayEFFECT("ui_button_normal");

		// Goes to the exit layout directly rather than through SetActive, so the popup stays
		// visible and only buttons, texts and animation change.
		setBtnActive(1);
		setData(1);
	}

	void onCallbackOK()
	{
		// Closes the global popup opened for the coin shortfall; the texts repeat the ones used to
		// open it.
		UIManager.Instance.SetActiveGlobalPopup(false, UtilitySetting.E_POPUP_BTNTYPE.ONE,
												LocalizationManager.GetTermTranslation("sys"),
												LocalizationManager.GetTermTranslation("notenoughcost"));
	}

	public void OnClickLeftBtn()
	{
		// 0 is the value the success screen's map button also writes; the right button writes 1,
		// as that screen's lobby button does.
		UtilitySetting.GameEndNextFlowIndex = 0;

		GameManager.Instance.GAMEUI.SetNextFLowMoveType(UtilitySetting.GameEndNextFlowIndex);

		setActive(false);
	}

	public void OnClickRightBtn()
	{
		UtilitySetting.GameEndNextFlowIndex = 1;

		GameManager.Instance.GAMEUI.SetNextFLowMoveType(UtilitySetting.GameEndNextFlowIndex);

		setActive(false);
	}

	/// <summary>
	/// Unity also calls a method named Reset in the editor when the component is added or reset, so
	/// the object gets hidden there too.
	/// </summary>
	public void Reset() {
		setActive(false);
	}

	void setBtnActive(int type)
	{
		// Indexes 0 through 4 are used below, so _buttons needs at least five entries; every
		// button is hidden first and the chosen set is then shown.
		for (int i = 0; i < _buttons.Length; ++i)
		{
			_buttons[i].gameObject.SetActive(false);
		}

		// Refreshed on each layout change so that the cost text follows the current stage.
		setRiseCostLabel();

		if (type == 0)
		{
			// 이어 하기 선택
			if (_buttons != null)
			{
				_buttons[0].gameObject.SetActive(true);
				_buttons[1].gameObject.SetActive(true);
				_buttons[2].gameObject.SetActive(true);
				_buttons[3].gameObject.SetActive(false);
				_buttons[4].gameObject.SetActive(false);
			}
		}
		else
		{
			// 패배 선택 -> 맵이나 로비로 가기 선택
			if (_buttons != null)
			{
				_buttons[0].gameObject.SetActive(false);
				_buttons[1].gameObject.SetActive(false);
				_buttons[2].gameObject.SetActive(false);
				_buttons[3].gameObject.SetActive(true);
				_buttons[4].gameObject.SetActive(true);
			}
		}
	}

	void setData(int type)
	{
		setTitleText(type);
		setContentText(type);
		setSpine(type);
	}

	void setTitleText(int type)
	{
		if (null != _titleLabel)
		{
			// Both layouts get the same title; type does not change it.
			_titleLabel.text = " YOU DIED ";
		}
	}

	void setContentText(int type)
	{
		if (null == _contentsLabel) return;

		if (type == 0)
		{
			_contentsLabel.text = "Rise, whatever the consequences...";
		}
		else
		{
			_contentsLabel.text = "The spirits carry on....";
		}
	}

	void setSpine(int type)
	{
		if (null == _skeletonAnimation) return;

		if (type == 0)
			SkeletonAnimManager.Instance.PlaySpineAnimation(_skeletonAnimation, "02_retry", true, timescale: UtilitySetting.TimeScale);
		else
			SkeletonAnimManager.Instance.PlaySpineAnimation(_skeletonAnimation, "03_youdie", true, timescale: UtilitySetting.TimeScale);
	}

	void setRiseCostLabel()
	{
		// A missing stage row leaves the label with its previous text.
		if (!LowData._stageLowData.DataInfoDic.ContainsKey((byte)UtilitySetting.CURRENT_STAGE_INDEX)) return;

		if (null != _riseCostLabel)
		{
			// A cost of 50 renders as " 50 \n Coin", with the number on one line and the word
			// below it.
			_riseCostLabel.text = string.Format(" {0} \n Coin", LowData._stageLowData.DataInfoDic[(byte)UtilitySetting.CURRENT_STAGE_INDEX].RiseCost_s);
		}
	}

	void setActive(bool isActive)
	{
		this.gameObject.SetActive(isActive);
	}

	void reset()
	{
		// The cost label is filled before the popup hides, so it already holds the stage's cost on
		// first display.
		setRiseCostLabel();
		setActive(false);
	}
}
