using UnityEngine;


public class MapTile : MonoBehaviour
{
    public E_TILEMOVE_TYPE _type;

    // vertical 이면 y pos. horizontal 이면 x pos.
    public float destinyPos;
    public float MoveSpeed;

    public BoxCollider2D _collider;
    
    // 초기 -1. 오른 0. 왼 1. 위 2. 아래 3.
    public int MoveDir { get; private set;}

    private Vector3 heroPos;
    private Vector3 _orgPos;
    
    private bool _isArrive;
    
    void Awake()
    {
        // The starting position is the other end of the back-and-forth trip.
        _orgPos = transform.localPosition;
        
        _isArrive = false;
        MoveDir = -1;
    }
    
    void Update()
    {
        if (null == GameManager.Instance) return;

        UtilitySetting.E_GAME_STATE gameState = GameManager.Instance.GetCurrentGameState();
        if (
            (UtilitySetting.E_GAME_STATE.INITIALIZE == gameState) ||
            (UtilitySetting.E_GAME_STATE.READY == gameState)
        )
        {
            return;

        }

        // 주인공이 고민 타일의 위치 보다 아래쪽에 있으면 주인공이 타일 밑에 있는 미끄럼틀을 타고 가도록 하기 위함 콜라이더 끄기 조작.
        heroPos = GameManager.Instance.HERO.transform.localPosition;
        // The collider is disabled when the hero is more than 30 below the tile. For example, a
        // tile at y 100 with the hero at 60 gives 90 < 100, so it is off. This also applies to
        // DEFAULT tiles.
        if ((heroPos.y + 30.0f) < transform.localPosition.y)
        {
            _collider.enabled = false;
        }
        else
        {
            _collider.enabled = true;
        }

        // dir 타일 아닌 경우 나가기.
        if (E_TILEMOVE_TYPE.DEFAULT == _type) return;

        moveTile();
    }

    private void moveTile()
    {
        switch (_type)
        {
            case E_TILEMOVE_TYPE.MOVE_HORIZONTAL:
                moveHorizon();
                break;
            case E_TILEMOVE_TYPE.MOVE_VERTICAL:
                moveVertical();
                break;
        }
    }

    private void moveHorizon()
    {
        // When false the tile heads to destinyPos; when true it heads back to the origin.
        if (false == _isArrive)
        {
            moveH(destinyPos);
        }
        else
        {
            moveH(_orgPos.x);
        }
    }

    private void moveVertical()
    {
        if (false == _isArrive)
        {
            moveV(destinyPos);
        }
        else
        {
            moveV(_orgPos.y);
        }
    }

    private void moveV(float targetPos)
    {
        Vector3 movePos = transform.localPosition;

        // 차이.
        float range = targetPos - movePos.y;

        if (range < 0) // 재생위치가 도착지점보다 위에 있음. move -> y축 에 대해서.
        {
            MoveDir = 3;
            // Clamping to the target prevents overshoot, however large the frame step.
            movePos.y = Mathf.Max(movePos.y - Time.deltaTime * MoveSpeed, targetPos);
        }
        else if (range > 0) // 재생위치가 도착지점보다 아래에 있음. back -> y축에 대해서.
        {
            MoveDir = 2;
            movePos.y = Mathf.Min(movePos.y + Time.deltaTime * MoveSpeed, targetPos);
        }

        // range is measured before this frame's step. Arrival is therefore detected on a later
        // frame, which does not move the tile and flips the destination.
        if (Mathf.Abs(range) <= 0.5f)
        {
            _isArrive = !_isArrive;
        }
        else
        {
            transform.localPosition = movePos;
        }
    }

    private void moveH(float targetPos)
    {
        Vector3 movePos = transform.localPosition;

        // 차이.
        float range = targetPos - movePos.x;

        if (range < 0) // 재생위치가 도착지점보다 오른쪽에 있음. move -> x축 에 대해서.
        {
            MoveDir = 1;
            movePos.x = Mathf.Max(movePos.x - Time.deltaTime * MoveSpeed, targetPos);
        }
        else if (range > 0) // 재생위치가 도착지점보다 왼쪽에 있음. move -> x축에 대해서.
        {
            MoveDir = 0;
            movePos.x = Mathf.Min(movePos.x + Time.deltaTime * MoveSpeed, targetPos);
        }

        if (Mathf.Abs(range) <= 0.5f)
        {
            _isArrive = !_isArrive;
        }
        else
        {
            transform.localPosition = movePos;
        }
    }
}
