/*
 * Shows one ranking row in three labels, filled either from direct arguments or from a reused cell
 * data object. Any label left unassigned is skipped. Rank and score get digit grouping.
 */
using UnityEngine;

public class RankingCell : UIReuseScrollViewCell
{
	public UILabel RankingIndex;
	public UILabel RankingName;
	public UILabel RankingScore;

	public void SetData(int rank,string name,int score)
	{
		if( null != RankingIndex )
		{
			// The format "#,0" groups digits and keeps a lone zero, so 1234567 shows as 1,234,567
			// under a comma-grouping culture and 0 shows as 0.
			RankingIndex.text = string.Format("{0:#,0}", rank);
		}
		if( null != RankingName )
		{
			RankingName.text = name;
		}
		if( null != RankingScore )
		{
			RankingScore.text = string.Format("{0:#,0}", score);
		}
	}

	public override void UpdateData(IReuseCellData CellData)
	{
		// Null or any other data type leaves the labels unchanged.
		RankingCellData lCheckData = CellData as RankingCellData;
		if (null == lCheckData) return;

		if( null != RankingIndex )
		{
			RankingIndex.text = string.Format("{0:#,0}", lCheckData.Rank);
		}
		if( null != RankingName )
		{
			RankingName.text = lCheckData.Name;
		}
		if( null != RankingScore )
		{
			RankingScore.text = string.Format("{0:#,0}", lCheckData.Score);
		}
	}
}
