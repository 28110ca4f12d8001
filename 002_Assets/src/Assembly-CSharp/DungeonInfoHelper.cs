using UnityEngine;

/// <summary>
/// 스테이지 정보 창의 라벨 번역 (_labels[i] 에 _terms[i] 의 번역을 넣는다)
/// </summary>
public class DungeonInfoHelper : MonoBehaviour
{
    public UILabel[]    _labels;
    public string[]     _terms;

    public void Translation()
    {
        for (int i = 0; i < _labels.Length; ++i)
        {
            _labels[i].text = I2.Loc.LocalizationManager.GetTermTranslation(_terms[i]);
        }
    }
}
