/*
 * Persistent singleton that owns scene transitions. The first ChangeScene, made from Awake with
 * the CI type, loads that scene synchronously. Later calls ask the current Scene component to
 * deactivate; its callback frees unused assets, forces a garbage collection and runs an async load
 * behind a loading overlay. Both paths end in loadComplete, which finds the "{type}Root" object,
 * takes its Scene component and activates it. The activation callback removes the overlay and lets
 * UIManager show that scene's panels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
///  유니티 초기 구동에 필요한 기능을 구현함
///  ViewManager 초기화 및 해상도 관리등  
/// </summary>
public class SceneManager : MonoBehaviour
{
	// ------------------------------------------------------------------------------
	// FPS 셋팅
	// ------------------------------------------------------------------------------
	const int				targetFrameRate = 60;		// FPS 셋팅
	public static SceneManager	Instance;					// GameSceneManager

	public UtilitySetting.E_SCENE_TYPE	_currentActiveSceneType;
	public Scene				_currentActiveScene { get; private set; }	

	// ------------------------------------------------------------------------------
	// 씬 리스트
	// ------------------------------------------------------------------------------
	private List<UtilitySetting.E_SCENE_TYPE>	_scenes;

	// ------------------------------------------------------------------------------
	// 해상도 관리
	// ------------------------------------------------------------------------------
	private Resolution		_orgResolution;
	private Camera			_blackCamera;
	private Vector3			_orgMainCamPos;

	private GameObject		_loadingRootObj;
	private GameObject		_loadingObj;

	public	string[]	_pushMessage;

	/// <summary>
	/// Order matters: initializeDatas calls reset, which creates _scenes, before initializeScene
	/// adds to it. initializeDatas also starts the first scene change.
	/// </summary>
	private void Awake()
	{
		// Eight push texts: entries 0 to 3 are in English and 4 to 7 are the same messages in
		// Korean.
		_pushMessage = new string[8];
		_pushMessage[0] = "Do you want to rank in 1st place? Challenge Hell Dungeon now!";
		_pushMessage[1] = "Are you ready for tomorrow's dungeon? Upgrade your character.";
		_pushMessage[2] = "[NEW DUNGEON OPEN] Play it now!";
		_pushMessage[3] = "Have you forgotten the boy? We need your help now.";

		_pushMessage[4] = "랭킹 1위가 되고 싶나요? 지금 헬 던전에 도전해보세요!";
		_pushMessage[5] = "내일의 던전을 위한 준비되셨나요? 캐릭터를 성장시키세요!";
		_pushMessage[6] = "[신규 던전 오픈] 지금 바로 플레이 하세요!";
		_pushMessage[7] = "소년을 잊었나요? 지금 당신의 도움이 필요합니다.";

		// 해상도 초기화
		initializeScreenResolution();

		initializeDatas();

		initializeScene();	
	}

	private void initializeDatas()
	{
		// Instance is assigned here, after initializeScreenResolution has already run. The object
		// is kept across scene loads, so transitions survive LoadScene in Single mode.
		Instance = this;
		DontDestroyOnLoad(this);

		loadLoadingObj();

		// reset
		reset();

		// reset has set the type to NONE and no scene is active yet, so this takes the synchronous
		// first-load path.
		ChangeScene(UtilitySetting.E_SCENE_TYPE.CI);
	}

	private void initializeScene()
	{
		// Adds the enum values whose underlying numbers are 1 through 7.
		for(int i = 0; i < 7; i++)
		{
			_scenes.Add((UtilitySetting.E_SCENE_TYPE)(i+1));
		}
	}

	private void initializeScreenResolution()
	{
		if (null != _blackCamera)
		{
			DestroyImmediate(_blackCamera);
		}
		// Records the display's resolution for setResolution to scale from.
		_orgResolution = Screen.currentResolution;
	}

	/// <summary>
	/// 씬 교체요청 처리
	/// 1. 씬 Deactive 후 버퍼정리
	/// 2. 인자로 넘어 온 씬 타입으로 교체 수행
	/// </summary>
	/// <param name="newSceneType">New scene type.</param>
	public void ChangeScene(UtilitySetting.E_SCENE_TYPE newSceneType)
	{
		// Also returns when the same type is requested mid-transition, because changeScene records
		// the target before the old scene finishes deactivating.
		if(_currentActiveSceneType == newSceneType)
		{
			return;
		}

		// 처음으로 접근하는 씬이면 바로 로딩
		if( null == _currentActiveScene )
		{
			// First load: unloads whatever scene is active, records the target and loads it
			// through initializeLoadScene, without the loading overlay.
			UnityEngine.SceneManagement.SceneManager.UnloadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			_currentActiveSceneType = newSceneType;
			string sceneName = findSceneName(newSceneType);
			StartCoroutine( initializeLoadScene( sceneName ) );
		}
		else
		{
			// 변경시도

			changeScene(newSceneType);
		}
	}

	#region SceneCallback
	/// <summary>
	/// 액티브 씬 파트 호출
	/// </summary>
	private void activeSceneCompleteCallback()
	{
		UtilitySetting.SetDebugLog (" !!!!! activeSceneCompleteCallback !!!!! : " + _currentActiveScene._type);
		// The overlay exists only on the async path; on the first load _loadingObj is null and
		// this is skipped.
		if(null != _loadingObj)
		{
			_loadingObj.gameObject.SetActive(false);
			DestroyImmediate(_loadingObj);
			_loadingObj = null;
		}

		if(null != UIManager.Instance)
		{
			UIManager.Instance.ActiveScenePanel(_currentActiveScene._type);
		}
	}

	/// <summary>
	/// 디액티브 씬 파트 호출
	/// </summary>
	private void deActiveSceneCompleteCallback()
	{
		// Runs after the old scene's panels are deactivated, releasing unused assets and forcing a
		// full collection before the next load. Clearing _currentActiveScene lets loadComplete
		// bind the new scene's component.
		Resources.UnloadUnusedAssets();
		GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
		UtilitySetting.SetDebugLog (" !!!!! deActiveSceneCompleteCallback !!!!! : " + _currentActiveScene._type);
		_currentActiveScene = null;

		StartCoroutine(initializeLoadingSequence(_currentActiveSceneType));

	}
	#endregion

	private IEnumerator initializeLoadScene(string sceneName)
	{
		// The frame waits give the synchronous LoadScene, which Unity applies on a later frame,
		// time to take effect, so the root object can be found.
		yield return new WaitForEndOfFrame();

		yield return StartCoroutine(loadScene(sceneName));

		yield return new WaitForEndOfFrame();

		yield return StartCoroutine(loadComplete());

		yield return new WaitForEndOfFrame();
	}

	private IEnumerator loadScene(string sceneName)
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName, UnityEngine.SceneManagement.LoadSceneMode.Single);

		yield break;
	}

	private IEnumerator loadComplete()
	{
		if(null == _currentActiveScene)
		{
			// Enum names give the root name; for example, LOBBY looks for "LOBBYRoot". A missing
			// root or an unmatched type logs an error and stops, leaving the scene inactive.
			string rootName = string.Format("{0}Root",_currentActiveSceneType);
			GameObject rootObj = GameObject.Find(rootName);
			if(null == rootObj)
			{
				Debug.LogError(" !!!!! CANT FIND SCENE ROOT OBJ !!!!! ");
				yield break;
			}

			switch(_currentActiveSceneType)
			{
			case UtilitySetting.E_SCENE_TYPE.CI:
				_currentActiveScene = rootObj.GetComponent<Scene_CI>();
				break;
			case UtilitySetting.E_SCENE_TYPE.PATCH:
				_currentActiveScene = rootObj.GetComponent<Scene_Patch>();
				break;
			case UtilitySetting.E_SCENE_TYPE.TITLE:
				_currentActiveScene = rootObj.GetComponent<Scene_Title>();
				break;
			case UtilitySetting.E_SCENE_TYPE.TUTORIAL:
				_currentActiveScene = rootObj.GetComponent<Scene_Tutorial>();
				break;
			case UtilitySetting.E_SCENE_TYPE.LOBBY:
				_currentActiveScene = rootObj.GetComponent<Scene_Lobby>();
				break;
			case UtilitySetting.E_SCENE_TYPE.GAME:
				_currentActiveScene = rootObj.GetComponent<Scene_Game>();
				break;
			}

			if(null == _currentActiveScene)
			{
				Debug.LogError(" !!!!! ERROR CURRENT ACTIVE SCENE NULL !!!!! ");
				yield break;
			}

			// activeSceneCompleteCallback runs later, when the scene reports that its panels have
			// loaded.
			_currentActiveScene.ActivateScene(activeSceneCompleteCallback);
		}
		


		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// 씬의 전환에 대한 전체로딩 호출
	/// </summary>
	/// <returns>The loading sequence.</returns>
	/// <param name="currentActivateSceneType">Current activate scene type.</param>
	private IEnumerator initializeLoadingSequence(UtilitySetting.E_SCENE_TYPE currentActivateSceneType)
	{
		yield return new WaitForEndOfFrame();		
			
		yield return StartCoroutine( loadInitialize() );
		
		yield return new WaitForEndOfFrame();
		
		yield return StartCoroutine( loading(currentActivateSceneType) );

		// Waits 0.3 s after activation is allowed, before loadComplete searches for the new root
		// object.
		yield return new WaitForSeconds(0.3f);

		yield return StartCoroutine( loadComplete() );

		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// 로딩 초기화
	/// </summary>
	/// <returns>The initialize.</returns>
	private IEnumerator loadInitialize()
	{
		if(null == UIManager.Instance)
		{
			yield break;
		}
		// 로딩바 초기화
		if (null != _loadingRootObj && null == _loadingObj)
		{
			_loadingObj = Instantiate (_loadingRootObj);
			_loadingObj.transform.SetParent (UIManager.Instance._UpperCamera.transform);
			_loadingObj.transform.localPosition = Vector3.zero;
			_loadingObj.transform.localScale = Vector3.one;
			_loadingObj.transform.localRotation = Quaternion.identity;
			_loadingObj.GetComponent<LoadingPanel> ().Initialize();
			_loadingObj.gameObject.SetActive(true);
		}
		
		yield return new WaitForEndOfFrame ();
	}

	private IEnumerator loading(UtilitySetting.E_SCENE_TYPE currentActivateSceneType)
	{
		yield return new WaitForEndOfFrame ();
		// 로딩 씬 초기 진행도 0
		yield return StartCoroutine( loadingEffect(0f) );

		// 로딩이 시작되기 전에 목적 Scene이 바뀌었는지 확인
		if( _currentActiveSceneType != currentActivateSceneType)
		{
			Debug.LogError(" !!!!! LOADING SCENE ERROR !!!!! ");
			yield break;
		}

		// 씬로드
		string sceneName = findSceneName(currentActivateSceneType);
		AsyncOperation asyncOperator = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName, UnityEngine.SceneManagement.LoadSceneMode.Single);
		
		// With activation held back, Unity's progress stops at 0.9 once loading is done. The loop
		// updates the bar each frame until then, sets it to 1, and only afterwards allows
		// activation.
		if(null != asyncOperator)		
		{
			// 씬로딩이 완료되더라고 완료하는 순간까지 값을 반환해주지 않음
			asyncOperator.allowSceneActivation = false;
			// 동적 로딩이 완료될때까지 루프로 값을 반환
			while ( !asyncOperator.isDone ) 
			{
				// 프로그레스 값이 0.9 이상이면 로딩이 모두 끝난것이다
				if (asyncOperator.progress >= 0.9f) 
				{	
					UtilitySetting.SetDebugLog(" !!!!! SCENE LOAD DONE !!!!! " + sceneName );
					// loadingEffect finishes without yielding, so each StartCoroutine call updates
					// the bar immediately.
					StartCoroutine( loadingEffect(1f) );
					// 로딩이 모두 끝났으면 루프를 빠져나간다.				
					break;
				}
				// 아직 로딩중이므로 로딩바 갱신
				StartCoroutine( loadingEffect(asyncOperator.progress) );

				yield return null;
			}
			asyncOperator.allowSceneActivation = true;
		}

		yield return new WaitForEndOfFrame();
	}

	private IEnumerator loadingEffect(float progressValue)
	{
		if (null != _loadingObj)
		{
			LoadingPanel loadingUI = _loadingObj.GetComponent<LoadingPanel > ();

			if (null != loadingUI)
			{
				loadingUI.StartLoading(progressValue);
			}
		}
		yield break;
	}

	/// <summary>
	/// 씬의 전환
	/// </summary>
	/// <param name="newSceneType">New scene type.</param>
	private void changeScene(UtilitySetting.E_SCENE_TYPE newSceneType)
	{
		// 이동하는 타입 세팅
		if (null != _currentActiveScene)
		{
			// The target type is recorded before deactivation, so deActiveSceneCompleteCallback
			// loads the right scene. With no active scene, nothing happens.
			_currentActiveSceneType = newSceneType;
			_currentActiveScene.DeActiveScene(deActiveSceneCompleteCallback);
		}
	}


	/// <summary>
	/// 로딩 이미지 로드
	/// </summary>
	private void loadLoadingObj()
	{
		// Caches the loading prefab. If it is missing, _loadingRootObj stays null and transitions
		// run without an overlay.
		string loadingPath = string.Format(UtilitySetting.SCENE_ROOT_PREFABS_PATH,"LOADING","LOADING");
		UnityEngine.Object loadObj = Resources.Load(loadingPath) as GameObject;
		
		if (null != loadObj)
		{
			_loadingRootObj = loadObj as GameObject;
		}
	}

	private string findSceneName(UtilitySetting.E_SCENE_TYPE sceneType)
	{
		// Unlisted types, including NONE, yield an empty name.
		string sceneName = string.Empty;
		switch(sceneType)
		{
		case UtilitySetting.E_SCENE_TYPE.CI:
			sceneName = "CI";
			break;
		case UtilitySetting.E_SCENE_TYPE.PATCH:
			sceneName = "PATCH";
			break;
		case UtilitySetting.E_SCENE_TYPE.TITLE:
			sceneName = "TITLE";
			break;
		case UtilitySetting.E_SCENE_TYPE.TUTORIAL:
			sceneName = "TUTORIAL";
			break;
		case UtilitySetting.E_SCENE_TYPE.LOBBY:
			sceneName = "LOBBY";
			break;
		case UtilitySetting.E_SCENE_TYPE.GAME:
			sceneName = "GAME";
			break;
		}
		return sceneName;
	}

	private UtilitySetting.E_SCENE_TYPE findSceneType( string sceneName )
	{
		// Names not listed here map to NONE.
		UtilitySetting.E_SCENE_TYPE sceneType = UtilitySetting.E_SCENE_TYPE.NONE; 
		if (sceneName.Equals ("CI")) {
			sceneType = UtilitySetting.E_SCENE_TYPE.CI;
		} else if (sceneName.Equals ("PATCH")) {
			sceneType = UtilitySetting.E_SCENE_TYPE.PATCH;
		} else if (sceneName.Equals ("LOBBY")) {
			sceneType = UtilitySetting.E_SCENE_TYPE.LOBBY;
		} else if (sceneName.Equals ("GAME")) {
			sceneType = UtilitySetting.E_SCENE_TYPE.GAME;
		}
		return sceneType;
	}

	/// <summary>
	/// 초기화
	/// </summary>
	private void reset()
	{
		// Keeps an existing list and only creates one on the first call.
		if(null == _scenes)
		{
			_scenes = new List<UtilitySetting.E_SCENE_TYPE>();
		}
		_currentActiveSceneType = UtilitySetting.E_SCENE_TYPE.NONE;
		_loadingObj = null;
	}

	/// <summary>
	/// 해상도 설정
	/// 9:16 해상도 사용
	/// 720x1280 최대 가로길이는 1280까지 
	/// </summary>
	private void setResolution()
	{
		// Below 1280 wide, the second argument is 0.5625 of the original width and the first is
		// the original height; a 1080-wide screen gives ceil(607.5) = 608. Otherwise a fixed 1280
		// by 720 fullscreen mode is requested.
		int changeWidth = 0;
		if(_orgResolution.width < 1280)
		{
			changeWidth = Mathf.CeilToInt(0.5625f * _orgResolution.width);
			Screen.SetResolution(_orgResolution.height
			                     , changeWidth
			                     , true);
		}
		else
		{
			changeWidth = Mathf.CeilToInt(720);
			Screen.SetResolution(1280
			                     , changeWidth
			                     , true);
		}

		//블랙 카메라
		if (null != UIManager.Instance && null != UIManager.Instance._bottomCamera)
		{
			float heightRatio = UtilitySetting.AdjustCamRect(UIManager.Instance._bottomCamera, Screen.width,Screen.height);
			
			// A black background camera is added only when AdjustCamRect returns a ratio not
			// approximately 1.
			if (!Mathf.Approximately(1.0f, heightRatio))
			{
				_blackCamera = CreateAdjustCamera(-15);
			}
		}
	}

	/// <summary>
	/// 9:16 배경용 카메라
	/// </summary>
	/// <returns>The adjust camera.</returns>
	private Camera CreateAdjustCamera( int depth = -15 )
	{
		// Clears to solid black and renders no layers (culling mask 0). Depth defaults to -15, so
		// cameras with a higher depth draw over it, and it persists across scene loads.
		GameObject newCam = new GameObject("BlackCamera", new System.Type[] { typeof(Camera) });
		newCam.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
		newCam.GetComponent<Camera>().backgroundColor = Color.black;
		newCam.GetComponent<Camera>().cullingMask = 0;
		newCam.GetComponent<Camera>().depth = depth;
		DontDestroyOnLoad(newCam);
		
		return newCam.GetComponent<Camera>();
	}


	float	_deltaTime;
	public string	_fps;
	public string	_msg;

	private void UpdateFPS()
	{
		// Exponential moving average of frame time with weight 0.1. At an average of 0.02 s, this
		// gives "20.0 ms (50 fps)".
		_deltaTime += (Time.deltaTime - _deltaTime) * 0.1f;
		
		float msec = _deltaTime * 1000.0f;
		float fps = 1.0f / _deltaTime;
		
		_fps = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
	}
}
