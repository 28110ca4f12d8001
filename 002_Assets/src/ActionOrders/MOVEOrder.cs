/*
 * Moves an enemy each frame while the game is in PLAY and the order is running, either bouncing in
 * random directions inside a fixed box or travelling to DestnyPos. InitiateACTION picks the mode
 * from the three random flags, Update sends each frame to moveUpdate or moveDestinyPos, and
 * GetIsMovingDone reports arrival. DoneACTION clears the direction and the arrival flag for the
 * next run, and IsRandomMoving tells the random modes apart from the targeted one.
 */
using System;
using UnityEngine;

public class MOVEOrder : ActionOrderBase
{
    /// <summary>
    /// Target local position, used only when all three random flags are false.
    /// </summary>
    public Vector2 DestnyPos;
    public bool IsRandomMove;
    public bool IsRandomMoveX;
    public bool IsRandomMoveY;

    /// <summary>
    /// Current direction as an E_ENEMY_MOVE_STATE value; NONE leaves the object still in
    /// moveUpdate.
    /// </summary>
    int _moveDir;
    /// <summary>
    /// Set when moveDestinyPos snaps to the target; cleared only by reset(), which runs in
    /// Initialize and DoneACTION.
    /// </summary>
    bool _isMovingDone;
    Vector2 dir;

    public override void Initialize(float moveSpeed)
    {
        _type = E_ACTIONORDER_TYPE.MOVE;
        dir = Vector2.zero;
        base.Initialize(moveSpeed);

        reset();
    }

    public override void InitiateACTION()
    {
        base.InitiateACTION();

        // Flags are checked in priority order and the chosen one clears the others, so Update and
        // the edge handling see a single mode.
        if (IsRandomMove)
        {
            // warning!!!
            // need not to set dest pos. it will move random.
            DestnyPos = Vector2.zero;
            IsRandomMoveX = false;
            IsRandomMoveY = false;
            changeAllMoveDir();
        }
        else if (IsRandomMoveX)
        {
            IsRandomMove = false;
            IsRandomMoveY = false;
            changeXMoveDir();
        }
        else if (IsRandomMoveY)
        {
            IsRandomMove = false;
            IsRandomMoveX = false;
            changeYMoveDir();
        }
        else
        {
            // NOT NEED MOVE.
            _moveDir = (int)E_ENEMY_MOVE_STATE.NONE;
        }
    }

    /// <summary>
    /// Resetting here means a reused order starts with no direction and with _isMovingDone false.
    /// </summary>
    public override void DoneACTION()
    {
        base.DoneACTION();

        reset();
    }

    public bool GetIsMovingDone()
    {
        return _isMovingDone;
    }

    /// <summary>
    /// True for any of the three random modes; false means the order travels to DestnyPos.
    /// </summary>
    public bool IsRandomMoving()
    {
        if (IsRandomMove) return true;

        if (IsRandomMoveX || IsRandomMoveY) return true;

        return false;
    }

    /// <summary>
    /// cacluate update every time AFTER member value setup inside "InitiateACTION function"  for initiate.
    /// </summary>
    /// 
    void Update()
    {
        // Outside PLAY or before the order starts, the object stays where it is.
        if (GameManager.Instance.GetCurrentGameState() != UtilitySetting.E_GAME_STATE.PLAY) return;

        if (!_isDoing) return;

        if (IsRandomMove)
        {
            moveUpdate();
        }
        else if (IsRandomMoveX)
        {
            moveUpdate();
        }
        else if (IsRandomMoveY)
        {
            moveUpdate();
        }
        else
        {
            moveDestinyPos();
        }
    }

