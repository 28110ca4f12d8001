/*
 * Plain data for one reusable story list cell: its story type number, an open flag, and its Index.
 */
using BackEnd;
using System;
using UnityEngine;

public class StoryCellData : IReuseCellData
{
    public int StoryType;
    public bool IsOpen;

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
