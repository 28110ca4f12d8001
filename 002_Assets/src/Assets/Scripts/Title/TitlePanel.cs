/*
 * Runs the title screen as a scene panel. OnLoad stores the load callback and runs initialize,
 * which sets the language label, hides the play prompt with its button disabled, and starts the
 * title music before firing that callback. The prompt is enabled at once on a re-login, or through
 * the login callback otherwise. Tapping play logs tracking events and switches to the tutorial or
 * lobby scene, using server user data when present and stored options otherwise. Deactivation
 * keeps a completion callback, which is called after UIManager eliminates the title panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using I2.Loc;

public class TitlePanel : ScenePanelObject
{
    #region PUBLIC_VALUE_AREA
    public UILabel _labelText = null;
    public UILabel _langText = null;

    /// <summary>
    /// Holds the active language name; reset copies it from LocalizationManager and
    /// OnclickChangeLanguage compares the list against it.
    /// </summary>
    public string Language;
    #endregion //PUBLIC_VALUE_AREA

    #region PRIVATE_VALUE_AREA
    private string currentLanguage;

    /// <summary>
    /// Looked up in reset on the parent of the prompt label; stays null if _labelText is
    /// unassigned.
    /// </summary>
    private BoxCollider _btnCollider = null;
    #endregion //PRIVATE_VALUE_AREA

    #region PUBLIC_METHOD_AREA
    /// <summary>
    /// Passed as the login callback in reset, or called directly on re-login, to undo the disabling
    /// done there.
    /// </summary>
    public void InitializeEffect()
    {
        // title button 비활성화 해제
        if (null != _btnCollider) _btnCollider.enabled = true;
        // title button 텍스트 출력
        if (null != _labelText) _labelText.gameObject.SetActive(true);
    }

    /// <summary>
    /// The loop keeps the last listed language that differs from Language: with A, B and C it goes
    /// A to C, C to B and B to C, never back to A; with two languages it toggles between them.
    /// </summary>
    public void OnclickChangeLanguage()
    {
        for(int i = 0; i < LocalizationManager.GetAllLanguages().Count; i++)
        {
            if (Language.Equals(LocalizationManager.GetAllLanguages()[i].ToString()))
            {
                continue;
            }
            currentLanguage = LocalizationManager.GetAllLanguages()[i].ToString();
        }

        // Only a language that LocalizationManager reports as available is applied and recorded in
        // Language.
        if (LocalizationManager.HasLanguage(currentLanguage))
        {
            LocalizationManager.CurrentLanguage = currentLanguage;
            Language = currentLanguage;
        }

        if (!string.IsNullOrEmpty(LocalizationManager.CurrentLanguage))
        {
            _langText.text = LocalizationManager.CurrentLanguage;
        }
    }

    /// <summary>
    /// Logs the serverlogin and then title tracking events; if neither ServerUserData nor
    /// DataManager options exist, no scene change happens.
    /// </summary>
    public void OnCLickToGamePlay()
    {
        if(null != NativeManager.Instance)
        {
            NativeManager.Instance.SetNewUserTrackingActivity("serverlogin");
            NativeManager.Instance.SetCustomTrackingActivity("serverlogin");
        }

        if (null != NativeManager.Instance)
        {
            NativeManager.Instance.SetNewUserTrackingActivity("title");
            NativeManager.Instance.SetCustomTrackingActivity("title");
        }

        // Server data takes precedence over local options when both are present.
        if (ServerUserData.Instance != null)
        {
            if (ServerUserData.Instance.IsTutorialShow)
                SceneManager.Instance.ChangeScene(UtilitySetting.E_SCENE_TYPE.TUTORIAL);
            else
                SceneManager.Instance.ChangeScene(UtilitySetting.E_SCENE_TYPE.LOBBY);
        }
        else if (null != DataManager.Instance && null != DataManager.Instance._optionSetting)
        {
            if (DataManager.Instance._optionSetting.GetIsTutorialShow())
                SceneManager.Instance.ChangeScene(UtilitySetting.E_SCENE_TYPE.TUTORIAL);
            else
                SceneManager.Instance.ChangeScene(UtilitySetting.E_SCENE_TYPE.LOBBY);
        }
    }
    #endregion //PUBLIC_METHOD_AREA

    #region ABSTRACT_METHOD_AREA
    protected override void initialize()
    {
        UtilitySetting.SetDebugLog(" !!!!! TITLE PANEL initialize !!!!! ");
        reset();

        // Invoked as soon as reset returns, without waiting on the login callback passed there.
        _onLoadCompleteCallback();
    }

    public override void ActiveScenePanelSequenceAction()
    {
        StartCoroutine(this.scenePanelInitiateSequence());
    }

    protected override IEnumerator scenePanelInitiateSequence()
    {
        yield return new WaitForEndOfFrame();
        UtilitySetting.SetDebugLog(" !!!!! SCENE PANEL OBJECT START !!!!! ");

        yield return new WaitForEndOfFrame();
    }

    public override void DeActiveScenePanelSequenceAction(System.Action onDeActivateScenePanelObjComplete)
    {
        // Stored so that onDestoryComplete can call it once UIManager reports the title panel
        // eliminated.
        this._onDeActivateScenePanelObjComplete = onDeActivateScenePanelObjComplete;
        StartCoroutine(this.scenePanelEliminateSequence());
    }

    protected override IEnumerator scenePanelEliminateSequence()
    {
        yield return new WaitForEndOfFrame();
        UtilitySetting.SetDebugLog(" !!!!! SCENE PANEL OBJECT END !!!!! ");
        // Without a UIManager, the stored completion callback is never called.
        if (null != UIManager.Instance) { UIManager.Instance.SetEliminateObj(UtilitySetting.E_SCENE_TYPE.TITLE, this.onDestoryComplete); }
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// The callback must be stored before initialize runs, because initialize invokes
    /// _onLoadCompleteCallback directly.
    /// </summary>
    public override void OnLoad(System.Action onLoadComplete)
    {
        this._onLoadCompleteCallback = onLoadComplete;
        this.initialize();
    }
    #endregion //ABSTRACT_METHOD_AREA

    #region PRIVATE_METHOD_AREA
    private void onCallBackRankDataList()
    {
        if (null != UIManager.Instance) { UIManager.Instance.SetActiveServerLoading(false, false); }

        if (ServerUserData.Instance != null)
        {
            if (ServerUserData.Instance.IsTutorialShow)
                SceneManager.Instance.ChangeScene(UtilitySetting.E_SCENE_TYPE.TUTORIAL);
            else
                SceneManager.Instance.ChangeScene(UtilitySetting.E_SCENE_TYPE.LOBBY);
        }
        else if (null != DataManager.Instance && null != DataManager.Instance._optionSetting)
        {
            if (DataManager.Instance._optionSetting.GetIsTutorialShow())
                SceneManager.Instance.ChangeScene(UtilitySetting.E_SCENE_TYPE.TUTORIAL);
            else
                SceneManager.Instance.ChangeScene(UtilitySetting.E_SCENE_TYPE.LOBBY);
        }
    }

    /// <summary>
    /// The prompt and its button collider are disabled before login starts, so the player can't
    /// start early; InitializeEffect re-enables both.
    /// </summary>
    private void reset()
    {
        if (!string.IsNullOrEmpty(LocalizationManager.CurrentLanguage))
        {
            Language = LocalizationManager.CurrentLanguage;
            _langText.text = LocalizationManager.CurrentLanguage;
        }
        if (null != _labelText)
        {
            _labelText.text = "TOUCH TO PLAY";
            _labelText.gameObject.SetActive(false);
            _btnCollider = _labelText.gameObject.transform.parent.gameObject.GetComponent<BoxCollider>();
             if(null != _btnCollider) _btnCollider.enabled = false;
        }

        // bgm play
        if (null != SoundManager.Instance) { SoundManager.Instance.PlayBGM("LostHeart_Title", 1.0f); }

        // On re-login the prompt is enabled at once; otherwise Login receives InitializeEffect as
        // its callback, and with no NetworkManager the prompt stays disabled.
        if (UtilitySetting.RE_LOGINSTATE) { this.InitializeEffect(); }
        else if (null != NetworkManager.Instance) { NetworkManager.Instance.Login(this.InitializeEffect); }

        this.gameObject.SetActive(true);
    }

    private void onDestoryComplete()
    {
        UtilitySetting.SetDebugLog(" !!!!! TITLE PANEL destory !!!!! ");
        // Forwards to the callback stored by DeActiveScenePanelSequenceAction, if one was given.
        if (null != this._onDeActivateScenePanelObjComplete) { this._onDeActivateScenePanelObjComplete(); }
    }
    #endregion //PRIVATE_METHOD_AREA
}
