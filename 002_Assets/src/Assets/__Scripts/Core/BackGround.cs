/*
 * Scrolls a looping strip of background sprites, tracks candles that act as lives, and switches
 * between normal and hard stage scenery. Initialize must run first: reset counts the candles,
 * caches the puff effect's sprite animation, picks the scenery and lays out the strip. After that,
 * each physics tick hides a finished puff and moves the strip. SetOffCandle puts out the last lit
 * candle, and GetCandleCnt reports how many candles are still lit.
 */
using UnityEngine;

public class BackGround : MonoBehaviour
{
    // 배경 무빙 스피드.
    public float MoveSpeed;

    // 스테이지별 촛불. 생명 개념으로 하나씩 꺼진다.
    public GameObject[] _candles;

    public GameObject _candleEffect;
    public UISprite[] _bgFlowSpr;

    private UISpriteAnimation _sprAnim;

    // 켜져 있는 촛불 갯수. 촛불을 끌 때마다 줄어든다.
    private int _activeCandleCnt;

    /// <summary>
    /// bgFlow overwrites this before each use, so it carries nothing from one tick to the next.
    /// </summary>
    private int _nextBgSprIndex;
    private Vector3 _newPos;

    // 이 오브젝트들은 게임매니저를 통해 현재 스테이지 난이도에 따라 적당히 껴져있게 될 것이다.
    public GameObject _normalStage;
    public GameObject _hardStage;

    public void Initialize()
    {
        reset();
    }

    void FixedUpdate()
    {
        if ((null != _candleEffect) && (true == _candleEffect.activeSelf))
        {
            // Frame 4 or later counts as the puff having finished. The frame is rewound so that
            // the next SetOffCandle plays it from the start.
            if (_sprAnim.frameIndex >= 4)
            {
                _sprAnim.frameIndex = 0;
                _candleEffect.SetActive(false);
            }
        }

        bgFlow();
    }

    // 마지막으로 켜져 있는 촛불을 끈다.
    public void SetOffCandle()
    {
        // Candles go out from the end of the array backwards, and once none are lit the call does
        // nothing.
        int targetIndex = _activeCandleCnt - 1;
        if (targetIndex < 0) return;

        // 촛불 소등시키기 전에 잠깐 촛불 퐈우 시키기.
        if (null != _candleEffect)
        {
            Vector3 effectPos = _candles[targetIndex].transform.localPosition;
            effectPos.y += 50.0f;
            _candleEffect.transform.localPosition = effectPos;

            _sprAnim.frameIndex = 0;
            _candleEffect.SetActive(true);
        }

        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("sfx_candle_blow_out", false, 1.0f);
        }

        if (null != _candles)
        {
            _candles[targetIndex].gameObject.SetActive(false);
        }
        _activeCandleCnt--;
    }

    public int GetCandleCnt()
    {
        return _activeCandleCnt;
    }

    private void bgFlow()
    {
        if (null != _bgFlowSpr)
        {
            for (int i = 0; i < _bgFlowSpr.Length; ++i)
            {
                // 우선 스프라이트를 흐르게 한다.
                Vector3 prevPos = _bgFlowSpr[i].transform.localPosition;

                // A sprite past -835 is placed 1630/5 = 326 right of its predecessor (index i-1,
                // or the last index for sprite 0), which closes the loop; when i > 0 that
                // predecessor has already moved this tick.
                if (prevPos.x <= -835.0f)
                {
                    if ((i - 1) < 0)
                    {
                        _nextBgSprIndex = _bgFlowSpr.Length - 1;
                    }
                    else
                    {
                        _nextBgSprIndex = i - 1;
                    }

                    _newPos = _bgFlowSpr[_nextBgSprIndex].transform.localPosition;
                    _newPos.x += 1630.0f / 5;

                    _bgFlowSpr[i].transform.localPosition = _newPos;
                }
                else
                {
                    prevPos.x -= Time.deltaTime * MoveSpeed;
                    _bgFlowSpr[i].transform.localPosition = prevPos;
                }
            }
        }
    }

    private void repositionFlowSpr()
    {
        // Sprites start 328 apart from -480, e.g. sprite 2 at -480 + 2*328 = 176.
        float offsetX = 328.0f;
        float defaultPox = -480.0f;

        if (null != _bgFlowSpr)
        {
            for (int i = 0; i < _bgFlowSpr.Length; ++i)
            {
                Vector3 initPos = _bgFlowSpr[i].transform.localPosition;
                initPos.x = defaultPox + offsetX * i;

                _bgFlowSpr[i].transform.localPosition = initPos;
            }
        }
    }

    // 게임매니저로 부터 현재 스테이지 정보 받아서 해당 배경으로 활성화를 시켜준다.
    private void activeCurrStageBgObj(bool isHardMode)
    {
        // reset passes true when the stage index is above 18. Exactly one of the two scenery
        // objects ends up active, and a missing one is skipped.
        if (true == isHardMode)
        {
            if (null != _hardStage)
            {
                _hardStage.SetActive(true);
            }
            if (null != _normalStage)
            {
                _normalStage.SetActive(false);
            }
        }
        else
        {
            if (null != _hardStage)
            {
                _hardStage.SetActive(false);
            }
            if (null != _normalStage)
            {
                _normalStage.SetActive(true);
            }
        }
    }

    private void reset()
    {
        // Every candle in the array counts as lit again after reset.
        _activeCandleCnt = _candles.Length;

        if (null != _candleEffect)
        {
            _sprAnim = _candleEffect.GetComponent<UISpriteAnimation>();
            _sprAnim.frameIndex = 0;
            _candleEffect.SetActive(false);
        }

        // 게임매니저로 부터 현재 스테이지 정보 받아서 해당 배경으로 활성화를 시켜준다.
        activeCurrStageBgObj((UtilitySetting.CURRENT_STAGE_INDEX > 18) ? true : false);

        _newPos = Vector3.zero;
        repositionFlowSpr();
    }
}
