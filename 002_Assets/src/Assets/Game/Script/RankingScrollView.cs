/*
 * Fills a reusable grid with ranking rows from DataManager's rank list and moves the local
 * player's own entry into a separate cell taken from the scene's RANKING panel. Initialize must
 * run first so that this cell is found. ResetRankingData clears the grid before rebuilding it,
 * while resetRankData on its own appends to what is already there.
 */
using UnityEngine;

public class RankingScrollView : MonoBehaviour
{
	public	UIReuseGrid	_reUseGrid;

	private RankingCell _myRankingCell;
	public	int			currentRankIndex;

	public void Initialize()
	{
		EV_RemoveAll ();
		GameObject rankPanelObj = UIManager.Instance.FindScenePanelObj (SceneManager.Instance._currentActiveSceneType, "RANKING");
		if (null != rankPanelObj)
		{
			_myRankingCell = rankPanelObj.GetComponent<RANKPanel> ()._myRankingCell;
			_myRankingCell.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Rank is list position plus one. cnt also advances for the player's entry, so later rows keep
	/// correct ranks and grid indices skip that position. For example, a player at position 2 gets
	/// rank 3 in the own cell, while the grid holds indices 0, 1, 3 and onward. If there is no own
	/// cell, the player's entry stays in the grid.
	/// </summary>
	public void resetRankData( int currRankIndex )
	{
		Debug.Log(" !!!!! resetRankData : " + currRankIndex);
		if(null != UIManager.Instance)
		{
			UIManager.Instance.SetActiveServerLoading(true);	
		}
		if(null != _myRankingCell)
		{
			_myRankingCell.gameObject.SetActive(false);
		}

		int cnt = 0;
			
		foreach(var item in DataManager.Instance._rankList)
		{
			if( null != _myRankingCell && item.Key.Equals(NetworkManager.Instance.UserNickName) )
			{
				_myRankingCell.SetData(cnt + 1, item.Key, item.Value);
				_myRankingCell.gameObject.SetActive(true);
			}
			else
			{
				var newData = new RankingCellData();
				newData.Index = cnt;
				newData.Rank = cnt + 1;
				newData.Name = item.Key.ToString();
				newData.Score = item.Value;
				// Items are added without a per-item refresh; the single UpdateAllCellData call
				// after the loop redraws the grid once.
				_reUseGrid.AddItem(newData, false);
			}
			cnt += 1;
		}
		if(null != UIManager.Instance)
		{
			UIManager.Instance.SetActiveServerLoading(false);	
		}
		_reUseGrid.UpdateAllCellData();
	}
	
	public void ResetRankingData( int currRankIndex )
	{
		EV_RemoveAll ();
		resetRankData (currRankIndex);
	}

	public void SetActive( bool isActive )
	{
		gameObject.SetActive( isActive );
	}

	public void EV_Add()
	{
		if (null != _reUseGrid)
		{
			ItemCellData newData = new ItemCellData();
			newData.Index = _reUseGrid.MaxCellData;
			newData.ImgName = System.String.Format("name:{0}", newData.Index);
			_reUseGrid.AddItem(newData);
		}
	}

	public void EV_Remove()
	{
		if (null != _reUseGrid)
		{
			_reUseGrid.RemoveItem(_reUseGrid.GetCellData(0));
		}
	}

	public void EV_RemoveAll()
	{
		if (null != _reUseGrid)
		{
			_reUseGrid.ClearItem();
		}
	}
}
