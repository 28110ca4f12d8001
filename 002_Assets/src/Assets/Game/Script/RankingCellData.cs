/*
 * Plain values for one ranking row; Index wraps m_Index.
 */
using System;

public class RankingCellData : IReuseCellData
{
	public int	m_Index;
	public int	Rank;
	public string Name;
	public int	Score;

	public int Index
	{
		get { return m_Index; }
		set { m_Index = value; }
	}
}