    /// <summary>
    /// Steps MoveSpeed units per second of unscaled deltaTime within x -570 to 570 and y -140 to
    /// 150, picking a new direction at an edge; straight moves re-pick within X or Y mode,
    /// diagonals only in full random mode.
    /// </summary>
    void moveUpdate()
    {
        Vector3 pos = transform.localPosition;
        switch ((E_ENEMY_MOVE_STATE)_moveDir)
        {
            case E_ENEMY_MOVE_STATE.NONE:
                break;
            case E_ENEMY_MOVE_STATE.MOVE_L:
                pos.x -= (Time.deltaTime * base.MoveSpeed);
                if (pos.x <= -570f)
                {
                    pos.x = -570f;

                    if (IsRandomMove)
                    {
                        changeAllMoveDir();
                    }
                    else if (IsRandomMoveX)
                    {
                        changeXMoveDir();
                    }
                }
                break;
            case E_ENEMY_MOVE_STATE.MOVE_R:
                pos.x += (Time.deltaTime * base.MoveSpeed);
                if (pos.x >= 570f)
                {
                    pos.x = 570f;

                    if (IsRandomMove)
                    {
                        changeAllMoveDir();
                    }
                    else if (IsRandomMoveX)
                    {
                        changeXMoveDir();
                    }
                }
                break;
            case E_ENEMY_MOVE_STATE.MOVE_UP:
                pos.y += (Time.deltaTime * base.MoveSpeed);
                if (pos.y >= 150f)
                {
                    pos.y = 150f;

                    if (IsRandomMove)
                    {
                        changeAllMoveDir();
                    }
                    else if (IsRandomMoveY)
                    {
                        changeYMoveDir();
                    }
                }
                break;
            case E_ENEMY_MOVE_STATE.MOVE_DOWN:
                pos.y -= (Time.deltaTime * base.MoveSpeed);
                if (pos.y <= -140f)
                {
                    pos.y = -140f;

                    if (IsRandomMove)
                    {
                        changeAllMoveDir();
                    }
                    else if (IsRandomMoveY)
                    {
                        changeYMoveDir();
                    }
                }
                break;

            case E_ENEMY_MOVE_STATE.MOVE_LU:
                pos.x -= (Time.deltaTime * base.MoveSpeed);
                pos.y += (Time.deltaTime * base.MoveSpeed);

                if (pos.x <= -570f)
                {
                    pos.x = -570f;

                    if (IsRandomMove)
                    {
                        changeAllMoveDir();
                    }
                }
                if (pos.y >= 150f)
                {
                    pos.y = 150f;

                    if (IsRandomMove)
                    {
                        changeAllMoveDir();
                    }
                }

                break;
            case E_ENEMY_MOVE_STATE.MOVE_RU:
                pos.x += (Time.deltaTime * base.MoveSpeed);
                pos.y += (Time.deltaTime * base.MoveSpeed);

                if (pos.x >= 570f)
                {
                    pos.x = 570f;

                    if (IsRandomMove)
                    {
                        changeAllMoveDir();
                    }
                }
                if (pos.y >= 150f)
                {
                    pos.y = 150f;

                    if (IsRandomMove)
                    {
                        changeAllMoveDir();
                    }
                }

                break;
            case E_ENEMY_MOVE_STATE.MOVE_LD:
                pos.x -= (Time.deltaTime * base.MoveSpeed);
                pos.y -= (Time.deltaTime * base.MoveSpeed);

                if (pos.x <= -570f)
                {
                    pos.x = -570f;

                    if (IsRandomMove)
                    {
                        changeAllMoveDir();
                    }
                }
                if (pos.y <= -140f)
                {
                    pos.y = -140f;

                    if (IsRandomMove)
                    {
                        changeAllMoveDir();
                    }
                }

                break;
            case E_ENEMY_MOVE_STATE.MOVE_RD:
                pos.x += (Time.deltaTime * base.MoveSpeed);
                pos.y -= (Time.deltaTime * base.MoveSpeed);

                if (pos.x >= 570f)
                {
                    pos.x = 570f;

                    if (IsRandomMove)
                    {
                        changeAllMoveDir();
                    }
                }
                if (pos.y <= -140f)
                {
                    pos.y = -140f;

                    if (IsRandomMove)
                    {
                        changeAllMoveDir();
                    }
                }

                break;
        }
        transform.localPosition = pos;
    }

    /// <summary>
    /// Steps toward DestnyPos at 0.8 × MoveSpeed per axis without passing it: with MoveSpeed 100
    /// and deltaTime 0.02, each step is 1.6 units. An axis already exactly on target is not moved,
    /// and y is left alone while it is within 0.2 of the target.
    /// </summary>
    void moveDestinyPos()
    {
        Vector3 pos = transform.localPosition;
        float distanceX = DestnyPos.x - pos.x;
        float distanceY = DestnyPos.y - pos.y;

        if (distanceX < 0)
        {
            pos.x = Mathf.Max(pos.x - (Time.deltaTime * (base.MoveSpeed * 0.8f)), DestnyPos.x);
        }
        if(distanceX > 0)
        {
            pos.x = Mathf.Min(pos.x + (Time.deltaTime * (base.MoveSpeed * 0.8f)), DestnyPos.x);
        }

        if (Mathf.Abs(distanceY) >= 0.2f)
        {
            if (distanceY < 0)
            {
                pos.y = Mathf.Max(pos.y - (Time.deltaTime * (base.MoveSpeed * 0.8f)), DestnyPos.y);
            }
            if (distanceY > 0)
            {
                pos.y = Mathf.Min(pos.y + (Time.deltaTime * (base.MoveSpeed * 0.8f)), DestnyPos.y);
            }
        }

        // The test uses the distances from before this step; within 1.5 units on both axes the
        // object snaps exactly to DestnyPos, z kept, and arrival is flagged.
        if (Mathf.Abs(distanceX) <= 1.5f && Mathf.Abs(distanceY) <= 1.5f)
        {
            transform.localPosition = new Vector3(DestnyPos.x, DestnyPos.y, pos.z);
            _isMovingDone = true;
        }
        else
        {
            transform.localPosition = pos;
        }
    }

    /// <summary>
    /// Int RandomRange excludes the upper bound, so this gives 1 to 8, the X version 1 or 2, and
    /// the Y version 3 or 4.
    /// </summary>
    void changeAllMoveDir()
    {
        _moveDir = UnityEngine.Random.RandomRange(1, 9);
    }

    void changeXMoveDir()
    {
        _moveDir = UnityEngine.Random.RandomRange(1, 3);
    }

    void changeYMoveDir()
    {
        _moveDir = UnityEngine.Random.RandomRange(3, 5);
    }

    /// <summary>
    /// Clears only the direction and arrival; DestnyPos and the random flags stay as they were set.
    /// </summary>
    void reset()
    {
        _moveDir = (int)E_ENEMY_MOVE_STATE.NONE;

        _isMovingDone = false;
    }
}
