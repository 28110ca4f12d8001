/*
 * Lobby panel that shows the character's heart count and stats and lets the player pick which of
 * four missiles is equipped. Every value is read from ServerUserData when its instance exists and
 * from LocalUserData otherwise, and picking a missile writes the equip index back to that same
 * store. Missile 0 is always selectable. Missiles 1 to 3 need an ownership flag, and without it
 * the panel opens a two-button popup whose OK jumps to the lobby shop. Initialize loads the data
 * and hides the panel, SetActive refreshes it and shows or hides it, and UpdateStatData refreshes
 * child widgets and button tints in place.
 */
using UnityEngine;

public class CharacterStatInfo : MonoBehaviour
{
	/// <summary>
	/// Holds one button per missile index 0 to 3, in that order. Each button needs at least three
	/// children: child 0 is the selection icon, child 1 the missile icon and child 2 its label.
	/// </summary>
	public UIButton[]		_missileBtns;
	public SetHeartCnt		_heartCnt;
	public StatInfo		_statInfo;

	/// <summary>
	/// Marker moved to a fixed local position beside the selected button.
	/// </summary>
	public GameObject		_selectMissileObj;
	public Spine.Unity.SkeletonAnimation	_missileSpine;

	//=================================================================================================
	public void Initialize()
	{
		// reset fills the widgets with isActive false and reapplies the stored equipped missile
		// before the object is hidden.
		reset();
		setActive( false );
	}

	public void SetActive( bool isActive )
	{
		// The heart count is pushed on its own; the loop then passes goods indices 1 to 4, each
		// used both as the stat slot and as the lookup key.
		if( null != _heartCnt )
			_heartCnt.ResetHeartCnt( getCurrStatValue( (int)UtilitySetting.E_GOODS.CH ), isActive );

		if( null != _statInfo )
		{
			for( int i=1; i<5; i++ )
				_statInfo.ResetStatData( getCurrStatValue(i), i, isActive );
		}

		// Tints are recomputed from the current ownership flags and equipped index before
		// visibility changes.
		activeSetTabBtnState();

		setActive( isActive );
	}

	public void UpdateStatData()
	{
		if( null != _statInfo )
			_statInfo.UpdateData();

		if( null != _heartCnt )
			_heartCnt.UpdateData();

		activeSetTabBtnState();
	}

	public bool GetIsActive()
	{
		return gameObject.activeSelf;
	}
	//=================================================================================================

	//=================================================================================================
	public void OnCLickMissileLeaner()
	{
		if( null != SoundManager.Instance )
			SoundManager.Instance.PlayEffectChannelSecond( "ui_button_normal", false, 1.0f );

		// The first missile has no ownership check.
		setSelectMissile( 0 );
	}

	public void OnClickMissile3Way()
	{
		if( null != SoundManager.Instance )
			SoundManager.Instance.PlayEffectChannelSecond( "ui_button_normal", false, 1.0f );

		// Ownership of missile 1 comes from M0 on the server store or IsMissile3WayBuying locally.
		// The server flags are offset by one from the button index: M0 for 1, M1 for 2, M2 for 3.
		if( null != ServerUserData.Instance )
		{
			if( ServerUserData.Instance.M0 )
			{
				setSelectMissile( 1 );
			}
			else
			{
				// The shop item's name is inserted into the localized buying term. OK leads to the
				// missile shop tab, and cancel only closes the popup.
				string itemName = string.Format( I2.Loc.LocalizationManager.GetTermTranslation("buying"), LowData._shopLowData.DataInfoDic[(byte)LowData.E_SHOP_ITEM.M3].GoodsName_c );
				
				UIManager.Instance.SetActiveGlobalPopup( true, UtilitySetting.E_POPUP_BTNTYPE.TWO, I2.Loc.LocalizationManager.GetTermTranslation("sys"), itemName, 0, onCallbackBuyingMissileOk, onCallbackCancel );
			}
		}
		else
		{
			if( LocalUserData.Instance.IsMissile3WayBuying )
			{
				setSelectMissile( 1 );
			}
			else
			{
				string itemName = string.Format( I2.Loc.LocalizationManager.GetTermTranslation("buying"), LowData._shopLowData.DataInfoDic[(byte)LowData.E_SHOP_ITEM.M3].GoodsName_c );
				
				UIManager.Instance.SetActiveGlobalPopup( true, UtilitySetting.E_POPUP_BTNTYPE.TWO, I2.Loc.LocalizationManager.GetTermTranslation("sys"), itemName, 0, onCallbackBuyingMissileOk, onCallbackCancel );
			}
		}
	}

