/*
 * Shows one tutorial page from _popupContents by index after hiding every page, or closes the
 * whole popup when given -1.
 */
using UnityEngine;

public class TutorialPopup : MonoBehaviour
{
	public GameObject[] _popupContents;

	public void Initialize()
	{
		reset();
	}

	public void SetActivePopup(int currConternsIndex, bool isActive)
	{
		if (null != _popupContents)
		{
			if (null != SoundManager.Instance)
				SoundManager.Instance.PlayEFFECT("ui_pop_up_normal");

			// The sound plays even for -1; any other index must be within the array, and
			// resetAllContents needs every entry non-null.
			if (currConternsIndex == -1)
			{
				setActive(false);
				return;
			}
			else
			{
				if (null == _popupContents[currConternsIndex]) return;

				resetAllContents();

				_popupContents[currConternsIndex].SetActive(isActive);
			}
		}

		setActive(isActive);
	}

	public void Reset() {
		reset();
	}

	void resetAllContents()
	{
		if (_popupContents == null) return;
		for (int i = 0; i < _popupContents.Length; ++i)
		{
			_popupContents[i].SetActive(false);
		}
	}

	void setActive(bool isActive)
	{
		this.gameObject.SetActive(isActive);
	}

	void reset()
	{
		setActive(false);
	}
}
