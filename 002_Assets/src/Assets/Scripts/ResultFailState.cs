/*
 * Shows the defeat result panel: a Spine animation, a message and two buttons whose meaning
 * depends on UtilitySetting.IsPossibleToRise, plus time and score labels shown only for stages
 * whose Tyoe_b is 2. When rising is possible the buttons read YES and NO and open the next-flow
 * popup in its rebirth (0) or exit (1) layout. Otherwise they read MAP and LOBBY and pass flow
 * index 0 or 1 straight to the game UI. SetSlider places a hero marker along the slider and works
 * whether or not the panel is shown.
 */
using UnityEngine;

public class ResultFailState : MonoBehaviour
{
	public Spine.Unity.SkeletonAnimation	_skeletonAnimation;
	public UISlider 						_slider;
	public GameObject 						_heroIndigator;

	public UILabel							_timeLabel;
	public UILabel							_scoreLabel;
	public UILabel							_messageLabel;

	public UILabel[]						_btns;

	public void Initialize()
	{
		reset();
	}

	public void SetActive(string time, int score, bool isActive)
	{
		if (isActive)
		{
			setData(time, score);
			setSpine();
			setBtnLabelText();
		}

		// The message label is refreshed on both show and hide, and its visibility follows
		// isActive.
		setMessageLabel(isActive);
		setActive(isActive);
	}

	public void SetSlider(float value)
	{
		if (null != _slider)
		{
			_slider.value = value;
		}

		if (null != _heroIndigator)
		{
			// Resetting to the start position first stops repeated calls from adding up; the
			// marker ends at x = -150 + value * 300, so 0 gives -150, 0.5 gives 0 and 1 gives 150.
			_heroIndigator.transform.localPosition = new Vector3(-150f, 8f, 0f);

			Vector3 endPos = _heroIndigator.transform.localPosition;
			endPos.x += (value * 300f);

			_heroIndigator.transform.localPosition = endPos;
		}
	}

	public void OnClickRiseYes()
	{
		if (null == GameManager.Instance.GAMEUI) return;

		if (UtilitySetting.IsPossibleToRise)
		{
			if (null != SoundManager.Instance)
				SoundManager.Instance.PlayEFFECT("ui_stage_continue");

			// Type 0 opens the rebirth layout of the next-flow popup; the No handler passes 1 for
			// the exit layout.
			GameManager.Instance.GAMEUI.ActiveNextFLowMovePopup(0);
		}
		else
		{
			// When rising is not possible, the buttons skip the popup and go straight to map (0)
			// or lobby (1).
			UtilitySetting.GameEndNextFlowIndex = 0;

			GameManager.Instance.GAMEUI.SetNextFLowMoveType(UtilitySetting.GameEndNextFlowIndex);
		}
	}

	public void OnClkickRiseNo()
	{
		if (null == GameManager.Instance.GAMEUI) return;
		if (null != SoundManager.Instance)
			SoundManager.Instance.PlayEFFECT("ui_button_normal");

		if (UtilitySetting.IsPossibleToRise)
		{
			GameManager.Instance.GAMEUI.ActiveNextFLowMovePopup(1);
		}
		else
		{
			UtilitySetting.GameEndNextFlowIndex = 1;

			GameManager.Instance.GAMEUI.SetNextFLowMoveType(UtilitySetting.GameEndNextFlowIndex);
		}
	}

	void setSpine()
	{
		if (null == _skeletonAnimation) return;

		if (UtilitySetting.IsPossibleToRise)
			SkeletonAnimManager.Instance.PlaySpineAnimation(_skeletonAnimation, "01_idle", true, timescale: UtilitySetting.TimeScale);
		else
			SkeletonAnimManager.Instance.PlaySpineAnimation(_skeletonAnimation, "03_youdie", true, timescale: UtilitySetting.TimeScale);
	}

	void setBtnLabelText()
	{
		if (_btns == null) return;

		if (UtilitySetting.IsPossibleToRise)
		{
			// _btns needs at least two entries.
			_btns[0].text = "YES";
			_btns[1].text = "NO";
		}
		else
		{
			_btns[0].text = "MAP";
			_btns[1].text = "LOBBY";
		}
	}

	void setData(string time, int score)
	{
		// Without a stage row, the time and score labels keep their previous state.
		if (!LowData._stageLowData.DataInfoDic.ContainsKey((byte)UtilitySetting.CURRENT_STAGE_INDEX)) return;

		if (LowData._stageLowData.DataInfoDic[(byte)UtilitySetting.CURRENT_STAGE_INDEX].Tyoe_b == 2)
		{
			setActiveTimeLabel(time, true);
			setActiveScoreLabel(score, true);
		}
		else
		{
			setActiveTimeLabel("0", false);
			setActiveScoreLabel(0, false);
		}

	}

	void setActiveScoreLabel(int score, bool isActive)
	{
		if (null != _scoreLabel)
		{
			// Digits are grouped; for example, 12345 shows as 12,345 under an English culture.
			_scoreLabel.text = string.Format("{0:#,0}", score);
			_scoreLabel.gameObject.SetActive(isActive);
		}
	}

	void setActiveTimeLabel(string time, bool isActive)
	{
		if (null != _timeLabel)
		{
			_timeLabel.text = time;
			_timeLabel.gameObject.SetActive(isActive);
		}
	}

	void setMessageLabel(bool isActive)
	{
		if (null == _messageLabel) return;

		if (UtilitySetting.IsPossibleToRise)
		{
			_messageLabel.text = "Rise, if you would...";
		}
		else
		{
			_messageLabel.text = "The spirits carry on....";
		}

		_messageLabel.gameObject.SetActive(isActive);
	}

	void setActive(bool isActive)
	{
		this.gameObject.SetActive(isActive);
	}

	void reset()
	{
		// A slider value of 0 also parks the hero marker at x = -150.
		SetSlider(0f);
		setActiveTimeLabel("0", false);
		setActiveScoreLabel(0, false);
		setActive(false);
	}
}