	public void OnClickMissileGuied()
	{
		if( null != SoundManager.Instance )
			SoundManager.Instance.PlayEffectChannelSecond( "ui_button_normal", false, 1.0f );

		if( null != ServerUserData.Instance )
		{
			if( ServerUserData.Instance.M2 )
			{
				// The guided missile is index 3, checked through M2 or IsMissileGuidedBuying.
				setSelectMissile( 3 );
			}
			else
			{
				string itemName = string.Format( I2.Loc.LocalizationManager.GetTermTranslation("buying"), LowData._shopLowData.DataInfoDic[(byte)LowData.E_SHOP_ITEM.MG].GoodsName_c );
				
				UIManager.Instance.SetActiveGlobalPopup( true, UtilitySetting.E_POPUP_BTNTYPE.TWO, I2.Loc.LocalizationManager.GetTermTranslation("sys"), itemName, 0, onCallbackBuyingMissileOk, onCallbackCancel );
			}
		}
		else
		{
			if( LocalUserData.Instance.IsMissileGuidedBuying )
			{
				setSelectMissile( 3 );
			}
			else
			{
				string itemName = string.Format( I2.Loc.LocalizationManager.GetTermTranslation("buying"), LowData._shopLowData.DataInfoDic[(byte)LowData.E_SHOP_ITEM.MG].GoodsName_c );
				
				UIManager.Instance.SetActiveGlobalPopup( true, UtilitySetting.E_POPUP_BTNTYPE.TWO, I2.Loc.LocalizationManager.GetTermTranslation("sys"), itemName, 0, onCallbackBuyingMissileOk, onCallbackCancel );
			}
		}
	}


	public void OnClickMissileCannon()
	{
		if( null != SoundManager.Instance )
			SoundManager.Instance.PlayEffectChannelSecond( "ui_button_normal", false, 1.0f );

		if( null != ServerUserData.Instance )
		{
			if( ServerUserData.Instance.M1 )
			{
				// Cannon is index 2, checked through M1 or IsMissileCannonBuying.
				setSelectMissile( 2 );
			}
			else
			{
				string itemName = string.Format( I2.Loc.LocalizationManager.GetTermTranslation("buying"), LowData._shopLowData.DataInfoDic[(byte)LowData.E_SHOP_ITEM.MC].GoodsName_c );
				
				UIManager.Instance.SetActiveGlobalPopup( true, UtilitySetting.E_POPUP_BTNTYPE.TWO, I2.Loc.LocalizationManager.GetTermTranslation("sys"), itemName, 0, onCallbackBuyingMissileOk, onCallbackCancel );
			}
		}
		else
		{
			if( LocalUserData.Instance.IsMissileCannonBuying )
			{
				setSelectMissile( 2 );
			}
			else
			{
				string itemName = string.Format( I2.Loc.LocalizationManager.GetTermTranslation("buying"), LowData._shopLowData.DataInfoDic[(byte)LowData.E_SHOP_ITEM.MC].GoodsName_c );
				
				UIManager.Instance.SetActiveGlobalPopup( true, UtilitySetting.E_POPUP_BTNTYPE.TWO, I2.Loc.LocalizationManager.GetTermTranslation("sys"), itemName, 0, onCallbackBuyingMissileOk, onCallbackCancel );
			}
		}
	}

