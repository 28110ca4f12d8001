/*
 * Drives a regular enemy through its life. Initialize loads stats for the stage's monster from the
 * data tables, parks the object off-screen and inactive, and gathers its child action orders.
 * Summon then places it at a spawn point, and Update glides it toward a destination. On arrival it
 * becomes alive and hittable, and the action order manager starts; state changes come back through
 * onCallbackChangeState, so ATTACK and MOVEATTACK states fire missiles each frame. Death happens
 * in two steps: setDie counts the kill and shows the death sprite, and Update finishes the base
 * reset once that sprite reaches its fifth frame.
 */
using System;
using UnityEngine;

/// <summary>
/// Monster Monster Class
///     - Base 상속 처리
/// </summary>
public class Monster : Enemy
{
    /// <summary>
    /// _dieEffect
    ///          - 몬스터 사망 이펙트
    /// </summary>
    public GameObject _dieEffect;
    //===============================================
    //      PRIVATE MEMBER VARIABLE
    //===============================================
    private byte _currentEnemyDataIndex;
    /// <summary>
    /// True from Summon until the glide to _destinyPos ends. While it is set, Update runs only the
    /// movement and skips hit, facing and attack logic.
    /// </summary>
    private bool _isAppear;
    /// <summary>
    /// The sprite animation on _dieEffect, fetched by initiateDieEffect. Update reads its frame
    /// index to decide when the death effect is done.
    /// </summary>
    private UISpriteAnimation _sprAnim;
    /// <summary>
    /// The target of the entrance glide. Summon sets it, and the monster approaches it at 100 units
    /// per second on each axis.
    /// </summary>
    private Vector2 _destinyPos;
    //===============================================
    //      OVERRIDE PUBLIC MEMBER METHOD
    //===============================================
    #region OVERRIDE PUBLIC MEMBER METHOD
    /// <summary>
    /// 최초 한번 초기화
    /// 초기화 루틴
    ///     - 스테이지 데이터에서 몬스터 인덱스 획득
    ///     - 인덱스 넘기고 리셋
    /// </summary>
    /// <param name="index"></param>
    public override void Initialize(int index)
    {
        // The monster's character-table index comes from the current stage row, not from the index
        // argument, which is kept separately as the instance number.
        _currentEnemyDataIndex = LowData._stageLowData.DataInfoDic[(byte)UtilitySetting.CURRENT_STAGE_INDEX].MonsterIndex_b;

        // 인덱스 넘기고 리셋
        base.Initialize(index);
        // Must follow base.Initialize, because that call fetches the skeleton that Reset scales
        // and searches for attack-point bones.
        Reset(_currentEnemyDataIndex);

        this.transform.localScale = new Vector3(_currentDir, 1f, 1f);
        // Parks the monster at the screen-size corner value, in local units, until Summon moves it
        // to a spawn point.
        this.transform.localPosition = new Vector3(Screen.width, Screen.height, -1f);

        initiateDieEffect();

        _orderManager = new ActionOrderManager();
        // Fills the manager's order list from matching components on this object and its children.
        this.GetComponentsInChildren(_orderManager._orders);

        _isAppear = false;
        _isAlive = false;
        // Action delay and move speed come from the character row. Move speed is multiplied by 10,
        // so a table value of 3 reaches the manager as 30.
        _orderManager.Initialize(LowData._characterLowData.DataInfoDic[_currentEnemyDataIndex].ActionDelayTime_b, LowData._characterLowData.DataInfoDic[_currentEnemyDataIndex].MoveSpeed_s * 10);
        // Stays inactive, so Update does not run, until Summon reactivates it.
        gameObject.SetActive(false);
        changeState(E_ENEMY_STATE.NONE);
    }

    public override byte GetEnemyType()
    {  
        return base.GetEnemyType();
    }

    public override bool IsAlive()
    {
        return base.IsAlive();
    }

    public override byte GetDamage()
    {
        return base.GetDamage();
    }

    public override float GetHp()
    {
        return base.GetHp();
    }

    public override void SetHp(float hp)
    {
        base.SetHp(hp);
    }

    public override void MissileBoxColliderEnable(bool isEnable)
    {
        base.MissileBoxColliderEnable(isEnable);
    }

    public override void EnemyBoxColliderEnable(bool isEnable)
    {
        base.EnemyBoxColliderEnable(isEnable);
    }

    public override void Hit(Action onCallbackInvincibleEnd)
    {
        base.Hit(onCallbackInvincibleEnd);
    }

