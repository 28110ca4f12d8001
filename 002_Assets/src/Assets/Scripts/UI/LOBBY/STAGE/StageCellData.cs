/*
 * Plain data for one reusable stage list cell: boss-mode open and clear flags, a void flag, and
 * its Index.
 */
using BackEnd;
using System;
using UnityEngine;

public class StageCellData : IReuseCellData
{
    public bool IsBossModeOpen;
    public bool IsBossModeClear;
    public bool IsVoid;

    public int m_Index;
    public int Index
    {
        get
        {
           return m_Index;
        }
        set
        {
            m_Index = value;
        }
    }
}
