/*
 * Shows the stage-clear result panel and, while filling it, awards and displays any first-clear
 * reward. SetActive(true) runs setData, which reads the current stage's row and handles the reward
 * first. Stages with Tyoe_b 2 then report the score to NetworkManager and show time and score; all
 * other stages show a localized clear message and a scenario progress slider. Tyoe_b 1 and 2 play
 * the boss clear animation, and the rest play a per-stage scenario animation. The map and lobby
 * buttons write flow index 0 or 1 to UtilitySetting and pass it to the game UI with true as the
 * second argument.
 */
using UnityEngine;
using I2.Loc;

public class ResultSuccessState : MonoBehaviour
{
	public Spine.Unity.SkeletonAnimation	_scenarioSkeletonAnimation;
	public UISprite							_scenarioSkeletonBG;
	public Spine.Unity.SkeletonAnimation	_bossSkeletonAnimation;
	public UILabel							_rewardLabel;
	public UILabel							_timeLabel;
	public UILabel							_scoreLabel;

	public UILabel							_successLabel;
	public UISlider 						_slider;

	public void Initialize()
	{
		reset();
	}

	public void SetActive(string time, int score, bool isActive)
	{
		if (isActive)
		{
			setData(time, score);
		}

		setActive(isActive);
	}

	public void OnClickMoveMap()
	{
		if (null == GameManager.Instance.GAMEUI) return;

		UtilitySetting.GameEndNextFlowIndex = 0;

		GameManager.Instance.GAMEUI.SetNextFLowMoveType(UtilitySetting.GameEndNextFlowIndex, true);
	}

	public void OnClickMoveLobby()
	{
		if (null == GameManager.Instance.GAMEUI) return;

		UtilitySetting.GameEndNextFlowIndex = 1;

		GameManager.Instance.GAMEUI.SetNextFLowMoveType(UtilitySetting.GameEndNextFlowIndex, true);
	}

	void setData(string time, int score)
	{
		// A missing stage row skips everything, including the reward, and the panel is shown with
		// its previous content.
		if (!LowData._stageLowData.DataInfoDic.ContainsKey((byte)UtilitySetting.CURRENT_STAGE_INDEX)) return;

		// This runs on every activation, so showing the panel again while the first-clear
		// condition still holds calls ChargeItem again.
		setActiveStageClearReward();

		if (LowData._stageLowData.DataInfoDic[(byte)UtilitySetting.CURRENT_STAGE_INDEX].Tyoe_b == 2)
		{
			// Subtracts 3 and MAX_STAGE_INDEX from the stage index; for example, stage index 20
			// with MAX_STAGE_INDEX 15 sends 2.
			int lastScoreRank = UtilitySetting.CURRENT_STAGE_INDEX - 3 - UtilitySetting.MAX_STAGE_INDEX;

			// The score is sent only when both a network manager and server user data exist;
			// playing on local data alone sends nothing.
			if (NetworkManager.Instance != null &&
				ServerUserData.Instance != null)
			{
				NetworkManager.Instance.SetRankingData(lastScoreRank, score);
			}

			setActiveTimeLabel(time, true);
			setActiveScoreLabel(score, true);
			setActiveSuccessLabel(string.Empty, false);
			setActiveSlider(false);
		}
		else
		{
			setActiveTimeLabel("0", false);
			setActiveScoreLabel(0, false);
			setActiveSuccessLabel(getCurrStageMessage(UtilitySetting.CURRENT_STAGE_INDEX), true);
			setActiveSlider(true);
		}

		// Type 1 shares the boss animation with type 2 but, unlike type 2, gets the message and
		// slider set above.
		if (	LowData._stageLowData.DataInfoDic[(byte)UtilitySetting.CURRENT_STAGE_INDEX].Tyoe_b == 1 ||
				LowData._stageLowData.DataInfoDic[(byte)UtilitySetting.CURRENT_STAGE_INDEX].Tyoe_b == 2
			)
		{
			setActiveBossSpine();
		}
		else
		{
			setActiveScenarioSpine();
		}
	}

	void setActiveSlider(bool isActive)
	{
		if (null == _slider) return;

		int lsValue = 0;
		// 시나리오 시작 스테이지 인덱스는 01_Stage이다.
		// 스테이지 Ls/Bs 값은 1이 시나리오 시작 지점이기에
		// 연산하기 편하고자, 시작지점을 0으로 잡았다.
		if (ServerUserData.Instance != null)
		{
			if (ServerUserData.Instance.Ls < 4)
			{
				lsValue = 0; // 시나리오 시작, 00 ~ 03까지는 테스트 용으로 만들었던 맵임으로 게임 시작전이라 판단됨
			}
			else
			{
				lsValue = (ServerUserData.Instance.Ls - 3);
			}
		}
		else
		{
			if (LocalUserData.Instance.LastClearScenarioStageIndex < 4)
			{
				lsValue = 0; // 시나리오 시작, 00 ~ 03까지는 테스트 용으로 만들었던 맵임으로 게임 시작전이라 판단됨
			}
			else
			{
				lsValue = (LocalUserData.Instance.LastClearScenarioStageIndex - 3);
			}
		}
		// The float cast avoids integer division; for example, Ls 7 gives lsValue 4, and with
		// MAX_STAGE_INDEX 16 the rate is 0.25 instead of 0.
		float rate = lsValue / (float)UtilitySetting.MAX_STAGE_INDEX;
		_slider.value = rate;
		// The value is computed even when the slider is being hidden.
		_slider.gameObject.SetActive(isActive);
	}

