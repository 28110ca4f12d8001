/*
 * Two NGUI views. The first is a modal popup whose layout, button labels and OK/cancel callbacks
 * are set on each call to SetActivePopup. The second is a scene-transition loading bar that
 * SceneManager drives by calling StartLoading with a progress fraction. The popup keeps its
 * callbacks in fields until the next SetActivePopup replaces them. Cancel also asks UIManager to
 * close the global popup, while OK only runs its callback.
 */
using UnityEngine;

public class Popup : MonoBehaviour
{
	public UILabel		_titleText;
	public UILabel		_messageText;
	public UISprite[]	_bgSprite;
	public GameObject	_dungeonHelperObj;
	public GameObject[]	_btns;
	public UILabel[]	_descs;

	private System.Action	_okcallback;
	private System.Action	_nocallback;

	public void Initialize()
	{
		setActive(false);	
	}
	/// <summary>
	/// Sets the active popup.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="title">Title.</param>
	/// <param name="message">Message.</param>
	/// <param name="popupType">Popup type.</param>
	/// <param name="btnText">Button text.</param>
	/// <param name="closeBtnText">Close button text.</param>
	public void SetActivePopup(UtilitySetting.E_POPUP_BTNTYPE type,string title,string message,int popupType,string btnText = null,string closeBtnText = null,System.Action callbackOk = null,System.Action callbackNo = null)
	{
		setActive(true);

		_okcallback = callbackOk;
		_nocallback = callbackNo;
			
		_titleText.text		= title;
		_messageText.text	= message;

		// popupType 0 shows the message and background sprites and hides the dungeon helper, and 1
		// does the reverse. Any other value leaves visibility as the previous call set it.
		switch(popupType)
		{
		case 0:
			if(null != _messageText)
			{
				_messageText.gameObject.SetActive(true);
			}
			if(null != _bgSprite)
			{
				for(var i = 0; i < _bgSprite.Length; i++)
				{
					_bgSprite[i].gameObject.SetActive(true);
				}
			}
			if(null != _dungeonHelperObj)
			{
				_dungeonHelperObj.gameObject.SetActive(false);
			}
			break;
		case 1:
			if(null != _messageText)
			{
				_messageText.gameObject.SetActive(false);
			}
			if(null != _bgSprite)
			{

				for(var i = 0; i < _bgSprite.Length; i++)
				{
					_bgSprite[i].gameObject.SetActive(false);
				}
			}
			if(null != _dungeonHelperObj)
			{
				_dungeonHelperObj.gameObject.SetActive(true);
			}
			break;
		}

		// When btnText or closeBtnText is null, the label falls back to the localized term. Types
		// other than ONE and TWO leave the buttons as they were.
		switch( type )
		{
		case UtilitySetting.E_POPUP_BTNTYPE.ONE:
		{
			string okText = btnText ?? I2.Loc.LocalizationManager.GetTermTranslation ("ok");
			setBtns (0, okText);
		}
			break;
		case UtilitySetting.E_POPUP_BTNTYPE.TWO:
			{
				string YText = btnText ?? I2.Loc.LocalizationManager.GetTermTranslation ("y");
				string NText = closeBtnText ?? I2.Loc.LocalizationManager.GetTermTranslation ("n");
				setBtns (1, YText, NText);
			}
			break;
		}
	}
	/// <summary>
	/// Plays the click sound and runs the OK callback, but does not hide the popup here.
	/// </summary>
	public void OnClickOK()
	{
		if(null != SoundManager.Instance)
		{
			SoundManager.Instance.PlayEFFECT("ui_button_normal",false,1.0f);
		}
		if(null != _okcallback)
		{
			_okcallback();	
		}
	}
	public void OnClickCancel()
	{
		if(null != SoundManager.Instance)
		{
			SoundManager.Instance.PlayEFFECT("ui_button_normal",false,1.0f);
		}
		if(null != _nocallback)
		{
			_nocallback();
		}
		if(null != UIManager.Instance)
		{
			UIManager.Instance.SetActiveGlobalPopup(false, UtilitySetting.E_POPUP_BTNTYPE.NONE);
		}
	}
	/// <summary>
	/// Mode 0 shows only the first button, with both buttons placed at the same centered spot. Mode
	/// 1 shows both, 105 units either side of centre. Both _btns and _descs need at least two
	/// entries, since index 1 is always used.
	/// </summary>
	private void setBtns(int type,string btnText = null,string closeBtnText = null)
	{
		if(null == _btns)
		{
			return;
		}

		if(null == _descs)
		{
			return;
		}

		switch(type)
		{
		case 0:
			_btns[0].gameObject.SetActive(true);
			_btns[1].gameObject.SetActive(false);
			_btns[0].transform.localPosition = new Vector3(0f,-211,-10f);
			_btns[1].transform.localPosition = new Vector3(0f,-211,-10f);
			break;
		case 1:
			_btns[0].gameObject.SetActive(true);
			_btns[1].gameObject.SetActive(true);
			_btns[0].transform.localPosition = new Vector3(-105f,-211f,-10f);
			_btns[1].transform.localPosition = new Vector3(105f,-211f,-10f);
			break;
		}
		_descs[0].text = btnText;
		_descs[1].text = closeBtnText;
	}
	private void setActive(bool isActive)
	{
		gameObject.SetActive (isActive);
	}
}

// 씬 전환 로딩 화면 (UI/Prefabs/LOADING/LOADING)
public class LoadingPanel : MonoBehaviour
{
	public UISlider		_progressSlider;
	public UILabel		_progressLabel;

	public void Initialize()
	{
		StartLoading(0f);
	}

	// 로딩 진행도 (0 ~ 1) 표시
	public void StartLoading(float progress)
	{
		_progressSlider.value = progress;
		// The percentage rounds up, so 0.423 shows as 43%.
		_progressLabel.text = string.Format("{0}%", Mathf.CeilToInt(progress * 100f));
	}
}
