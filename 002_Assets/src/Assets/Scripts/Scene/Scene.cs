// ------------------------------------------------------------------------------
// Scene에 필요한 데이타를 관리
// ------------------------------------------------------------------------------

using UnityEngine;

/// <summary>
/// Base scene that holds its type, its completion callbacks and a panel count; the virtual hooks do
/// nothing unless a subclass overrides them.
/// </summary>
public class Scene : MonoBehaviour
{
	public UtilitySetting.E_SCENE_TYPE	_type;
	protected System.Action				_ActivateSceneCompleteCallback;
	protected System.Action				_DeActivateSceneCompleteCallback;
	/// <summary>
	/// Subclasses compare reported load counts against this before they signal that activation is
	/// complete.
	/// </summary>
	protected int						_loadScenePanelCnt = 0;

	protected virtual void initializeScenePanelObj(){}
	public virtual void ActivateScene(System.Action activeCompletecCllBack){}
	public virtual void DeActiveScene(System.Action deActiveCompletecCllBack){}
}
