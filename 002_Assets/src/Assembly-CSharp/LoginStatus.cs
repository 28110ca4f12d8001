using UnityEngine;

/// <summary>
/// 로비 상단의 로그인 상태 팝업 (GUEST / 구글 로그인 닉네임)
/// </summary>
public class LoginStatus : MonoBehaviour
{
    public UILabel _statusLabel;

    //초기화
    public void Initialize()
    {
        SetActive(false);
    }

    public void SetActive(bool isActive)
    {
        if (isActive && null != NetworkManager.Instance)
        {
            if (NetworkManager.Instance.LoginType.Equals("GUEST"))
            {
                _statusLabel.text = "GUEST";
            }
            else
            {
                _statusLabel.text = string.Format("{0} : {1}", NetworkManager.Instance.LoginType, NetworkManager.Instance.UserNickName);
            }
        }

        this.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// 닫기 버튼 클릭
    /// </summary>
    public void OnClickClose()
    {
        SetActive(false);
    }
}
