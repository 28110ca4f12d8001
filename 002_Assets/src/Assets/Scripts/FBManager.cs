using Facebook.Unity;

/// <summary>
/// Facebook SDK 초기화 (앱 실행 이벤트)
/// </summary>
public class FBManager
{
    public void Initialize()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            FB.Init();
        }
    }
}
