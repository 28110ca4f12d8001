/*
 * Fills the lobby guide labels with localized text from I2 Localization terms and moves a slider
 * to show scenario progress. Translate and ResetSlider are separate public entry points. The
 * slider reads the last cleared scenario stage from ServerUserData when that instance exists,
 * otherwise from LocalUserData, and divides the adjusted index by UtilitySetting.MAX_STAGE_INDEX.
 */
using UnityEngine;

public class TranslateLobbyGuide : MonoBehaviour
{
    public UILabel _guideEnergyLabel;
    public UILabel _guideLeafLabel;
    public UILabel _guideCoinLabel;
    public UILabel _guideOptionLabel;
    public UILabel _guideStoryLabel;
    public UILabel _guideShopLabel;
    public UILabel _guideRankingLabel;
    public UILabel _guideAchievementLabel;
    public UILabel _guideDungeonLabel;
    public UILabel _guideDonationLabel;
    public UISlider _slider;
    /// <summary>
    /// Each label is written only if it is assigned, so a guide that lacks some labels still
    /// translates the rest; the term keys are fixed strings.
    /// </summary>
    public void Translate() {
        if(null != _guideEnergyLabel) {
            _guideEnergyLabel.text = I2.Loc.LocalizationManager.GetTermTranslation("energy");
        }

        if(null != _guideLeafLabel) {
            _guideLeafLabel.text = I2.Loc.LocalizationManager.GetTermTranslation("leaf");
        }

        if(null != _guideCoinLabel) {
            _guideCoinLabel.text = I2.Loc.LocalizationManager.GetTermTranslation("coin");
        }

        if(null != _guideOptionLabel) {
            _guideOptionLabel.text = I2.Loc.LocalizationManager.GetTermTranslation("option");
        }

        if(null != _guideStoryLabel) {
            _guideStoryLabel.text = I2.Loc.LocalizationManager.GetTermTranslation("story");
        }

        if(null != _guideShopLabel) {
            _guideShopLabel.text = I2.Loc.LocalizationManager.GetTermTranslation("shop");
        }

        if(null != _guideRankingLabel) {
            _guideRankingLabel.text = I2.Loc.LocalizationManager.GetTermTranslation("ranking");
        }

        if(null != _guideAchievementLabel) {
            _guideAchievementLabel.text = I2.Loc.LocalizationManager.GetTermTranslation("achievement");
        }

        if(null != _guideDungeonLabel) {
            _guideDungeonLabel.text = I2.Loc.LocalizationManager.GetTermTranslation("dungeon");
        }
        
        if(null != _guideDonationLabel) {
            _guideDonationLabel.text = I2.Loc.LocalizationManager.GetTermTranslation("donation");
        }
    }

    public void ResetSlider() {
        setSlider();
    }

    private void setSlider() {
        if(null != _slider) {
            // current index
            int nowIndex = 0;
            if (null != ServerUserData.Instance) {
                // Stages below 4 keep the slider at 0, and later stages are shifted back by 3, so
                // Ls 10 gives index 7.
                if (ServerUserData.Instance.Ls < 4) {
                    nowIndex = 0;
                }
                else {
                    nowIndex = ServerUserData.Instance.Ls - 3;
                }
            }
            else {
                // Same mapping for local data; server data takes precedence whenever
                // ServerUserData.Instance is set.
                if (LocalUserData.Instance.LastClearScenarioStageIndex < 4) {
                    nowIndex = 0;
                }
                else {
                    nowIndex = LocalUserData.Instance.LastClearScenarioStageIndex - 3;
                }
            }

            // slider value

            if (null != _slider) {
                // The float cast avoids integer division, which would give 0 for every index below
                // the maximum; index 7 with a maximum of 70 gives 0.1.
                _slider.value = (float)nowIndex / UtilitySetting.MAX_STAGE_INDEX;
            }
        }
    }
}