	public void OnClickMoreHeart()
	{
		if( null != SoundManager.Instance )
			SoundManager.Instance.PlayEffectChannelSecond( "ui_button_normal", false, 1.0f );

		// Heart and stat purchases share one OK handler that opens shop tab 0. The item name here
		// is a fixed English word, not a localized term.
		string itemName = string.Format( I2.Loc.LocalizationManager.GetTermTranslation("buying"), " HEART " );
			
		UIManager.Instance.SetActiveGlobalPopup( true, UtilitySetting.E_POPUP_BTNTYPE.TWO, I2.Loc.LocalizationManager.GetTermTranslation("sys"), itemName, 0, onCallbackBuyingStatOk, onCallbackCancel );
	}

	public void OnClickMoreStat()
	{
		if( null != SoundManager.Instance )
			SoundManager.Instance.PlayEffectChannelSecond( "ui_button_normal", false, 1.0f );

		string itemName = string.Format( I2.Loc.LocalizationManager.GetTermTranslation("buying"), " STAT " );
		
		UIManager.Instance.SetActiveGlobalPopup( true, UtilitySetting.E_POPUP_BTNTYPE.TWO, I2.Loc.LocalizationManager.GetTermTranslation("sys"), itemName, 0, onCallbackBuyingStatOk, onCallbackCancel );
	}


	private void onCallbackBuyingStatOk()
	{
		if( null != UIManager.Instance )
		{
			// The lobby panel is looked up by the name of the currently active scene type, and the
			// object found must carry a LOBBYPanel component. If nothing is found, the tab is left
			// alone but the popup is still closed.
			GameObject lobbyObj = UIManager.Instance.FindScenePanelObj( UtilitySetting.E_SCENE_TYPE.LOBBY, SceneManager.Instance._currentActiveSceneType.ToString() );
			
			if( null != lobbyObj )
			{
				lobbyObj.GetComponent<LOBBYPanel>().MoveShopPanelSelectTab( 0, true );
			}
		}
		
		// The popup is closed after the tab switch, with no callbacks attached.
		UIManager.Instance.SetActiveGlobalPopup( false, UtilitySetting.E_POPUP_BTNTYPE.TWO, "BUY MISSILE", " R U Buying this Item?", 0, null, null );
	}

	private void onCallbackBuyingMissileOk()
	{
		if( null != UIManager.Instance )
		{
			GameObject lobbyObj = UIManager.Instance.FindScenePanelObj( UtilitySetting.E_SCENE_TYPE.LOBBY, SceneManager.Instance._currentActiveSceneType.ToString() );
			
			if( null != lobbyObj )
			{
				// Same flow as the stat handler, but it opens shop tab 1.
				lobbyObj.GetComponent<LOBBYPanel>().MoveShopPanelSelectTab( 1, true );
			}
		}
		
		UIManager.Instance.SetActiveGlobalPopup( false, UtilitySetting.E_POPUP_BTNTYPE.TWO, "BUY MISSILE", " R U Buying this Item?", 0, null, null );
	}

	private void onCallbackCancel()
	{
		UIManager.Instance.SetActiveGlobalPopup( false, UtilitySetting.E_POPUP_BTNTYPE.TWO, "BUY MISSILE", " R U Buying this Item?", 0, null, null );
	}


	private void setSelectMissile( int currSelectMissileIndex )
	{
		// Indices outside 0 to 3 leave the marker at the local origin and play no animation. In
		// resetBtnState they also hide every selection icon without saving an equip index.
		Vector3 btnPos = Vector3.zero;

		switch( currSelectMissileIndex )
		{
		// Offsets are fixed per button, e.g. index 2 places the marker at (-179, 80), so they must
		// match the layout of _missileBtns.
		case 0: btnPos = new Vector3(-179, 189, 0); break;
		case 1: btnPos = new Vector3(-179, 135, 0); break;
		case 2: btnPos = new Vector3(-179, 80, 0); break;
		case 3: btnPos = new Vector3(-179, 20, 0); break;
		}

		if( null != _selectMissileObj )
			_selectMissileObj.transform.localPosition = btnPos;

		setMissileSpine( currSelectMissileIndex );

		resetBtnState(currSelectMissileIndex);
	}

