// Stand-in for the reuse-grid add-on to NGUI's scroll views, under the names this repo uses: UIReuseGrid keeps a
// list of IReuseCellData and shows one copy of its cell template (`cellItem`, a GameObject in the prefab whose
// component derives from UIReuseScrollViewCell) per item, laid out in a column `cellHeight` apart, each filled
// through UpdateData. ItemCellData is the add-on's sample item.
using System.Collections.Generic;
using UnityEngine;

public interface IReuseCellData
{
}

public class ItemCellData : IReuseCellData
{
    public int Index { get; set; }
    public string ImgName;
}

public abstract class UIReuseScrollViewCell : MonoBehaviour
{
    public abstract void UpdateData(IReuseCellData CellData);
}

public class UIReuseGrid : MonoBehaviour
{
    public GameObject cellItem;
    public float cellHeight = 100f;

    readonly List<IReuseCellData> _datas = new List<IReuseCellData>();
    readonly List<GameObject> _cells = new List<GameObject>();

    public int MaxCellData { get { return _datas.Count; } }

    public void AddItem(IReuseCellData data, bool isUpdate = true)
    {
        _datas.Add(data);
        if (isUpdate) UpdateAllCellData();
    }

    public void RemoveItem(IReuseCellData data)
    {
        _datas.Remove(data);
        UpdateAllCellData();
    }

    public IReuseCellData GetCellData(int index)
    {
        return index >= 0 && index < _datas.Count ? _datas[index] : null;
    }

    public void ClearItem()
    {
        _datas.Clear();
        UpdateAllCellData();
    }

    public void UpdateAllCellData()
    {
        while (_cells.Count > _datas.Count)
        {
            Destroy(_cells[_cells.Count - 1]);
            _cells.RemoveAt(_cells.Count - 1);
        }
        while (_cells.Count < _datas.Count && cellItem != null)
        {
            GameObject cell = Instantiate(cellItem);
            cell.transform.SetParent(transform);
            cell.transform.localScale = Vector3.one;
            cell.SetActive(true);
            _cells.Add(cell);
        }
        for (int i = 0; i < _cells.Count; ++i)
        {
            _cells[i].transform.localPosition = new Vector3(0f, -cellHeight * i, 0f);
            _cells[i].GetComponent<UIReuseScrollViewCell>().UpdateData(_datas[i]);
        }
    }
}
