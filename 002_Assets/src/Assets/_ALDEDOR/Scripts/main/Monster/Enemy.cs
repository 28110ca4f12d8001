/*
 * A shared base for monsters and bosses. It loads stats, scale, attack-point bone offsets, hit
 * material and missile patterns from the data tables, and runs a small state machine that plays
 * Spine animations and handles death. Subclasses call Initialize, which runs reset to fetch the
 * skeleton, renderer and physics components, then call Reset with a character-table index. Each
 * frame they call lookAtHero, isHit and ShootMissile. Damage arrives through Hit, which starts a
 * blinking invincibility window, and through SetHp, which moves to DIE at zero or below. In DIE a
 * boss switches the game to SUCCESS, then to RESULT after its death animation; a monster defers to
 * the overridable setDie.
 */
using UnityEngine;
using System;
using Spine.Unity;

/// <summary>
///     부모(Monster/Boss): 보스가 몬스터를 소환해서 소환할 몬스터 인덱스를 알아야함
///         - 몬스터를 소환 가능한 보스만 몬스터를 소환하므로 부모에 소환 함수있음
/// </summary>
public class Enemy : MonoBehaviour 
{
    //===============================================
    //      오픈 멤버 변수
    //===============================================
    /// <summary>
    /// Base
    /// </summary>
    protected SkeletonAnimation _skeleton;
    /// <summary>
    /// Changed only through changeState, which runs the entry action of a state once per change.
    /// </summary>
    protected E_ENEMY_STATE _currentState;
    protected Rigidbody2D _rigidBody;
    protected byte _enemyType;      // 0:None, 1:Monster, 2:Boss
    /// <summary>
    /// Either 1 or -1. It mirrors the object through localScale.x and flips the x of attack-point
    /// offsets.
    /// </summary>
    protected float _currentDir;
    /// <summary>
    /// Written once per matching missile pattern in initializeMissilemanager, so it ends up holding
    /// the speed of the last match.
    /// </summary>
    private float _missileSpeed;

    /// <summary>
    /// 미사일
    /// </summary>
    protected Vector3 _shootPos;
    /// <summary>
    /// One position per attack_point bone counted on the skeleton. ShootMissile picks an entry with
    /// a 1-based table value.
    /// </summary>
    protected Vector3[] _bonePos;
    protected Vector3 _orgPos;                      // 초기 위치
    /// <summary>
    /// Taken from the first child of this object's parent and shared by all of this enemy's missile
    /// patterns.
    /// </summary>
    protected EnemyMissileManager _missileManager;

    /// <summary>
    /// Hit 컨트롤
    /// </summary>
    protected BoxCollider2D _boxCollider;
    protected MeshRenderer _meshRenderer;
    protected bool _isHit;
    /// <summary>
    /// Time since the last Hit, advanced by isHit. It drives both the blinking and the end of
    /// invincibility.
    /// </summary>
    protected float _hitDelayTimer;
    /// <summary>
    /// Invincibility length in seconds. The table stores it in tenths, so a value of 5 gives 0.5 s.
    /// </summary>
    protected float _hitInvincibleTimer;
    /// <summary>
    /// Called when invincibility ends. Hit replaces it only when given a non-null callback;
    /// otherwise the earlier one is kept.
    /// </summary>
    protected Action _OnCallbackEndInvincible;

    private byte _currEnemyDataIndex;
    /// <summary>
    /// Captured from the renderer in reset. It is put back whenever the hit blink stops or the
    /// state enters NONE or DIE.
    /// </summary>
    private Material _orgMaterial;
    private Material _hitMaterial;

    protected bool _isAlive;                
    /// <summary>
    /// Full HP from the table; base setDie refills _hp to it.
    /// </summary>
    protected float _orgHP;
    protected float _hp;
    protected byte _damage;

    /// <summary>
    /// The index passed to Initialize, forwarded to every missile manager call.
    /// </summary>
    protected int _monsterIndex;

    //===============================================
    //      프로텍티드 멤버 변수
    //===============================================
    protected ActionOrderManager _orderManager;

    //===============================================
    //      오픈 멤버 메소드
    //===============================================
    #region OPEN MEMBER METHOD

    /// <summary>
    /// SETTING DATA METHOD
    ///     Base   reset
    ///     Monster Summon
    ///     Boss when Boss state Changed Call Summon
    ///     
    ///     인덱스 0번은 몬스터 테이블에 존재하지 않아야함 - 몬스터 미소환 상태(숨어있음)
    ///     몬스터/보스 소환시 인덱스 1번 부터 소환
    ///     
    ///     reset으로 기초 정보 초기화;
    /// </summary>
    /// <returns></returns>
    public virtual void Initialize(int index)
    {
        // 00. 초기화
        reset(index);
    }