	void setActiveBossSpine()
	{
		if (null != _scenarioSkeletonBG)
			_scenarioSkeletonBG.gameObject.SetActive(false);

		if (null != _scenarioSkeletonAnimation)
			_scenarioSkeletonAnimation.gameObject.SetActive(false);

		if (null != _bossSkeletonAnimation) _bossSkeletonAnimation.gameObject.SetActive(true);
		// Plays once, not looped, at UtilitySetting.TimeScale.
		if (null != _bossSkeletonAnimation) SkeletonAnimManager.Instance.PlaySpineAnimation(_bossSkeletonAnimation, "02_clear", false, timescale: UtilitySetting.TimeScale);
	}

	void setActiveScenarioSpine()
	{
		if (null != _bossSkeletonAnimation)
			_bossSkeletonAnimation.gameObject.SetActive(false);

		if (null != _scenarioSkeletonBG)
			_scenarioSkeletonBG.gameObject.SetActive(true);

		if (null != _scenarioSkeletonAnimation) _scenarioSkeletonAnimation.gameObject.SetActive(true);
		if (null != _scenarioSkeletonAnimation)
		{
			// Stage index minus 3, clamped at 0: stage 5 gives 2, and stages 1 to 3 give 0.
			int currentIndex = UtilitySetting.CURRENT_STAGE_INDEX - 3;
			if (currentIndex <= 0) currentIndex = 0;

			string animName = UtilitySetting.GetCurrAcitveSpineGameClear(currentIndex);

			if (SkeletonAnimManager.Instance != null)
			{
				// Unlike the boss clip, this one runs at the engine's Time.timeScale.
				SkeletonAnimManager.Instance.PlaySpineAnimation(
					_scenarioSkeletonAnimation,
					animName,
					false,
					timescale: Time.timeScale
				);
			}
		}
	}

