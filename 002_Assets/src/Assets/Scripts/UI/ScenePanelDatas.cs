/*
 * Pairs a scene type with its panel object; it defaults to LOBBY and null.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScenePanelDatas
{
    public UtilitySetting.E_SCENE_TYPE _type = UtilitySetting.E_SCENE_TYPE.LOBBY;
    public GameObject _obj = null;
    public ScenePanelDatas(UtilitySetting.E_SCENE_TYPE type, GameObject obj) {
        _type = type;
        _obj = obj;
    }
}
