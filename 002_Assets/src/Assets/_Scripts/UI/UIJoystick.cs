/*
 * Turns NGUI press and drag on the on-screen pad into eight-way aiming and left/right movement.
 * OnDrag adds each drag to _offset, clamps it to the pad radius and moves the thumb. Past the dead
 * zone it picks one of eight 45° sectors, and a new sector sets GAMEUI's shoot direction and calls
 * move. move walks left or right through InputManager for sectors with a sideways part and
 * otherwise stands, and Update repeats move each frame while _isMoving is set. Release and Reset
 * clear the pad state.
 */
using UnityEngine;

/// <summary>
/// 인게임 이동/조준 패드.
///     - NGUI OnPress / OnDrag 를 받는다.
///     - 8방향으로 GAMEUI._shootDirIndex / _shootAngle 을 정하고 좌우 방향이면 주인공을 이동시킨다.
/// </summary>
public class UIJoystick : MonoBehaviour
{
    // 움직이는 패드 손잡이.
    public Transform _thumb;
    public float _radius = 85.0f;
    public float _deadZone = 20.0f;

    public bool isPressed;
    public bool _isMoving;

    Vector2 _offset;
    int _dirIndex = -1;

    // 8방향 (오른쪽부터 반시계) -> _shootDirIndex.
    static readonly int[] SHOOT_DIR_INDEX = { 1, 5, 2, 4, 0, 6, 3, 7 };
    static readonly Vector2[] DIRS =
    {
        new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1), new Vector2(-1, 1),
        new Vector2(-1, 0), new Vector2(-1, -1), new Vector2(0, -1), new Vector2(1, -1),
    };

    public void Reset()
    {
        release();

        if (null != GameManager.Instance && null != GameManager.Instance.GAMEUI)
        {
            GameManager.Instance.GAMEUI._shootAngle = Vector3.zero;
        }
    }

    void OnPress(bool pressed)
    {
        if (pressed)
        {
            isPressed = true;
            _offset = Vector2.zero;
            return;
        }

        release();

        if (null == InputManager.Instance || null == GameManager.Instance || null == GameManager.Instance.GAMEUI) return;

        stand();
    }

    void OnDrag(Vector2 delta)
    {
        if (!isPressed) return;

        _offset += delta;
        // Clamped so the thumb never leaves the pad: a drag of (170,0) with radius 85 becomes
        // (85,0).
        if (_offset.magnitude > _radius)
        {
            _offset = _offset.normalized * _radius;
        }

        _thumb.localPosition = new Vector3(_offset.x, _offset.y, 0f);

        // Inside the dead zone the previous direction is kept.
        if (_offset.magnitude < _deadZone)
        {
            return;
        }

        float angle = Mathf.Atan2(_offset.y, _offset.x) * Mathf.Rad2Deg;
        // Atan2 gives -180..180; adding 360 keeps the value positive and 22.5 centres each sector.
        // For example, (30,30) gives 45°, 427.5/45 = 9, and 9 % 8 = 1, so the sector is up-right.
        int dirIndex = (int)((angle + 360.0f + 22.5f) / 45.0f) % 8;

        // An unchanged sector does nothing more here; Update keeps moving.
        if (dirIndex == _dirIndex) return;

        _dirIndex = dirIndex;
        setShootDir();
        move();
    }

    void Update()
    {
        // 누르고 있는 동안 계속 이동 (착지, 피격 후에도).
        if (_isMoving)
        {
            move();
        }
    }

    void setShootDir()
    {
        if (null == GameManager.Instance || null == GameManager.Instance.GAMEUI) return;

        // 미사일은 _shootAngle 의 반대 방향으로 날아간다.
        Vector2 dir = DIRS[_dirIndex];
        GameManager.Instance.GAMEUI._shootDirIndex = SHOOT_DIR_INDEX[_dirIndex];
        GameManager.Instance.GAMEUI._shootAngle = new Vector3(-dir.x, -dir.y, 0f).normalized;
    }

    void move()
    {
        if (null == InputManager.Instance || null == GameManager.Instance || null == GameManager.Instance.GAMEUI) return;

        // _dirIndex is -1 only after release, which also clears _isMoving, so move is never
        // reached with -1.
        int shootDirIndex = SHOOT_DIR_INDEX[_dirIndex];

        if (0 == shootDirIndex || 4 == shootDirIndex || 6 == shootDirIndex)
        {
            _isMoving = true;
            InputManager.Instance.OnMoveLEFT();
        }
        else if (1 == shootDirIndex || 5 == shootDirIndex || 7 == shootDirIndex)
        {
            _isMoving = true;
            InputManager.Instance.OnMoveRIGHT();
        }
        else
        {
            // 위/아래는 조준만 한다.
            _isMoving = false;
            stand();
        }
    }

    // 쏘기 버튼을 누르고 있으면 제자리 쏘기, 아니면 멈춤.
    void stand()
    {
        if (GameManager.Instance.GAMEUI.GetIsPressed())
        {
            InputManager.Instance.OnClickShoot();
        }
        else
        {
            InputManager.Instance.OnReleaseINPUT();
        }
    }

    void release()
    {
        isPressed = false;
        _isMoving = false;
        _dirIndex = -1;
        _offset = Vector2.zero;
        _thumb.localPosition = Vector3.zero;
    }
}