    public override void Summon(Vector2 summonPos, Vector2 desinyPos)
    {
        // Reactivating lets Update run again. The collider stays off and _isAlive stays false
        // until updateAppear reports arrival, so the monster cannot be hit while gliding in.
        this.gameObject.SetActive(true);
        EnemyBoxColliderEnable(false);
        _isAlive = false;

        _isAppear = true;
        _destinyPos = desinyPos;

        // _orgPos is also where base.setDie puts the monster back after death.
        _orgPos = summonPos;


        _currentDir = 1f;

        transform.localPosition = new Vector3(_orgPos.x, _orgPos.y, -1f);

        // Rewinds the death sprite to frame 0 and hides it, so a re-summoned monster does not
        // finish a stale death effect in Update.
        initiateDieEffect();
    }
    #endregion OVERRIDE METHOD
    //===============================================
    //      OVERRIDE PROTECTED MEMBER METHOD
    //===============================================
    #region OVERRIDE PROTECTED MEMBER METHOD
    /// <summary>
    /// 몬스터 사망 처리 및 몬스터 클리어 카운트 증가
    /// </summary>
    protected override void setDie()
    {
        // 몬스터 클리어 카운트 증가
        UtilitySetting.MonsterClearCnt++;
        // The collider goes off at once, so no more hits register while the death sprite plays.
        // The base reset of HP and position waits for Update.
        EnemyBoxColliderEnable(false);
        if (null != _dieEffect)
        {

            // Hides the Spine mesh so only the death effect shows. resetMeshRenderer turns it back
            // on when the state later returns to NONE.
            if (null != _meshRenderer)
                _meshRenderer.enabled = false;
            _dieEffect.SetActive(true);
        }
    }

    /// <summary>
    /// Monster 행동 State 변경시 처리
    /// </summary>
    /// <param name="newState"></param>
    /// <returns></returns>
    protected override void onCallbackChangeState(E_ENEMY_STATE newState)
    {
        // Action orders report state changes here. changeState ignores a repeat of the current
        // state and otherwise starts the matching animation.
        changeState(newState);
    }
    #endregion OVERRIDE 
    //===============================================
    //      OVERRIDE METHOD FROM OTHER SCRIPT
    //===============================================
    #region OVERRIDE METHOD FROM OTHER SCRIPT
    ///////////////////////////////
    //      GamManager 호출
    ///////////////////////////////
    /// <summary>
    /// 게임 종료시 행동 순서 중단
    /// </summary>
    public override void EndOfGame()
    {
        if (_orderManager != null)
        {
            // Stops the action order sequence; ContinueActionOrder resumes it.
            _orderManager.AbandondActionOrder();
        }
    }

    public override void ContinueActionOrder()
    {
        if (_orderManager != null)
        {
            _orderManager.ReStartActionOrder();
        }
    }

    public override Vector3 GetfindTargetFollowMissilePos()
    {
        return base.GetfindTargetFollowMissilePos();
    }

    #endregion OVERRIDE METHOD FROM OTHER SCRIPT
    //===============================================
    //      PUBLIC METHOD
    //===============================================
    #region PUBLIC METHOD
    public bool IsAppearing()
    {
        return _isAppear;
    }
    #endregion PUBLIC METHOD

    //===============================================
    //      UNITY FUNCTION
    //===============================================
    #region UNITY FUNCTION
    // Update is called once per frame
    private void Update()
    {
        // Runs before the game-state check, so a death effect still completes when the game is not
        // in PLAY. A frame index of 4 or more means the fifth frame has been reached. The orders
        // then stop, and base.setDie restores HP, facing and position and returns the state to
        // NONE.
        if (null != _dieEffect && _dieEffect.activeSelf && _sprAnim.frameIndex >= 4)
        {
            if (_orderManager != null)
            {
                _orderManager.AbandondActionOrder();
            }
            _dieEffect.SetActive(false);
            base.setDie();
        }

        // Outside PLAY there is no movement, hit blinking or attacking. With no GameManager
        // instance, the update goes on.
        if (GameManager.Instance != null && GameManager.Instance.GetCurrentGameState() != UtilitySetting.E_GAME_STATE.PLAY)
        {
            return;
        }

        // While gliding in, nothing else updates, not even facing the hero.
        if (true == _isAppear)
        {
            updateAppear();
            return;
        }

        if (false == _isAlive)
        {
            return;
        }


        if (_orderManager != null)
        {
            // Advances the action orders, then runs facing, hit blinking and shooting for the
            // current state.
            _orderManager.Update();
        }
        updateMonsterAction();
    }
    #endregion UNITY FUNCTION

