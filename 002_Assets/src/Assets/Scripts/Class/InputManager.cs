/*
 * Turns on-screen button and pad events into state changes on the Hero attached to the same
 * object. Initialize must run first: it publishes the static Instance and finds the Hero. Every
 * handler except release also requires GameManager, its GAMEUI and the PLAY game state. Move
 * handlers first swing the shared aim index to the side being walked, then pick plain or shooting
 * movement depending on whether the shoot button is held. While jumping, shooting becomes a jump
 * attack.
 */
using UnityEngine;

/// <summary>
/// 화면 입력(패드/버튼)을 주인공 상태로 바꾼다.
///     - 주인공 오브젝트에 붙는다 (GameManager.loadHero).
///     - 조준 방향은 GAMEUI._shootDirIndex (0 L, 1 R, 2 U, 3 D, 4 LU, 5 RU, 6 LD, 7 RD).
/// </summary>
public class InputManager : MonoBehaviour
{
    public static InputManager Instance;

    Hero _hero;

    public void Initialize()
    {
        Instance = this;

        _hero = GetComponent<Hero>();
    }

    #region BUTTON INPUT
    // 입력 해제 : 공중이면 제자리 점프, 땅이면 IDLE.
    public void OnReleaseINPUT()
    {
        // Release skips the PLAY check, so it can settle the hero in any game state.
        if (null == _hero) return;

        if (isInTheAir())
        {
            _hero.ChangeMoveState(E_HERO_MOVE_STATE.JUMP_IDLE);
        }
        else
        {
            _hero.ChangeState(E_HERO_STATE.IDLE);
        }
    }

    // 제자리 쏘기.
    public void OnClickShoot()
    {
        if (!isPlayable()) return;

        // Pressing shoot in the air only sets the in-place jump move, with no attack.
        if (isInTheAir())
        {
            _hero.ChangeMoveState(E_HERO_MOVE_STATE.JUMP_IDLE);
            return;
        }

        _hero.ChangeState(E_HERO_STATE.ATTACK);
        // The cast assumes E_HERO_ATTACK_STATE values follow the same 0 to 7 order as the aim
        // index.
        _hero.ChangeAttackState((E_HERO_ATTACK_STATE)GameManager.Instance.GAMEUI._shootDirIndex);
    }

    public void OnClickJump()
    {
        if (!isPlayable()) return;

        _hero.ChangeState(E_HERO_STATE.JUMP);

        // A jump with no move input stays in place, while an existing move state carries into the
        // jump.
        if (E_HERO_MOVE_STATE.NONE == _hero.GetCurrentMoveSTATE())
        {
            _hero.ChangeMoveState(E_HERO_MOVE_STATE.JUMP_IDLE);
        }
    }

    public void OnJumpAttack()
    {
        if (!isPlayable()) return;

        if (E_HERO_STATE.JUMP == _hero.GetCurrentSTATE() || E_HERO_STATE.DOUBLEJUMP == _hero.GetCurrentSTATE())
        {
            _hero.ChangeState(E_HERO_STATE.JUMP_ATTACK);
        }
    }
    #endregion

    #region MOVE INPUT
    public void OnMoveLEFT()
    {
        if (!isPlayable()) return;

        setShootDirSide(true);

        // The index is already on the left side here, so 4 gives LU, 6 gives LD, and 0, 2 or 3
        // walk straight left.
        switch (GameManager.Instance.GAMEUI._shootDirIndex)
        {
            case 4:
                move(E_HERO_MOVE_STATE.MOVE_LU, E_HERO_MOVE_STATE.MOVE_ATTACK_LU);
                break;
            case 6:
                move(E_HERO_MOVE_STATE.MOVE_LD, E_HERO_MOVE_STATE.MOVE_ATTACK_LD);
                break;
            default:
                move(E_HERO_MOVE_STATE.MOVE_L, E_HERO_MOVE_STATE.MOVE_ATTACK_L);
                break;
        }
    }