	private void setMissileSpine( int currSelectMissileIndex )
	{
		if( null == _missileSpine )
			return;

		switch( currSelectMissileIndex )
		{
		// Each index loops its own Spine animation at the global time scale.
		case 0: SkeletonAnimManager.Instance.PlaySpineAnimation( _missileSpine, "m_00", true, UtilitySetting.TimeScale ); break;
		case 1: SkeletonAnimManager.Instance.PlaySpineAnimation( _missileSpine, "m_01", true, UtilitySetting.TimeScale ); break;
		case 2: SkeletonAnimManager.Instance.PlaySpineAnimation( _missileSpine, "m_02", true, UtilitySetting.TimeScale ); break;
		case 3: SkeletonAnimManager.Instance.PlaySpineAnimation( _missileSpine, "m_03", true, UtilitySetting.TimeScale ); break;
		}
	}
	//=================================================================================================

	//=================================================================================================
	private void resetBtnState( int currSelectBtnIndex )
	{
		UISprite icon = null;
		
		for( int i=0; i<_missileBtns.Length; i++ )
		{
			if( null == _missileBtns[i] )
				continue;

			// Every button's default color is cleared here. The equipped-button highlight is only
			// set again by activeSetTabBtnState, which a selection click does not call.
			_missileBtns[i].GetComponent<UIButton>().defaultColor = new Color(0, 0, 0, 0);
			
			icon = _missileBtns[i].transform.GetChild(0).GetComponent<UISprite>();

			if( null != icon )
			{
				if( i == currSelectBtnIndex )
				{
					// A click both equips and stores the index in the active data store. A button
					// whose child 0 has no UISprite never saves, even when selected.
					if( null != ServerUserData.Instance )
						ServerUserData.Instance.SetEm(i);
					else
						LocalUserData.Instance.SetEquipMissileIndex(i);

					// Same highlight color that activeSetTabBtnState gives the equipped button.
					icon.color = new Color( 0.25f, 0.1875f, 0.44140625f, 1.0f );
					icon.gameObject.SetActive( true );
				}
				else
				{
					icon.gameObject.SetActive( false );
				}
			}
		}
	}
	//=================================================================================================

	//=================================================================================================
	private int getCurrStatValue( int currGoodsIndex )
	{
		// -1 is returned for any goods index that matches none of the five cases.
		int value = -1;

		// With a server store present, the local values are never consulted.
		if( null != ServerUserData.Instance )
		{
			value = getCurrStatValue_SERVER( currGoodsIndex );
			return value;
		}
			
		
		switch( currGoodsIndex )
		{
		case (int)UtilitySetting.E_GOODS.CP:	value = LocalUserData.Instance.CharacterPower; break;
		case (int)UtilitySetting.E_GOODS.CS:	value = LocalUserData.Instance.CharacterMoveSpeed; break;
		case (int)UtilitySetting.E_GOODS.MS:	value = LocalUserData.Instance.MissileSpeed; break;
		case (int)UtilitySetting.E_GOODS.MD:	value = LocalUserData.Instance.MissileDelay; break;
		case (int)UtilitySetting.E_GOODS.CH:	value = LocalUserData.Instance.CharacterHeartCnt; break;
		}

		return value;
	}

	private int getCurrStatValue_SERVER( int currGoodsIndex )
	{
		int value = -1;
		
		switch( currGoodsIndex )
		{
		case (int)UtilitySetting.E_GOODS.CP:	value = ServerUserData.Instance.Cp; break;
		case (int)UtilitySetting.E_GOODS.CS:	value = ServerUserData.Instance.Cs; break;
		case (int)UtilitySetting.E_GOODS.MS:	value = ServerUserData.Instance.Ms; break;
		case (int)UtilitySetting.E_GOODS.MD:	value = ServerUserData.Instance.Md; break;
		case (int)UtilitySetting.E_GOODS.CH:	value = ServerUserData.Instance.Ch; break;
		}
		
		return value;
	}
	//=================================================================================================

