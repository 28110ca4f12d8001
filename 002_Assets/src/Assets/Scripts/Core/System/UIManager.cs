/*
 * Keeps one persistent UI manager that places scene panels under the bottom camera and global
 * popups, the event popup and a server-loading overlay under the upper camera or itself. Scene
 * panels are cloned from templates, registered by scene type in _panelObjs, and then activated,
 * deactivated, looked up by name or dropped from the registry. Awake counts the camera's existing
 * non-scene children so SetEliminateObj can later destroy only what scenes added. While a network
 * call is flagged, Update runs a countdown that ends in an error popup whose confirm button quits
 * the app.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; the most recently awakened instance wins.
    /// </summary>
    public static UIManager Instance;

    public Camera _bottomCamera;
    public Camera _UpperCamera;

    /// <summary>
    /// Registry of cloned scene panels with their scene type; the Remove and Clear methods only
    /// drop entries and leave the GameObjects alive.
    /// </summary>
    private List<ScenePanelDatas> _panelObjs;
    /// <summary>
    /// Only one callback is held at a time; a later non-null callback passed to addScenePanelObj
    /// replaces it, and a null one keeps the previous one.
    /// </summary>
    private System.Action<int> _onLoadScenePanelObjCompleteCallback;
    /// <summary>
    /// Number of bottom-camera children present at Awake whose layer differs from this manager's
    /// layer; SetEliminateObj treats that many leading children as permanent.
    /// </summary>
    private int _systemChildcnt;
    private GameObject _serverLoader;
    private GameObject _popup;
    private bool _isNetworkComm;
    /// <summary>
    /// Network timeout in seconds; for example at 60 frames per second the countdown in Update
    /// lasts about 600 frames.
    /// </summary>
    private float _networkCommLimitTime = 10.0f;
    private float _commLimitTime;
    private EventShopPopup _eventPopup;

    void Awake()
    {
        Instance = this;
        // Keeps the manager, its cameras' references and its popups across scene loads.
        DontDestroyOnLoad(this);
        // Must run before any scene panel is added so the system child count reflects only the
        // original children.
        this.initialize();
    }

    void Update()
    {
        if (this._isNetworkComm)
        {
            this._commLimitTime -= Time.deltaTime;
            if (this._commLimitTime <= 0.0f)
            {
                this._isNetworkComm = false;
                this._commLimitTime = this._networkCommLimitTime;
                // The error popup's callback quits the application rather than retrying.
                this.SetActiveGlobalPopup(true, UtilitySetting.E_POPUP_BTNTYPE.ONE, I2.Loc.LocalizationManager.GetTermTranslation("sys"), I2.Loc.LocalizationManager.GetTermTranslation("NetError"), 0, this.OnApplicaionQuit);
            }
        }
    }

    public void SetBtnEnable(bool bEnable)
    {
        // Turning the EventSystem object off stops all UI input handling for the whole UI.
        this.transform.FindChild("EventSystem").GetComponent<UnityEngine.EventSystems.EventSystem>().gameObject.SetActive(bEnable);
    }

    public Transform GetGamePanelTransform()
    {
        return this._bottomCamera.transform.FindChild("GAME").transform;
    }

    public Transform GetUpperCameraTransform()
    {
        return this._UpperCamera.transform;
    }

    public void SetActiveServerLoading(bool isActive, bool isNetworkComm = true)
    {
        // Passing false for isNetworkComm shows the loader without starting the timeout in Update.
        this._isNetworkComm = isNetworkComm;
        if (isActive)
        {
            if (this._serverLoader != null)
            {
                // Any existing loader is destroyed first so at most one overlay exists at a time.
                DestroyImmediate(this._serverLoader);
                this._serverLoader = null;
            }
            this.loadServerLoadingObjs();
        }
        else
        {
            this._isNetworkComm = false;
            this._commLimitTime = this._networkCommLimitTime;
            DestroyImmediate(this._serverLoader);
            this._serverLoader = null;
        }
    }

    public bool GetActivateServerLoadingPanel()
    {
        if (null == this._serverLoader)
        {
            return false;
        }

        return this._serverLoader.activeSelf;
    }

    public void SetActiveGlobalPopup(bool isActive, UtilitySetting.E_POPUP_BTNTYPE type, string titleText = null, string messageText = null, int popupType = 0,
 System.Action onCallback = null, System.Action callbackNo = null
, string btnText = null, string closeText = null)
    {
        if (isActive)
        {
            if (null != SoundManager.Instance)
            {
                SoundManager.Instance.PlayEFFECT("ui_pop_up_normal", false, 1.0f);
            }

            // Replacing rather than reusing the popup means a second call discards the first popup
            // and its callbacks.
            if (null != this._popup)
            {
                DestroyImmediate(this._popup);
                this._popup = null;
            }

            this.loadGlobalInstancePopup();

            this._popup.GetComponent<Popup>().SetActivePopup(type, titleText, messageText, popupType, btnText, closeText, onCallback, callbackNo);
        }
        else
        {
            DestroyImmediate(this._popup);
            this._popup = null;
        }
    }

    public bool IsActiveGlobalPopup()
    {
        if (null != this._popup)
        {
            return this._popup.activeSelf;
        }

        return false;
    }

    public void LoadEventPopup()
    {
        this.loadEventPopup();
    }

    public void ActiveEventPopup()
    {
        if (null != this._eventPopup)
        {
            // Random.RandomRange with ints excludes the upper bound, so the popup decides with a
            // value of 0, 1 or 2.
            if (this._eventPopup.GetIsActiveEventPopup(UnityEngine.Random.RandomRange(0,3)))
            {
                this._eventPopup.ActiveEventPopup();
            }
        }
    }

    public void DeActiveEventPopup()
    {
        if (null != this._eventPopup)
        {
            this._eventPopup.DeActivateEventPopup();
        }
    }

    public bool IsActiveEventPopup()
    {
        if (null != this._eventPopup)
        {
            return this._eventPopup.gameObject.activeSelf;
        }

        return false;
    }

    public void ActiveScenePanel(UtilitySetting.E_SCENE_TYPE sceneType)
    {
        if (null == this._panelObjs)
        {
            Debug.LogError(" !!!!! PANELOBJS IS NULL ");
            return;
        }

        // Each panel registered for the scene type starts its own activation sequence, in
        // registration order.
        GameObject[] targetObjs = this.findScenePanelObjs(sceneType);
        for (int i = 0; i < targetObjs.Length; i++)
        {
            if (null != targetObjs && targetObjs.Length > 0 && null != targetObjs[i])
            {
                targetObjs[i].GetComponent<ScenePanelObject>().ActiveScenePanelSequenceAction();
            }
        }
    }

    public void DeActivateScenePanel(UtilitySetting.E_SCENE_TYPE sceneType, System.Action onDeActivateScenePanelObjComplete)
    {
        if (null == this._panelObjs)
        {
            Debug.LogError(" !!!!! PANELOBJS IS NULL ");
            return;
        }

        GameObject[] targetObjs = this.findScenePanelObjs(sceneType);
        // Only the last registered panel of the type is told to deactivate, and it alone receives
        // the completion callback.
        if (null != targetObjs && targetObjs.Length > 0 && null != targetObjs[0])
        {
            targetObjs[targetObjs.Length - 1].GetComponent<ScenePanelObject>().DeActiveScenePanelSequenceAction(onDeActivateScenePanelObjComplete);
        }
    }

    public void SetVisibleObj(UtilitySetting.E_SCENE_TYPE type, GameObject tempObj, System.Action<int> onLoadCompleteCallback)
    {
        if (null == tempObj)
        {
            return;
        }

        if (null == this._panelObjs)
        {
            return;
        }

        // The clone stays inactive until ActiveScenePanel runs its sequence.
        GameObject sceneObj = Instantiate(tempObj);
        sceneObj.transform.SetParent(this._bottomCamera.transform);
        // X and Y are zeroed under the camera while the template's Z is kept, preserving its
        // depth.
        sceneObj.transform.localPosition = new Vector3(0.0f, 0.0f, tempObj.transform.localPosition.z);
        sceneObj.transform.localRotation = Quaternion.identity;
        sceneObj.transform.localScale = Vector3.one;
        // Instantiate appends "(Clone)" to names, so the template name is restored here for
        // findScenePanelObj and removeObj to match.
        sceneObj.gameObject.name = tempObj.name;
        sceneObj.gameObject.SetActive(false);

        this.addScenePanelObj(type, sceneObj, onLoadCompleteCallback);
    }

    public void SetUpperVisibleObj(UtilitySetting.E_SCENE_TYPE type, GameObject tempObj, System.Action<int> onLoadCompleteCallback)
    {
    }

    public void SetEliminateObj(UtilitySetting.E_SCENE_TYPE type, System.Action onDestoryComplete)
    {
        // Everything beyond the system children counted in initialize is treated as scene content;
        // this relies on those children sitting first in the hierarchy.
        int deadObjCnt = this._bottomCamera.transform.childCount - this._systemChildcnt;
        for (int i = 0; i < deadObjCnt; i++)
        {
            // Always taking the child at the same index works because each DestroyImmediate shifts
            // the next scene child into that slot; with 2 system children and 5 total, index 2 is
            // destroyed three times.
            GameObject child = this._bottomCamera.transform.GetChild(this._systemChildcnt).gameObject;
            if (null == child)
            {
                continue;
            }

            DestroyImmediate(child);
        }

        // The registry is cleared after the objects are gone and before the caller is told the
        // cleanup finished.
        this.clearScenePanelObjs();
        onDestoryComplete();
    }

    public GameObject[] FindScenePanelObjs(UtilitySetting.E_SCENE_TYPE targetSceneType)
    {
        return this.findScenePanelObjs(targetSceneType);
    }

    public GameObject FindScenePanelObj(UtilitySetting.E_SCENE_TYPE targetSceneType, string targetObjName)
    {
        return this.findScenePanelObj(targetSceneType, targetObjName);
    }

    public void RemoveObjs(UtilitySetting.E_SCENE_TYPE targetSceneType)
    {
        this.removeObjs(targetSceneType);
    }

    public void RemoveObj(UtilitySetting.E_SCENE_TYPE targetSceneType, string targetObjName)
    {
        this.removeObj(targetSceneType, targetObjName);
    }

    public void ClearScenePanelObjs()
    {
        this.clearScenePanelObjs();
    }
    
    private void initialize()
    {
        this._panelObjs = new List<ScenePanelDatas>();
        int childCnt = this._bottomCamera.transform.childCount;
        for (int i = 0; i < childCnt; i++)
        {
            GameObject child = this._bottomCamera.transform.GetChild(i).gameObject;
            if (null == child)
            {
                continue;
            }
            // Children on a layer other than the manager's count as system objects that scene
            // cleanup must keep.
            if (this.gameObject.layer != child.layer)
            {
                this._systemChildcnt++;
            }
        }

        this._commLimitTime = this._networkCommLimitTime;
        this._isNetworkComm = false;
    }
    
      
    private void loadServerLoadingObjs()
    {
        GameObject tempObj = Resources.Load("UI/Prefabs/LOADING/SERVERLOADING") as GameObject;
        this._serverLoader = Instantiate(tempObj);
        // Parented to the persistent manager itself, not a camera.
        this._serverLoader.transform.SetParent(this.transform);
        this._serverLoader.transform.localPosition = Vector3.zero;
        this._serverLoader.transform.localRotation = Quaternion.identity;
        this._serverLoader.transform.localScale = Vector3.one;
        this._serverLoader.GetComponent<ServerLoading>().Initialize();
    }


    private void loadGlobalInstancePopup()
    {
        GameObject tempObj = Resources.Load("UI/Prefabs/GAME/GlobalPopup") as GameObject;
        this._popup = Instantiate(tempObj);
        // The global popup renders under the upper camera, above the bottom camera's scene panels.
        this._popup.transform.SetParent(this.GetUpperCameraTransform());
        this._popup.transform.localPosition = Vector3.zero;
        this._popup.transform.localRotation = Quaternion.identity;
        this._popup.transform.localScale = Vector3.one;
        this._popup.GetComponent<Popup>().Initialize();
    }

    private int getChildCnt()
    {
        int myLayer = this._bottomCamera.gameObject.layer;
        int childCnt = 0;
        for (int i = 0; i < this._bottomCamera.transform.childCount; i++)
        {
            GameObject child = this._bottomCamera.transform.GetChild(i).gameObject;
            if (myLayer != child.layer)
            {
                childCnt++;
            }
        }

        return childCnt;
    }

    private void addScenePanelObj(UtilitySetting.E_SCENE_TYPE type, GameObject panelObj, System.Action<int> onLoadCompleteCallback)
    {
        ScenePanelDatas data = new ScenePanelDatas(type, panelObj);
        // Whether an entry counts as a duplicate depends on ScenePanelDatas equality; a duplicate
        // is only logged and never loaded.
        if (!this._panelObjs.Contains(data))
        {
            this._panelObjs.Add(data);
            if (null != onLoadCompleteCallback)
            {
                this._onLoadScenePanelObjCompleteCallback = onLoadCompleteCallback;
            }
            // The panel reports back through onLoadCompleteScenePanel once its own load finishes.
            panelObj.GetComponent<ScenePanelObject>().OnLoad(this.onLoadCompleteScenePanel);
        }
        else
        {
            Debug.Log(" !!!!! ALLREADY EXIST SCEME PANEL OBJ : " + type + " , " + panelObj.name);
        }
    }

    private void onLoadCompleteScenePanel()
    {
        if (null != this._onLoadScenePanelObjCompleteCallback)
        {
            // Passes the current registry size, so after three panels are registered the callback
            // receives 3 regardless of which panel finished.
            this._onLoadScenePanelObjCompleteCallback(this._panelObjs.Count);
        }
    }

    private GameObject[] findScenePanelObjs(UtilitySetting.E_SCENE_TYPE targetSceneType)
    {
        // Null is returned only when the registry does not exist; no matches yield an empty array.
        if (null == this._panelObjs)
        {
            return null;
        }

        // The first pass counts matches so the result array can be sized exactly before the second
        // pass fills it.
        int cnt = 0;
        for (int i = 0; i < this._panelObjs.Count; i++)
        {
            if (this._panelObjs[i] == null)
            {
                continue;
            }

            if (targetSceneType != this._panelObjs[i]._type)
            {
                continue;
            }

            cnt++;
        }

        GameObject[] result = new GameObject[cnt];
        int index = 0;

        for (int i = 0; i < this._panelObjs.Count; i++)
        {
            if (this._panelObjs[i] == null)
            {
                continue;
            }

            if (targetSceneType != this._panelObjs[i]._type)
            {
                continue;
            }

            result[index++] = this._panelObjs[i]._obj;
        }

        return result;
    }

    private GameObject findScenePanelObj(UtilitySetting.E_SCENE_TYPE targetSceneType, string targetObjName)
    {
        GameObject[] objs = this.findScenePanelObjs(targetSceneType);

        if (null != objs)
        {
            for (int i = 0; i < objs.Length; i++)
            {
                if (null == objs[i])
                {
                    continue;
                }

                // Returns the first match in registration order; names are compared exactly and
                // case-sensitively.
                if (objs[i].name.Equals(targetObjName))
                {
                    return objs[i];
                }
            }
        }

        return null;
    }

    private void removeObjs(UtilitySetting.E_SCENE_TYPE targetSceneType)
    {
        if (null == this._panelObjs)
        {
            return;
        }

        for (int i = 0; i < this._panelObjs.Count; i++)
        {
            if (this._panelObjs[i] == null)
            {
                continue;
            }

            if (targetSceneType == this._panelObjs[i]._type)
            {
                this._panelObjs.RemoveAt(i);
                // Stepping back after RemoveAt keeps the loop from skipping the entry that moved
                // into the freed index.
                i--;
            }
        }
    }

    private void removeObj(UtilitySetting.E_SCENE_TYPE targetSceneType, string targetObjName)
    {
        if (null == this._panelObjs)
        {
            return;
        }

        ScenePanelDatas targetData = null;

        for (int i = 0; i < this._panelObjs.Count; i++)
        {
            if (this._panelObjs[i] == null)
            {
                continue;
            }

            if (targetSceneType != this._panelObjs[i]._type)
            {
                continue;
            }

            // Only the first entry with a matching name is chosen, so duplicates with that name
            // stay registered.
            if (this._panelObjs[i]._obj.name.Equals(targetObjName))
            {
                targetData = this._panelObjs[i];
                break;
            }
        }

        // When nothing matched, targetData is null and List.Remove leaves the list unchanged.
        this._panelObjs.Remove(targetData);
    }

    private void clearScenePanelObjs()
    {
        if (null == this._panelObjs)
        {
            return;
        }

        // Only registry entries are dropped; the panel GameObjects are left in the scene.
        this._panelObjs.Clear();
    }

    private void loadEventPopup()
    {
        string path = "UI/Prefabs/LOBBY/EventPopup";
        GameObject eventPopupObj = Instantiate(Resources.Load(path)as GameObject);
        if (null != eventPopupObj)
        {
            // A fixed name is set so the object does not carry the "(Clone)" suffix.
            eventPopupObj.gameObject.name = "EventPopup";
            eventPopupObj.transform.SetParent(this.GetUpperCameraTransform());
            eventPopupObj.transform.localPosition = Vector3.zero;
            eventPopupObj.transform.localScale = Vector3.one;
            eventPopupObj.transform.localRotation = Quaternion.identity;
            // Kept so ActiveEventPopup, DeActiveEventPopup and IsActiveEventPopup can reach the
            // component later.
            this._eventPopup = eventPopupObj.GetComponent<EventShopPopup>();
            this._eventPopup.Initialize();
        }
    }
    private void OnApplicaionQuit()
    {
        // Used as the confirm callback of the network timeout popup; nothing happens if
        // NativeManager has no instance.
        if (null != NativeManager.Instance)
        {
            NativeManager.Instance.ApplicationQuit();
        }
    }
}