    public virtual byte GetEnemyType()
    {
        return _enemyType;
    }

    public virtual bool IsAlive()
    {
        return _isAlive;
    }

    public virtual float GetMAXHp()
    {
        return _orgHP;
    }

    public virtual float GetHp()
    {
        return _hp;
    }

    /// <summary>
    /// Hp 설정, 0 이하이면 사망 처리
    /// </summary>
    /// <param name="hp"></param>
    public virtual void SetHp(float hp)
    {
        // 결과 Hp Set
        _hp = hp;

        // 결과 Hp 0 이하이면 사망 상태로 변경
        if (_hp <= 0)
        {
            // changeState skips a repeat, so further SetHp calls at or below zero while already in
            // DIE do not re-run the death handling.
            changeState(E_ENEMY_STATE.DIE);
        }
    }

    public virtual byte GetDamage()
    {
        return _damage;
    }

    /// <summary>
    /// 미사일 매니저 박스 콜라이더 활성화 설정
    /// </summary>
    /// <param name="isEnable"></param>
    public virtual void MissileBoxColliderEnable(bool isEnable)
    {
        if (null != _missileManager)
        {
            _missileManager.SetBoxColliderEnable(isEnable);
        }
    }

    public virtual void EnemyBoxColliderEnable(bool isEnable)
    {
        if (null != _boxCollider)
        {
            _boxCollider.enabled = isEnable;
        }
    }

    /// <summary>
    /// Missile Hit 판정시 Hit 처리 함수
    /// </summary>
    public virtual void Hit(Action onCallbackInvincibleEnd)
    {
        if (null != onCallbackInvincibleEnd)
        {
            _OnCallbackEndInvincible = onCallbackInvincibleEnd;
        }

        // 효과음 추가
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("sfx_monster_damage", false, 1f);
        }