	//=================================================================================================
	private void activeSetTabBtnState()
	{
		UILabel lbl = null;
		UISprite icon = null;
		
		for( int i=0; i<_missileBtns.Length; i++ )
		{
			if( null == _missileBtns[i] )
				continue;
			
			_missileBtns[i].GetComponent<UIButton>().defaultColor = new Color(0, 0, 0, 0);
			
			// Indices 1 to 3 are grayed when not owned and white when owned. Index 0 is skipped
			// and keeps whatever colors it already has.
			icon = _missileBtns[i].transform.GetChild(1).GetComponent<UISprite>();
			lbl = _missileBtns[i].transform.GetChild(2).GetComponent<UILabel>();
			
			if( i != 0 )
			{
				if( currMissileIsBuying( i ) )
				{
					if( null != icon )
						icon.color = Color.white;
					
					if( null != lbl )
						lbl.color = Color.white;
				}
				else
				{
					if( null != icon )
						icon.color = Color.gray;
					
					if( null != lbl )
						lbl.color = Color.gray;
				}
			}

			if( null != ServerUserData.Instance )
			{
				// The highlight follows the stored equipped index, not the last clicked button.
				if( i == ServerUserData.Instance.Em )
				{
					_missileBtns[i].GetComponent<UIButton>().defaultColor = new Color( 0.25f, 0.1875f, 0.44140625f, 1.0f );
					_missileBtns[i].GetComponent<UIButton>().hover = new Color(0, 0, 0, 0);
				}
			}
			else
			{
				if( i == LocalUserData.Instance.EquipMissileIndex )
				{
					_missileBtns[i].GetComponent<UIButton>().defaultColor = new Color( 0.25f, 0.1875f, 0.44140625f, 1.0f );
					_missileBtns[i].GetComponent<UIButton>().hover = new Color(0, 0, 0, 0);
				}
			}
		}
	}

	private bool currMissileIsBuying( int index )
	{
		// Index 0 and anything above 3 report false; activeSetTabBtnState never asks about 0.
		bool isBuying = false;

		switch( index )
		{
		case 1:
			if( null != ServerUserData.Instance )
				isBuying = ServerUserData.Instance.M0;
			else
				isBuying = LocalUserData.Instance.IsMissile3WayBuying;
				
			break;
		case 2:
			if( null != ServerUserData.Instance )
				isBuying = ServerUserData.Instance.M1;
			else
				isBuying = LocalUserData.Instance.IsMissileCannonBuying;
			break;
		case 3:
			if( null != ServerUserData.Instance )
				isBuying = ServerUserData.Instance.M2;
			else
				isBuying = LocalUserData.Instance.IsMissileGuidedBuying;
			break;
		}

		return isBuying;
	}
	//=================================================================================================

	//=================================================================================================
	private void reset()
	{
		if( null != _heartCnt )
			_heartCnt.ResetHeartCnt( getCurrStatValue( (int)UtilitySetting.E_GOODS.CH ), false );
		
		if( null != _statInfo )
		{
			for( int i=1; i<5; i++ )
				_statInfo.ResetStatData( getCurrStatValue(i), i, false );
		}
		
		
		// Reapplying the stored index also writes it back through resetBtnState, so Initialize
		// saves the same equip index it read.
		if( null != ServerUserData.Instance )
			setSelectMissile( ServerUserData.Instance.Em );
		else
			setSelectMissile( LocalUserData.Instance.EquipMissileIndex );
	}

	private void setActive( bool isActive )
	{
		gameObject.SetActive( isActive );
	}
	//=================================================================================================
}
