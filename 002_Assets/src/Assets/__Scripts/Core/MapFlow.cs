/*
 * Scrolls each tile in _tileObj horizontally every frame while the game state is PLAY, or whenever
 * no GameManager instance exists. A tile crossing ±730 jumps to the opposite edge, so the row
 * wraps around endlessly.
 */
using UnityEngine;

public class MapFlow : Map
{
    public float MoveSpeed = 0.0f;

    // 0. 오른쪽으로 흘러간다. 1. 왼쪽으로 흘러간다.
    public float MoveDir = 0.0f;

    public Transform[] _tileObj;
    void Update()
    {
        if (null != GameManager.Instance)
        {
            if (UtilitySetting.E_GAME_STATE.PLAY != GameManager.Instance.GetCurrentGameState())
            {
                return;
            }
        }

        for (int i = 0; i < _tileObj.Length; ++i)
        {
            // 우선 스프라이트를 흐르게 한다.
            Vector3 pos = _tileObj[i].localPosition;
            
            // The exact comparison means only a MoveDir of 1.0 scrolls left; any other value
            // scrolls right.
            if (1.0f == MoveDir) // 왼쪽으로 굴러가는 로그 오브젝트.
            {
                pos.x -= Time.deltaTime * MoveSpeed;
                if (pos.x <= -730.0f)
                {
                    pos.x = 730.0f;
                }
            }
            else // 오른쪽으로 굴러가는 로그 오브젝트.
            {
                pos.x += Time.deltaTime * MoveSpeed;
                if (pos.x >= 730.0f)
                {
                    pos.x = -730.0f;
                }
            }

            _tileObj[i].localPosition = pos;
        }
    }
}