        // Only raises the flag. The blinking and the timer run in isHit, which the subclass must
        // call each frame.
        _isHit = true;
    }

    public virtual void Summon(Vector2 summonPos, Vector2 desinyPos)
    {
        // 몬스터인 경우 움직이며 생성됨
        // 보스인 경우 생성됨
    }

    #endregion OPEN MEMBER METHOD
    //===============================================
    //      프로텍티드 멤버 메소드
    //===============================================
    #region PROTECTED MEMBER METHOD
    protected virtual void summon()
    {
    }

    protected virtual void setDie()
    {
        // Puts the enemy back in its pre-summon shape: full HP, facing 1 and back at _orgPos. The
        // state then becomes NONE, which restores the mesh and turns the collider off.
        _isAlive = false;
        _hp = _orgHP;
        _currentDir = 1f;
        transform.localPosition = _orgPos;
            
        changeState(E_ENEMY_STATE.NONE);
    }

    /// <summary>
    /// Monster 행동 State 변경시 처리
    /// </summary>
    /// <param name="newState"></param>
    /// <returns></returns>
    protected virtual void onCallbackChangeState(E_ENEMY_STATE newState)
    {
        // 각 오버라이드 계층에서 부모에 Ordering 함수 콜함 
    }

    /// <summary>
    /// 유도 미사일이 따라갈 위치 반환
    /// </summary>
    /// <returns></returns>
    public virtual Vector3 GetfindTargetFollowMissilePos()
    {
        if (null == _missileManager)
        {
            // Vector3.zero stands for no target. It is returned when there is no missile manager
            // or the enemy is not alive, for example while gliding in or after death.
            return Vector3.zero;
        }

        if (false == _isAlive)
        {
            return Vector3.zero;
        }

        return _missileManager.GetfindTargetFollowMissilePos();
    }

    public virtual void EndOfGame()
    {
    }

    public virtual void ContinueActionOrder()
    {
    }
    #endregion PROTECTED MEMBER METHOD
    //===============================================
    //      OPEN METHOD FROM OTHER SCRIPT
    //===============================================
    #region OPEN METHOD FROM OTHER SCRIPT
    ///////////////////////////////
    //      GamManager 호출
    ///////////////////////////////
    // 몬스터 미사일 클리어
    public void ClearMissiles()
    {
        if (null != _missileManager)
        {
            // Does nothing until initializeMissilemanager has found a manager.
            _missileManager.ClearMissiles();
        }
    }
    #endregion OPEN METHOD FROM OTHER SCRIPT
    //===============================================
    //      OPEN METHOD FOR CHILD
    //===============================================
    #region OPEN METHOD FOR CHILD
    /// <summary>
    /// 적 데이터 인덱스로 능력치와 미사일 설정
    /// </summary>
    protected void Reset(byte currEnemyDataIndex)
    {
        // If the index is missing from the character table, every previously loaded stat, scale
        // and missile setup stays unchanged.
        if (false == LowData._characterLowData.DataInfoDic.ContainsKey(currEnemyDataIndex))
        {
            return;
        }
        _currEnemyDataIndex = currEnemyDataIndex;

        _enemyType = LowData._characterLowData.DataInfoDic[_currEnemyDataIndex].CharType_b;
        _hitInvincibleTimer = (LowData._characterLowData.DataInfoDic[_currEnemyDataIndex].InvincibleTime_b* 0.1f);
        _orgHP = LowData._characterLowData.DataInfoDic[_currEnemyDataIndex].Hp_i;
        _hp = _orgHP;
        _damage = LowData._characterLowData.DataInfoDic[_currEnemyDataIndex].Damage_b;

        // 몬스터 사이즈 DB에서 읽어오기
        if (2 == _enemyType)
        {
            // Type 2 uses the stage's boss scale, and any other type uses the monster scale. Only
            // the skeleton child is scaled, so flipEnemy's ±1 on the root object does not undo it.
            _skeleton.gameObject.transform.localScale = new Vector3(LowData._stageLowData.DataInfoDic[(byte)UtilitySetting.CURRENT_STAGE_INDEX].BossScale_s,
                LowData._stageLowData.DataInfoDic[(byte)UtilitySetting.CURRENT_STAGE_INDEX].BossScale_s,
                1f);
        }
        else
        {
            _skeleton.gameObject.transform.localScale = new Vector3(LowData._stageLowData.DataInfoDic[(byte)UtilitySetting.CURRENT_STAGE_INDEX].MonsterScale_s,
                LowData._stageLowData.DataInfoDic[(byte)UtilitySetting.CURRENT_STAGE_INDEX].MonsterScale_s,
                1f);
        }
        
        // The array length is the number of attack_point bones the skeleton manager counts; the
        // loop below fills in the positions by name.
        _bonePos = new Vector3[SkeletonAnimManager.Instance.FindShootPosCnt(_skeleton, "attack_point")];

        // The hit material is loaded by name from Resources/Material. reset keeps the original in
        // _orgMaterial.
        _hitMaterial = Resources.Load(string.Format("Material/{0}", LowData._characterLowData.DataInfoDic[_currEnemyDataIndex].EnemyHitMaterialName_c)) as Material;

        for (int ii = 0; ii < _bonePos.Length; ii++)
        {
            // Bone names are built 1-based: ii = 0 looks up attack_point01, ii = 1 attack_point02.
            string attackPointName = string.Format("attack_point0{0}", ii + 1);
            _bonePos[ii] = SkeletonAnimManager.Instance.FindSpineBonePos(_skeleton, attackPointName);
        }

        // Missile setup needs _currEnemyDataIndex and _enemyType, so it runs last.
        initializeMissilemanager();
    }


    /// <summary>
    /// 플레이어 방향을 계속 봄
    /// </summary>
    protected void lookAtHero()
    {
        if (GameManager.Instance != null && null != GameManager.Instance.HERO)
        {
            // Compares world x positions. An enemy right of the hero faces 1; otherwise, including
            // equal x, it faces -1.
            if (this.transform.position.x > GameManager.Instance.HERO.transform.position.x)
            {
                _currentDir = 1f;
                flipEnemy(_currentDir);
            }
            else
            {
                _currentDir = -1f;
                flipEnemy(_currentDir);
            }
        }
    }

    /// <summary>
    /// 지금까지 부모에서 보스 관리때문에 몬스터관리했던거 몬스터에서 따로 관리 하도록 변경
    /// </summary>
    /// <param name="currMissilePatternIndex"></param>
    /// <param name="currMissilePatternIndexMissileMaxCnt"></param>
    protected void ShootMissile(int currMissilePatternIndex, int currMissilePatternIndexMissileMaxCnt)
    {
        // AttackPoint_b is 1-based, so a value of 1 selects _bonePos[0]. A value of 0 gives -1,
        // which is logged and the shot is skipped.
        int index = LowData._missilePatternLowData.DataInfoDic[currMissilePatternIndex].AttackPoint_b - 1;

        if (index < 0)
        {
            Debug.LogError(" !!!!! ERROR CURRENT SHOOT POS INDEX : " + index);
            return;
        }
        _shootPos = transform.localPosition;
        // The offset's x is mirrored by the facing. At local (100, 50) with bone offset (20, 10)
        // and facing -1, the shot starts at (80, 60).
        _shootPos.x += _currentDir * _bonePos[index].x;
        _shootPos.y += _bonePos[index].y;

        if (null != _missileManager)
        {
            // The aim point is the hero's local position at the moment of firing.
            Vector3 destPos = GameManager.Instance.HERO.transform.localPosition;
            int MR_Direction = LowData._missilePatternLowData.DataInfoDic[currMissilePatternIndex].Direction_b;

            // A FLY_SENJING pattern whose missile type is not NONE_LIVE fires an arched circle
            // volley sized by the pattern's MaxCnt_s. Every other combination fires a normal shot.
            // In both cases the table speed is multiplied by 100.
            if (MR_Direction == (int)LowData.MissilePatternLowData.E_MISSILE_PATTERN_DIRECTION.FLY_SENJING)
            {
                int MT_MissileType = LowData._missileLowData.DataInfoDic[LowData._missilePatternLowData.DataInfoDic[currMissilePatternIndex].MissileIndex_i].MissileType_b;

                if (MT_MissileType == (int)LowData.MissileLowData.E_LLOW_MISSILE_TYPE.NONE_LIVE)
                {
                    _missileManager.ShootMissile(_shootPos,
                        destPos,
                        currMissilePatternIndex,
                        _currentDir,
                        LowData._missileLowData.DataInfoDic[LowData._missilePatternLowData.DataInfoDic[currMissilePatternIndex].MissileIndex_i].MissileSpeed_i * 100,
                        _monsterIndex);
                }
                else
                {
                    _missileManager.ShootCircleArchMissile(_shootPos,
                        destPos,
                        currMissilePatternIndex,
                        _currentDir,
                        LowData._missileLowData.DataInfoDic[LowData._missilePatternLowData.DataInfoDic[currMissilePatternIndex].MissileIndex_i].MissileSpeed_i * 100,
                        LowData._missilePatternLowData.DataInfoDic[currMissilePatternIndex].MaxCnt_s,
                        _monsterIndex);
                }
            }
            else
            {
                _missileManager.ShootMissile(_shootPos,
                    destPos,
                    currMissilePatternIndex,
                    _currentDir,
                    LowData._missileLowData.DataInfoDic[LowData._missilePatternLowData.DataInfoDic[currMissilePatternIndex].MissileIndex_i].MissileSpeed_i * 100,
                    _monsterIndex);
            }
        }
    }

    protected void changeState(E_ENEMY_STATE newState)
    {
        // Re-entering the current state does nothing, so entry actions such as the death handling
        // run once per change.
        if (_currentState == newState)
        {
            return;
        }

        _currentState = newState;
        activeStateAction();
    }

    /// <summary>
    ///     피격 무적 시간 동안 깜빡임 처리
    /// </summary>
    protected void isHit()
    {
        if (false == _isHit)
        {
            return;
        }

        // 타이머 업데이트
        _hitDelayTimer += Time.deltaTime * UtilitySetting.TimeScale;

        // 0.01초 마다 명멸 처리
        if (null != _meshRenderer)
        {
            // The material flips each time the timer crosses a hundredth of a second. At 0.013 s,
            // (int)1.3 is 1, which is odd, so the original shows; at 0.025 s the value is 2, so
            // the hit material shows.
            if ((int)(_hitDelayTimer * 100f) % 2 == 0)
            {
                _meshRenderer.material = _hitMaterial;
            }
            else
            {
                _meshRenderer.material = _orgMaterial;
            }
        }
        // 무적 시간이 지나면 원래 모양으로 출력
        if (_hitDelayTimer >= _hitInvincibleTimer)
        {
            // Once the timer reaches the invincibility length, the callback runs first, then the
            // collider is re-enabled and the material restored.
            if (null != _OnCallbackEndInvincible)
            {
                _OnCallbackEndInvincible();
            }

            resetHit();
            resetMeshRenderer();
        }
    }
    #endregion OPEN METHOD FOR CHILD

    //===============================================
    //      PRIVATE METHOD
    //===============================================
    #region PRIVATE METHOD
    /// <summary>
    ///     상태 변경에 따른 행동 처리
    /// </summary>
    private void activeStateAction()
    {
        switch (_currentState)
        {
            // NONE restores the mesh and turns the collider off. Only a boss is also deactivated
            // here.
            case E_ENEMY_STATE.NONE:
                resetMeshRenderer();
                EnemyBoxColliderEnable(false);

                if (2 == _enemyType)  // BOSS
                {
                    this.gameObject.SetActive(false);
                }
                break;

            case E_ENEMY_STATE.IDLE:
                playAnimationIdle();
                break;

            case E_ENEMY_STATE.MOVE:
                playAnimationMove();
                break;

            case E_ENEMY_STATE.ATTACK:
                // missile attack
                playAnimationAttack();
                break;

            case E_ENEMY_STATE.MOVEATTACK:
                // missile attack
                playAnimationAttack();
                break;

            case E_ENEMY_STATE.SUMMON:
                playAnimationIdle();
                break;
            // 안씀
            case E_ENEMY_STATE.DAMAGED:
                break;

            case E_ENEMY_STATE.DIE:
                // 보스
                resetMeshRenderer();
                resetHit();

                if (2 == _enemyType)  // BOSS
                {
                    if (null != SoundManager.Instance)
                    {
                        SoundManager.Instance.PlayEffectChannelSecond ("sfx_monster_boss_die", false, 1f);
                    }

                    // A boss death moves the game to SUCCESS right away, and to RESULT only when
                    // the non-looping die animation ends, through onCallbackEndBossDie.
                    GameManager.Instance.ChangeGameState(UtilitySetting.E_GAME_STATE.SUCCESS);
                    playAnimationDie();

                }
                // 몬스터
                else   // MONSTER
                {
                    if (null != SoundManager.Instance)
                    {
                        SoundManager.Instance.PlayEffectChannelSecond ("sfx_monster_die", false, 1f);
                    }
                    // Virtual, so a subclass can replace or postpone the base reset.
                    setDie();
                }
                break;
        }
    }

    /// <summary>
    /// 몬스터 미사일 매니저를 각 몬스터/보스 객체가 가지도록 수정
    /// 몬스터 미사일 매니저 초기화
    /// </summary>
    private void initializeMissilemanager()
    {
        if (null == LowData._missilePatternLowData.DataInfoDic)
        {
            return;
        }

        // The missile manager object is taken as the first child of this enemy's parent, so the
        // prefab hierarchy must keep it in that slot.
        var missileMng = transform.parent.transform.GetChild(0).gameObject;

        // Monster - SpeedCircle - MissileManager
        if (null != missileMng)
        {
            _missileManager = missileMng.GetComponent<EnemyMissileManager>();
        }

        // Patterns whose keys lie between start and end, both inclusive, are set up. With start 10
        // and end 12, keys 10, 11 and 12 are used.
        int startIndex = LowData._characterLowData.DataInfoDic[_currEnemyDataIndex].MissilePatternSTARTIndex_i;
        int endIndex = LowData._characterLowData.DataInfoDic[_currEnemyDataIndex].MissilePatternENDIndex_i;

        foreach (var item in LowData._missilePatternLowData.DataInfoDic)
        {
            if(startIndex > item.Key || endIndex < item.Key)
            {
                continue;
            }

            _missileSpeed = LowData._missileLowData.DataInfoDic[item.Value.MissileIndex_i].MissileSpeed_i * 100;

            // The prefab path is Prefabs/Missile/ followed by the missile's resource name. The
            // table's object size is scaled by 0.1 and its speed by 100.
            string resourcePath = string.Format("Prefabs/Missile/{0}", LowData._missileLowData.DataInfoDic[item.Value.MissileIndex_i].MissileResourcesName_c);

            // Boss and monster setup differ only in the host type passed to the manager.
            if (2 == _enemyType)  // BOSS
            {
                _missileManager.Initialize(missileMng.transform,
                          Resources.Load(resourcePath) as GameObject,
                          item.Value.Index_i,
                          item.Value.MaxCnt_s,
                          E_HOST_TYPE.BOSS,
                          _missileSpeed,
                          LowData._missileLowData.DataInfoDic[item.Value.MissileIndex_i].MissileObjSize_b * 0.1f,
                          _monsterIndex);

            }
            // 몬스터
            else   // MONSTER
            {
                _missileManager.Initialize(missileMng.transform,
                          Resources.Load(resourcePath) as GameObject,
                          item.Value.Index_i,
                          item.Value.MaxCnt_s,
                          E_HOST_TYPE.MONSTER,
                          _missileSpeed,
                          LowData._missileLowData.DataInfoDic[item.Value.MissileIndex_i].MissileObjSize_b * 0.1f,
                          _monsterIndex);
            }
        }
    }

    /// <summary>
    ///     컬리전 테스트
    /// </summary>
    /// <param name="collision"></param>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        for (int ii = 0; ii < collision.contacts.Length; ii++)
        {
            // 같은 태그의 충돌체는 히트 처리 제외
            if (false == collision.contacts[ii].collider.gameObject.CompareTag(this.gameObject.tag))
            {
                if (collision.contacts[ii].collider.gameObject.name.Contains("Missile") && GameManager.Instance != null)
                {
                    // A contact whose object name contains Missile is reported to the GameManager
                    // together with this enemy.
                    GameManager.Instance.SetEnemyHitByMissile(collision.contacts[ii].collider.gameObject.GetComponent<Missile>(), this);
                }

                // A contact whose name contains bottom stops the scan, so later contacts in this
                // collision are not checked.
                if (collision.contacts[ii].collider.gameObject.name.Contains("bottom"))
                {
                    // 바닥 떨어진경우 처리
                    break;
                }
            }
        }
    }

    // Spine Animation Action
    #region Spine Animation Action
    private void playAnimationIdle()
    {
        if (null != SkeletonAnimManager.Instance)
        {
            // Spine clips are addressed by number: 01 for idle, 02 for move, 03 for attack and 04
            // for die. All loop except die, and the playback speed follows Time.timeScale.
            SkeletonAnimManager.Instance.PlaySpineAnimation(_skeleton, "01", true, Time.timeScale, null);
        }
    }

    private void playAnimationMove()
    {
        if (null != SkeletonAnimManager.Instance)
        {
            SkeletonAnimManager.Instance.PlaySpineAnimation(_skeleton, "02", true, Time.timeScale, null);
        }
    }

    private void playAnimationAttack()
    {
        if (null != SkeletonAnimManager.Instance)
        {
            SkeletonAnimManager.Instance.PlaySpineAnimation(_skeleton, "03", true, Time.timeScale * 1f, null);
        }
    }

    private void playAnimationMoveAttack()
    {
    }

    private void playAnimationDie()
    {
        if (null != SkeletonAnimManager.Instance)
        {
            // 보스 경우 중보스/보스
            SkeletonAnimManager.Instance.PlaySpineAnimation(_skeleton, "04", false, Time.timeScale, onCallbackEndBossDie);
        }
    }
    #endregion Spine Animation Action

    private void onCallbackEndBossDie()
    {
        GameManager.Instance.ChangeGameState(UtilitySetting.E_GAME_STATE.RESULT);
    }

    private void flipEnemy(float dir)
    {
        // Replaces scale x with ±1 whatever it was before, keeping y and z.
        transform.localScale = new Vector3(dir, transform.localScale.y, transform.localScale.z);
    }

    private void resetHit()
    {
        // Ends the invincibility window and re-enables the collider.
        _isHit = false;
        _hitDelayTimer = 0f;
        EnemyBoxColliderEnable(true);
    }

    private void resetMeshRenderer()
    {
        if (null != _meshRenderer)
        {
            _meshRenderer.material = _orgMaterial;
            _meshRenderer.enabled = true;
        }
    }

    /// <summary>
    ///     초기 설정
    /// </summary>
    private void reset(int index)
    {
        // Runs before any component is fetched. The null checks in resetMeshRenderer and
        // EnemyBoxColliderEnable let the NONE entry action run while those references are still
        // null.
        changeState(E_ENEMY_STATE.NONE);
        // The Spine skeleton must be the first child.
        _skeleton = transform.GetChild(0).GetComponent<SkeletonAnimation>();       


        // 스프라이트 렌더 설정
        if (null != _skeleton)
        {
            _meshRenderer = _skeleton.GetComponent<MeshRenderer>();
            // Reading .material gives this renderer its own material instance, which is kept as
            // the look to restore after hit blinking.
            _orgMaterial = _meshRenderer.material;
        }

        _rigidBody = this.GetComponent<Rigidbody2D>();
        _boxCollider = this.GetComponent<BoxCollider2D>();

        _currentDir = 1f;
        // Cleared here; Reset later sets it from the character table.
        _currEnemyDataIndex = 0;
        _monsterIndex = index;
        resetMeshRenderer();
        resetHit();
    }
    #endregion PRIVATE METHOD
}