	void setActiveStageClearReward()
	{
		if (null == _rewardLabel) return;

		// Type 2 compares boss progress (Bs); every other type compares scenario progress (Ls).
		if (LowData._stageLowData.DataInfoDic[(byte)UtilitySetting.CURRENT_STAGE_INDEX].Tyoe_b == 2)
		{
			// Boss
			int serverBsVal = -1;
			if (ServerUserData.Instance != null)
			{
				serverBsVal = ServerUserData.Instance.Bs;
			}
			else
			{
				serverBsVal = LocalUserData.Instance.LastClearBossStageIndex;
			}

			// A reward counts as a first clear only when the previous clear index held by
			// GameManager is below the current one, so the stored Bs or Ls must already be
			// advanced for this clear before the panel is shown; for example, previous 5 and
			// current 6 pays out, but 6 and 6 does not.
			if (GameManager.Instance.PreviousClearBossStageIndex < serverBsVal)
			{
				if (!LowData._shopLowData.DataInfoDic.ContainsKey(LowData._stageLowData.DataInfoDic[(byte)UtilitySetting.CURRENT_STAGE_INDEX].FirstClearRewardShopIndex_b))
				{
					// Returns with the label left as it was, without hiding it.
					Debug.LogError("!!!!! NOT FIND SHOP ITEM !!!!! " + LowData._stageLowData.DataInfoDic[(byte)UtilitySetting.CURRENT_STAGE_INDEX].FirstClearRewardShopIndex_b);
					return;
				}

				// The count is shown only if ChargeItem returns true for the shop item's Index_b;
				// a false result hides the label's parent and shows 0.
				if (UtilitySetting.ChargeItem(LowData._shopLowData.DataInfoDic[LowData._stageLowData.DataInfoDic[(byte)UtilitySetting.CURRENT_STAGE_INDEX].FirstClearRewardShopIndex_b].Index_b))
				{
					_rewardLabel.text = string.Format("{0:#,0}", LowData._shopLowData.DataInfoDic[LowData._stageLowData.DataInfoDic[(byte)UtilitySetting.CURRENT_STAGE_INDEX].FirstClearRewardShopIndex_b].GoodsCnt_i);
					// The label's parent is toggled, so whatever sits around the label appears and
					// disappears with it.
					_rewardLabel.transform.parent.gameObject.SetActive(true);
				}
				else
				{
					_rewardLabel.text = "0";
					_rewardLabel.transform.parent.gameObject.SetActive(false);
				}
			}
			else
			{
				_rewardLabel.text = "0";
				_rewardLabel.transform.parent.gameObject.SetActive(false);
			}
		}
		else
		{
			// Scenario
			int serverLsVal = -1;
			if (ServerUserData.Instance != null)
			{
				serverLsVal = ServerUserData.Instance.Ls;
			}
			else
			{
				serverLsVal = LocalUserData.Instance.LastClearScenarioStageIndex;
			}

			if (GameManager.Instance.PreviousClearScenarioStageIndex < serverLsVal)
			{
				if (!LowData._shopLowData.DataInfoDic.ContainsKey(LowData._stageLowData.DataInfoDic[(byte)UtilitySetting.CURRENT_STAGE_INDEX].FirstClearRewardShopIndex_b))
				{
					Debug.LogError("!!!!! NOT FIND SHOP ITEM !!!!! " + LowData._stageLowData.DataInfoDic[(byte)UtilitySetting.CURRENT_STAGE_INDEX].FirstClearRewardShopIndex_b);
					return;
				}

				// Type 1 stages show no reward even on a first clear.
				if (LowData._stageLowData.DataInfoDic[(byte)UtilitySetting.CURRENT_STAGE_INDEX].Tyoe_b == 1)
				{
					_rewardLabel.text = "0";
					_rewardLabel.transform.parent.gameObject.SetActive(false);
				}
				else
				{
					if (UtilitySetting.ChargeItem(LowData._shopLowData.DataInfoDic[LowData._stageLowData.DataInfoDic[(byte)UtilitySetting.CURRENT_STAGE_INDEX].FirstClearRewardShopIndex_b].Index_b))
					{
						_rewardLabel.text = string.Format("{0:#,0}", LowData._shopLowData.DataInfoDic[LowData._stageLowData.DataInfoDic[(byte)UtilitySetting.CURRENT_STAGE_INDEX].FirstClearRewardShopIndex_b].GoodsCnt_i);
						_rewardLabel.transform.parent.gameObject.SetActive(true);
					}
					else
					{
						_rewardLabel.text = "0";
						_rewardLabel.transform.parent.gameObject.SetActive(false);
					}
				}
			}
			else
			{
				_rewardLabel.text = "0";
				_rewardLabel.transform.parent.gameObject.SetActive(false);
			}
		}
	}

	void setActiveSuccessLabel(string message, bool isAcitve)
	{
		if (null != _successLabel)
		{
			_successLabel.text = message;
			_successLabel.gameObject.SetActive(isAcitve);
		}
	}

	void setRewardLabel(int rewardCnt, bool isActive)
	{
		if (null != _rewardLabel)
		{
			_rewardLabel.text = rewardCnt.ToString();
			_rewardLabel.gameObject.SetActive(isActive);
		}
	}

	void setActiveScoreLabel(int score, bool isActive)
	{
		if (null != _scoreLabel)
		{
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

	string getCurrStageMessage(int currentStageIndex)
	{
		string tempMessageMetaString = string.Empty;

		switch (currentStageIndex)
		{
			case 1:
			case 2:
			case 3:
				// Stages 1 to 3 share clear_1; from stage 4 on, the term number is the stage index
				// minus 2, so stage 4 gives clear_2 and stage 18 gives clear_16.
				tempMessageMetaString = "clear_1";
				break;

			case 4: tempMessageMetaString = "clear_2"; break;
			case 5: tempMessageMetaString = "clear_3"; break;
			case 6: tempMessageMetaString = "clear_4"; break;
			case 7: tempMessageMetaString = "clear_5"; break;
			case 8: tempMessageMetaString = "clear_6"; break;
			case 9: tempMessageMetaString = "clear_7"; break;
			case 10: tempMessageMetaString = "clear_8"; break;
			case 11: tempMessageMetaString = "clear_9"; break;
			case 12: tempMessageMetaString = "clear_10"; break;
			case 13: tempMessageMetaString = "clear_11"; break;
			case 14: tempMessageMetaString = "clear_12"; break;
			case 15: tempMessageMetaString = "clear_13"; break;
			case 16: tempMessageMetaString = "clear_14"; break;
			case 17: tempMessageMetaString = "clear_15"; break;
			case 18: tempMessageMetaString = "clear_16"; break;
			default:
				break;
		}

		return LocalizationManager.GetTermTranslation(tempMessageMetaString);
	}


	void setActive(bool isActive)
	{
		this.gameObject.SetActive(isActive);
	}

	void reset()
	{
		// Only hides the panel; labels and animations keep their last state until the next
		// setData.
		setActive(false);
	}
}