    public void OnMoveRIGHT()
    {
        if (!isPlayable()) return;

        setShootDirSide(false);

        switch (GameManager.Instance.GAMEUI._shootDirIndex)
        {
            case 5:
                move(E_HERO_MOVE_STATE.MOVE_RU, E_HERO_MOVE_STATE.MOVE_ATTACK_RU);
                break;
            case 7:
                move(E_HERO_MOVE_STATE.MOVE_RD, E_HERO_MOVE_STATE.MOVE_ATTACK_RD);
                break;
            default:
                move(E_HERO_MOVE_STATE.MOVE_R, E_HERO_MOVE_STATE.MOVE_ATTACK_R);
                break;
        }
    }

    public void OnMoveAttackLEFT()
    {
        moveAttack(E_HERO_MOVE_STATE.MOVE_ATTACK_L);
    }

    public void OnMoveAttackRIGHT()
    {
        moveAttack(E_HERO_MOVE_STATE.MOVE_ATTACK_R);
    }

    public void OnMoveAttackLEFTUP()
    {
        moveAttack(E_HERO_MOVE_STATE.MOVE_ATTACK_LU);
    }

    public void OnMoveAttackLEFTDOWN()
    {
        moveAttack(E_HERO_MOVE_STATE.MOVE_ATTACK_LD);
    }

    public void OnMoveAttackRIGHTUP()
    {
        moveAttack(E_HERO_MOVE_STATE.MOVE_ATTACK_RU);
    }

    public void OnMoveAttackRIGHTDOWN()
    {
        moveAttack(E_HERO_MOVE_STATE.MOVE_ATTACK_RD);
    }
    #endregion

    // 쏘기 버튼을 누르고 있으면 이동하며 쏘기.
    void move(E_HERO_MOVE_STATE moveState, E_HERO_MOVE_STATE moveAttackState)
    {
        if (GameManager.Instance.GAMEUI.GetIsPressed())
        {
            moveAttack(moveAttackState);
        }
        else
        {
            _hero.ChangeMoveState(moveState);
        }
    }

    void moveAttack(E_HERO_MOVE_STATE moveAttackState)
    {
        if (!isPlayable()) return;

        // JUMP_ATTACK is excluded, so a hero already jump-attacking only changes move state.
        bool isJump = E_HERO_STATE.JUMP == _hero.GetCurrentSTATE() || E_HERO_STATE.DOUBLEJUMP == _hero.GetCurrentSTATE();

        _hero.ChangeMoveState(moveAttackState);

        // 공중에서는 점프 쏘기.
        if (isJump)
        {
            _hero.ChangeState(E_HERO_STATE.JUMP_ATTACK);
        }
    }

    // 이동 방향 쪽으로 조준 방향을 맞춘다. (위/아래 조준은 그대로)
    void setShootDirSide(bool isLeft)
    {
        GameUIPanel ui = GameManager.Instance.GAMEUI;

        // mirror swaps each left aim with its right twin (0 and 1, 4 and 5, 6 and 7) and keeps 2
        // and 3. Example: aiming 5 (RU) while pressing left gives index 4 (LU) and negates the
        // shot angle's x.
        int[] mirror = { 1, 0, 2, 3, 5, 4, 7, 6 };
        bool isLeftDir = (0 == ui._shootDirIndex || 4 == ui._shootDirIndex || 6 == ui._shootDirIndex);
        bool isRightDir = (1 == ui._shootDirIndex || 5 == ui._shootDirIndex || 7 == ui._shootDirIndex);

        if ((isLeft && isRightDir) || (!isLeft && isLeftDir))
        {
            ui._shootDirIndex = mirror[ui._shootDirIndex];
            ui._shootAngle = new Vector3(-ui._shootAngle.x, ui._shootAngle.y, ui._shootAngle.z);
        }
    }

    bool isInTheAir()
    {
        E_HERO_STATE state = _hero.GetCurrentSTATE();

        return E_HERO_STATE.JUMP == state || E_HERO_STATE.DOUBLEJUMP == state || E_HERO_STATE.JUMP_ATTACK == state;
    }

    bool isPlayable()
    {
        if (null == _hero) return false;

        if (null == GameManager.Instance || null == GameManager.Instance.GAMEUI) return false;

        return UtilitySetting.E_GAME_STATE.PLAY == GameManager.Instance.GetCurrentGameState();
    }
}