    //===============================================
    //      MY MEMBER METHOD
    //===============================================
    #region MY MEMBER METHOD
    private void updateMonsterAction()
    {
        // Facing is refreshed every frame. isHit advances the hit blink and the invincibility
        // timer before any shot is fired.
        lookAtHero();
        isHit();
        switch (_currentState)
        {
            case E_ENEMY_STATE.IDLE:
                break;

            case E_ENEMY_STATE.MOVE:
                break;

            case E_ENEMY_STATE.ATTACK:
                // Only ATTACK and MOVEATTACK do per-frame work here; changeState starts their
                // animations once.
                updateMonsterShoot();
                break;

            case E_ENEMY_STATE.MOVEATTACK:
                updateMonsterShoot();
                break;

            case E_ENEMY_STATE.SUMMON:
                break;
        }
    }

    /// <summary>
    /// 지금까지 부모에서 보스 관리때문에 몬스터관리했던거 몬스터에서 따로 관리 하도록 변경
    /// </summary>
    private void updateMonsterShoot()
    {
        if (_orderManager == null)
        {
            return;
        }

        // The current order's own type decides which cast is used, whatever _currentState holds.
        if (_orderManager.GetCurrentActionOrder()._type == E_ACTIONORDER_TYPE.ATTACK)
        {
            ATTACKOrder attack = (ATTACKOrder)_orderManager.GetCurrentActionOrder();
            // A shot goes out only on frames where the order reports that it is shooting now,
            // using the missile pattern it currently points at.
            if (null != attack && attack.GetIsCurrShootNow())
            {
                ShootMissile(attack.GetCurrentMissilePatternIndex(), attack.GetCurrentMissilePatternIndexMissileMaxCnt());
            }
        }
        else if (_orderManager.GetCurrentActionOrder()._type == E_ACTIONORDER_TYPE.MOVEATTACK)
        {
            MOVEATTACKOrder moveAttack = (MOVEATTACKOrder)_orderManager.GetCurrentActionOrder();
            if (null != moveAttack && moveAttack.GetIsCurrShootNow())
            {
                ShootMissile(moveAttack.GetCurrentMissilePatternIndex(), moveAttack.GetCurrentMissilePatternIndexMissileMaxCnt());
            }
        }
    }

    /// <summary>
    /// 등장 처리
    /// </summary>
    private void updateAppear()
    {
        // Each axis moves at 100 units per second toward _destinyPos and is clamped so it never
        // overshoots. x and y finish independently, so the path can bend.
        Vector3 position = transform.localPosition;
        // 도착 지점과의 차이 값
        float destinyDirX = _destinyPos.x - position.x;
        // Both differences are taken before this frame's step, so the arrival test below uses the
        // previous position.
        float destinyDirY = _destinyPos.y - position.y;
        // 이동 2방향 처리
        if (_destinyPos.x > position.x)
        {
            position.x = Mathf.Min(position.x + Time.deltaTime * 100, _destinyPos.x);
        }
        else
        {
            position.x = Mathf.Max(position.x - Time.deltaTime * 100, _destinyPos.x);
        }
        if (_destinyPos.y > position.y)
        {
            position.y = Mathf.Min(position.y + Time.deltaTime * 100, _destinyPos.y);
        }
        else
        {
            position.y = Mathf.Max(position.y - Time.deltaTime * 100, _destinyPos.y);
        }

        // 이동 체크
        if (Mathf.Abs(destinyDirX) <= 1.5f && Mathf.Abs(destinyDirY) <= 1.5f)
        {
            // 이동 완료 했으면 도착 지점으로 고정
            transform.localPosition = new Vector3(_destinyPos.x, _destinyPos.y, position.z);
            // Arrival needs both pre-step gaps within 1.5 units. With a target x of 200 and x at
            // 199, the gap is 1, so the monster is snapped into place. Only then does it become
            // alive and hittable, and the orders start with onCallbackChangeState as their
            // callback.
            _isAlive = true;
            _isAppear = false;
            EnemyBoxColliderEnable(true);
            if (_orderManager != null)
            {
                _orderManager.InitiateActionOrder(onCallbackChangeState);
            }
        }
        else
        {
            transform.localPosition = position;
        }
    }
    // 몬스터 사망 파티클 애니메이션 초기화
    private void initiateDieEffect()
    {
        if (null != _dieEffect)
        {
            // The death effect object must carry a UISpriteAnimation, since _sprAnim is what
            // Update polls.
            _sprAnim = _dieEffect.GetComponent<UISpriteAnimation>();
            _sprAnim.frameIndex = 0;
            _dieEffect.SetActive(false);
        }
    }
    #endregion MY MEMBER METHOD

}
