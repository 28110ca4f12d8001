/*
 * Drives the player character of a game scene: each frame it reads the arrow, X, Z and C keys and
 * turns them into a body state (idle, move, jump, attack, dash, damaged, die), a separate
 * directional move state and an aim state, then moves the transform along x within ±570 local
 * units. Every transition goes through changeState, changeMoveState or changeAttackState, which
 * skip repeats and then run an active*Action switch that plays a Spine animation, a sound or an
 * effect. Move-state actions call changeState themselves, so the two axes drive each other. Stats
 * come from LowData tables and user data in reset(), and missiles go out through a
 * HeroMissileManager found on the parent's first child. Damage arrives through collision
 * callbacks, GameManager and Hit(), which opens a timed, blinking invincibility window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

/// <summary>
/// Until reset() has run, _isAlive keeps its default of false, so every request through changeState
/// is ignored; Initialize is what brings the hero into play.
/// </summary>
public class Hero : MonoBehaviour
{
    
    
    /// <summary>
    /// Spine skeleton that every animation call targets. Its MeshRenderer material is swapped for
    /// the hit blink, and its transform, not the hero root, takes the stage's HeroScale_s, which
    /// leaves the root's x scale free for flipping.
    /// </summary>
    public SkeletonAnimation     _skeleton;
    /// <summary>
    /// Landing effect object. reset() caches its UISpriteAnimation, SetLanding turns it on from
    /// frame 0, and Update turns it off again once that animation reaches frame 5.
    /// </summary>
    public GameObject            _landingEffect;
    /// <summary>
    /// Dash effect object, shown when DASH is entered and hidden by Update once its
    /// UISpriteAnimation reaches frame 4.
    /// </summary>
    public GameObject        _dashEffect; 

    /// <summary>
    /// Body state. Only changeState writes it, and once it is DIE it stays DIE until Rebirth or
    /// reset() sets _isAlive again.
    /// </summary>
    private E_HERO_STATE         _currentState = E_HERO_STATE.NONE;
    private E_HERO_STATE         _prevState = E_HERO_STATE.NONE;
    /// <summary>
    /// Directional move state chosen from the arrow keys. activeMoveStateAction turns it into
    /// _currentMoveDir and a run animation, and updateHeroAction reads it to decide which way
    /// move() pushes.
    /// </summary>
    private E_HERO_MOVE_STATE    _currentMoveState = E_HERO_MOVE_STATE.NONE;
    /// <summary>
    /// Aim pose. changeAttackState only plays an animation when this value changes, so resetShoot
    /// clearing it to NONE is what lets the same aim play again on the next attack.
    /// </summary>
    private E_HERO_ATTACK_STATE  _currentAttackState = E_HERO_ATTACK_STATE.NONE;
    private Rigidbody2D          _rigidBody;
    /// <summary>
    /// Found on the parent's first child by initializeMissilemanager; every missile call is
    /// null-guarded on it.
    /// </summary>
    private HeroMissileManager   _missileManager;

    private float                _moveSpeed;
    /// <summary>
    /// Travel and facing sign. reset() sets it to 1 and each directional move state sets it to 1 or
    /// -1. It becomes the root's x scale through flipHero, picks the dash side and scales the
    /// muzzle offsets.
    /// </summary>
    private float                _currentMoveDir;
    private float                _missileSpeed;
    /// <summary>
    /// Seconds between shots. reset() derives it as the delay stat times 0.1, so a stat of 3 gives
    /// 0.3 s.
    /// </summary>
    private float                _missileDelayLimitTimer = 0;
    /// <summary>
    /// Force added on each jump, JumpPower_s times 10.
    /// </summary>
    private float                _jumpPower;
    /// <summary>
    /// Seconds counted since the last shot, and zero has a meaning of its own. shootMissile fires
    /// an immediate shot only when this is exactly 0, and the cooldown block in updateHeroAction
    /// only counts while it is nonzero.
    /// </summary>
    private float                _missileShootTimer = 0;
    /// <summary>
    /// Length of the invincibility window in seconds, InvincibleTime_b times 0.1, so 15 gives 1.5
    /// s.
    /// </summary>
    private float                _hitInvincibleTimer;
    /// <summary>
    /// Time elapsed in the current invincibility window; resetHit sets it back to 0.
    /// </summary>
    private float                _hitDelayTimer;
    /// <summary>
    /// Distance along x that the hero is pushed back on Hit, HitRebound_b times 0.1.
    /// </summary>
    private float                _hitReboundForce;
    /// <summary>
    /// False after death. While it is false, changeState and DamageJump do nothing and SetLanding
    /// skips the landing effect.
    /// </summary>
    private bool                 _isAlive;
    /// <summary>
    /// Heart count that a full Rebirth restores and that GetMAXHeartCnt reports.
    /// </summary>
    private int                  _orgHeartCnt;
    private int                  _heartCnt;
    private float                _damage;
    /// <summary>
    /// Jumps left before the next landing. resetJump sets it to 2, a first jump takes it to 1 and a
    /// double jump takes it to 0.
    /// </summary>
    private float                _jumpCnt;
    /// <summary>
    /// True while the trigger counts as held or still cooling down. shootMissile fires its
    /// immediate shot only on the change from false to true.
    /// </summary>
    private bool                 _isShoot = false;
    /// <summary>
    /// Muzzle position, rebuilt on every shootMissile call from the local position plus a
    /// per-direction offset.
    /// </summary>
    private Vector3              _shootPos;
    /// <summary>
    /// True during the invincibility window opened by Hit or Rebirth. While it is set, collisions
    /// don't report hits and isHit() blinks the material.
    /// </summary>
    private bool                 _isHit = false;
    private Material             _orgMaterial;
    private Material             _hitMaterial;
    private MeshRenderer         _meshRenderer;
    /// <summary>
    /// Run when the invincibility window ends. Hit only replaces it with non-null values, so a
    /// later Hit(null) runs the previously stored callback again.
    /// </summary>
    private System.Action        _OnCallbackEndInvincible;
    private BoxCollider2D        _boxCollider;
    /// <summary>
    /// Cached in reset(); Update polls its frameIndex to know when the landing effect has finished.
    /// </summary>
    private UISpriteAnimation _landingSprAnim;
    private UISpriteAnimation _dashSprAnim;

    /// <summary>
    /// Seconds spent in the current dash; dash() compares it against _limitDahsTimer.
    /// </summary>
    private float                _dashTimer;
    /// <summary>
    /// Dash length in seconds. It is 0.1 and is set again each time DASH is entered.
    /// </summary>
    private float                _limitDahsTimer;
    /// <summary>
    /// Dashes since the last reset or Rebirth. It only counts while NativeManager.Instance exists.
    /// </summary>
    private int                  _dashCnt = 0;

    /// <summary>
    /// The order matters. reset() fills _missileSpeed and sets _isAlive, initializeMissilemanager
    /// hands that speed to the missile manager, and only after that can changeState(IDLE) take
    /// effect, since it is ignored while _isAlive is false.
    /// </summary>
    public void Initialize()
    {
        reset();
        initializeMissilemanager();
        changeState(E_HERO_STATE.IDLE);
    }

    /// <summary>
    /// These public entries run the private transitions unchanged, so callers get the same guards:
    /// nothing happens while dead, a JUMP request turns into DOUBLEJUMP in mid-jump, and a request
    /// for the current state is ignored.
    /// </summary>
    public void ChangeState(E_HERO_STATE newState)
    {
        changeState(newState);
    }

    public void ChangeMoveState(E_HERO_MOVE_STATE newState)
    {
        changeMoveState(newState);
    }

    public void ChangeAttackState(E_HERO_ATTACK_STATE newState)
    {
        changeAttackState(newState);
    }

    /// <summary>
    /// Starts damage. The hero is pushed against its move direction, clamped to ±570 and put in
    /// DAMAGED. Setting _isHit here makes isHit() start the blink and the timer on the next PLAY
    /// frame, and the end of that window returns the hero to IDLE. Example: with _currentMoveDir 1
    /// and _hitReboundForce 5, x goes from 200 to 195.
    /// </summary>
    public void Hit(System.Action onCallbackInvincibleEnd)
    {
        if (null != onCallbackInvincibleEnd)
        {
            _OnCallbackEndInvincible = onCallbackInvincibleEnd;
        }

        _isHit = true;
        // Vibration depends only on the player's option setting.
        if (DataManager.Instance._optionSetting.GetEnableVibrate())
        {
            Handheld.Vibrate();
        }
        
        Vector3 tmpPos = this.transform.localPosition;               
        tmpPos.x -= (_currentMoveDir * _hitReboundForce);
        this.transform.localPosition = tmpPos;         
        checkLimitPos();

        changeState(E_HERO_STATE.DAMAGED);
    }

    public void MissileBoxColliderEnable(bool isEnable)
    {
        if (null != _missileManager)
        {
            _missileManager.SetBoxColliderEnable(isEnable);
        }
    }

    public E_HERO_STATE GetCurrentSTATE()
    {
        return _currentState;
    }

    public E_HERO_MOVE_STATE GetCurrentMoveSTATE()
    {
        return _currentMoveState;
    }

    public float GetCurrentMoveDir()
    {
        return _currentMoveDir;
    }

    /// <summary>
    /// No clamp is applied. A count of 0 or below requests DIE, which changeState ignores if the
    /// hero is already dead.
    /// </summary>
    public void SetHeartCnt(int heartCnt)
    {
        _heartCnt = heartCnt;

        if (0 >= _heartCnt)
        {
            ChangeState(E_HERO_STATE.DIE);
        }
    }

    public int GetHeartCnt()
    {
        return _heartCnt;
    }

    public int GetMAXHeartCnt()
    {
        return _orgHeartCnt;
    }

    public float GetDamage()
    {
        return _damage;
    }

    public void ResetShoot()
    {
        resetShoot();
    }

    /// <summary>
    /// Puts the original material back in case a hit blink was mid-cycle, and hides the landing
    /// effect. StageFailReset below does exactly the same.
    /// </summary>
    public void StageClearReset()
    {
        resetMeshRenderer();
        if (null != _landingEffect)
        {
            _landingEffect.SetActive(false);
        }
    }

    public void StageFailReset()
    {
        resetMeshRenderer();
        if (null != _landingEffect)
        {
            _landingEffect.SetActive(false);
        }
    }
    // 대쉬(0 = 왼쪽, 1 = 오른쪽)
    public void Dash(int type)
    {
        // Entering DASH does all the setup in activeStateAction. The side is read from
        // _currentMoveDir on each frame by updateHeroAction's DASH case.
        changeState(E_HERO_STATE.DASH);
    }

    public void ClearMissiles()
    {
        if (null != _missileManager)
        {
            _missileManager.ClearMissiles();
        }
    }

    /// <summary>
    /// Gives a small upward push (200 with ForceMode2D.Force) and refills the jump count, so both
    /// jumps are available again in the air. It is ignored once the hero is dead.
    /// </summary>
    public void DamageJump()
    {
        if (false == _isAlive)
        {
            return;
        }
        if (null != _rigidBody)
        {            
            _rigidBody.AddForce(Vector2.up * 200, ForceMode2D.Force);
        }
        resetJump();
    }

    /// <summary>
    /// Called on ground contact with a UtilitySetting.E_LANDING value passed as an int. Jumps are
    /// refilled for every type, but STAY stops there, so standing on the ground does not replay the
    /// sound, the effect or the state change.
    /// </summary>
    public void SetLanding(int type)
    {
        resetJump();

        if ((int)UtilitySetting.E_LANDING.STAY == type)
        {
            return;
        }        

        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("sfx_character_land", false, 1f);
        }        

        if (null != _landingEffect)
        {
            // The effect only starts while alive, during PLAY, and when it is not already showing,
            // so repeated landings don't restart it mid-animation.
            if ((true == _isAlive) && (UtilitySetting.E_GAME_STATE.PLAY == GameManager.Instance.GetCurrentGameState()) && (false == _landingEffect.activeSelf))
            {
                _landingSprAnim.frameIndex = 0;
                _landingEffect.SetActive(true);
            }
        }

        if (null != _rigidBody)
        {
            _rigidBody.WakeUp();
        }

        // The new state follows the held direction. Plain left or right resumes MOVE, left or
        // right with attack resumes MOVEATTACK, and anything else lands in IDLE, including the
        // diagonal move states. IDLE also clears the move state.
        if (E_HERO_STATE.DIE != _currentState)
        {
            if (E_HERO_MOVE_STATE.MOVE_L == _currentMoveState || E_HERO_MOVE_STATE.MOVE_R == _currentMoveState)
            {
                changeState(E_HERO_STATE.MOVE);
            }
            else if (E_HERO_MOVE_STATE.MOVE_ATTACK_L == _currentMoveState || E_HERO_MOVE_STATE.MOVE_ATTACK_R == _currentMoveState)
            {
                changeState(E_HERO_STATE.MOVEATTACK);
            }
            else
            {
                changeState(E_HERO_STATE.IDLE);
            }
        }
    }

    /// <summary>
    /// Reads the stats again and puts the hero back at x -500 in state NONE. Unlike Initialize, it
    /// neither rebuilds the missile manager nor enters IDLE.
    /// </summary>
    public void Reset()
    {
        resetShoot();
        reset();
    }

    /// <summary>
    /// A rebirthType of 0 restores full hearts and any other value gives 1 heart. SetHeartCnt runs
    /// while _isAlive is still false, so its DIE request could not take effect. _isAlive must be
    /// set before changeState(IDLE) below, and that IDLE is how the state leaves DIE.
    /// </summary>
    public void Rebirth(int rebirthType)
    {
        if (0 == rebirthType)
        {
            this.SetHeartCnt(_orgHeartCnt);
        }
        else
        {
            this.SetHeartCnt(1);
        }
        _isAlive = true;
        _dashCnt = 0;
        resetJump(); 
        resetHit();
        resetShoot();
        // Set after resetHit, so the revived hero starts a fresh invincibility window from 0 that
        // blinks and ends in IDLE, as after a normal hit.
        _isHit = true;
        changeState(E_HERO_STATE.IDLE);
        changeMoveState(E_HERO_MOVE_STATE.NONE);     
    }

    /// <summary>
    /// True from Hit or Rebirth until isHit() ends the invincibility window.
    /// </summary>
    public bool GetHit()
    {
        return _isHit;
    }

    /// <summary>
    /// The effect cleanup runs before the PLAY check, so the landing and dash effects still finish
    /// when the game is not in PLAY. Keyboard input and per-state actions only run during PLAY.
    /// </summary>
    private void Update()
    {
        if (null == GameManager.Instance)
        {
            return;
        }

        // 착지 이펙트 끄기
        if ((null != _landingEffect) && (true == _landingEffect.activeSelf))
        {
            // Frame 5 is where the landing animation is cut off. Resetting frameIndex to 0 lets
            // SetLanding start it from the top next time.
            if (5 <= _landingSprAnim.frameIndex)
            {
                _landingSprAnim.frameIndex = 0;
                _landingEffect.SetActive(false);
            }
        }

        // 대쉬 이펙트 끄기
        if ((null != _dashEffect) && (true == _dashEffect.activeSelf))
        {
            if (4 <= _dashSprAnim.frameIndex)
            {
                _dashSprAnim.frameIndex = 0;
                _dashEffect.SetActive(false);

                // When the dash effect ends while a plain left or right move is held, the state
                // goes back to MOVE through GameManager's HERO reference.
                if (E_HERO_MOVE_STATE.MOVE_L == GameManager.Instance.HERO.GetCurrentMoveSTATE() 
                    || E_HERO_MOVE_STATE.MOVE_R == GameManager.Instance.HERO.GetCurrentMoveSTATE())
                {
                    GameManager.Instance.HERO.ChangeState(E_HERO_STATE.MOVE);
                }
            }
        }        

        // Everything below, including movement, shooting and the invincibility timer, pauses
        // outside PLAY.
        if (null != GameManager.Instance && UtilitySetting.E_GAME_STATE.PLAY != GameManager.Instance.GetCurrentGameState())
        {
            return;
        }

        // X on its own starts ATTACK only from IDLE with no move state. With an arrow held, the
        // branches below pick a MOVE_ATTACK move state instead.
        if (Input.GetKey(KeyCode.X) && E_HERO_MOVE_STATE.NONE == _currentMoveState && _currentState == E_HERO_STATE.IDLE)
        {
            changeState(E_HERO_STATE.ATTACK);
        }
        // Held keys request their move state on every frame, and changeMoveState ignores repeats.
        // When both arrows are held, the left branch runs last, so its move state is the one that
        // stands at the end of the frame.
        if (Input.GetKey(KeyCode.RightArrow))
        {
            if (Input.GetKey(KeyCode.X))
            {
                changeMoveState(E_HERO_MOVE_STATE.MOVE_ATTACK_R);
            }
            else
            {
                changeMoveState(E_HERO_MOVE_STATE.MOVE_R);
            }
        }

        if (Input.GetKey(KeyCode.LeftArrow))
        {
            if (Input.GetKey(KeyCode.X))
            {
                changeMoveState(E_HERO_MOVE_STATE.MOVE_ATTACK_L);
            }
            else
            {
                changeMoveState(E_HERO_MOVE_STATE.MOVE_L);
            }
        }

        // The dash is only triggered here; the direction actually travelled comes from
        // _currentMoveDir inside updateHeroAction.
        if (Input.GetKeyDown(KeyCode.C))
        {
            if (_currentMoveDir == 1)
            {
                Dash(1);
            }
            else
            {
                Dash(0);
            }
        }

        // changeState turns this into DOUBLEJUMP when the hero is already in JUMP. When the hero
        // is already in DOUBLEJUMP, it empties _jumpCnt and does nothing else.
        if (Input.GetKeyDown(KeyCode.Z))
        {
            changeState(E_HERO_STATE.JUMP);
        }

        updateHeroAction();
    }

    /// <summary>
    /// Per-frame work for the current state, run after input. It handles the fire-rate cooldown,
    /// state-specific movement and shooting, the invincibility tick, and key releases that send the
    /// hero back to IDLE.
    /// </summary>
    private void updateHeroAction()
    {
        // 연사 간격 체크 (쏘는 중에는 shootMissile 에서 체크)
        if (0 != _missileShootTimer && E_HERO_STATE.ATTACK != _currentState && E_HERO_STATE.MOVEATTACK != _currentState && E_HERO_STATE.JUMP_ATTACK != _currentState)
        {
            // Example: with a 0.3 s limit and 0.1 s counted when X is released, IDLE clears
            // _isShoot, but this block sets it back to true on the next frame. Pressing X again
            // within 0.2 s then waits for shootMissile's count instead of firing at once.
            _missileShootTimer += Time.deltaTime * UtilitySetting.TimeScale;
            if (_missileDelayLimitTimer <= _missileShootTimer)
            {
                _isShoot = false;
                _missileShootTimer = 0;
            }
            else
            {
                _isShoot = true;
            }
        }

        // MOVE and the jump states only react to the plain and diagonal move states, while the
        // attack states only react to the MOVE_ATTACK variants. IDLE and DAMAGED have no case, so
        // they get no motion from here.
        switch(_currentState)
        {
            case E_HERO_STATE.MOVE:
                {                    
                    if (E_HERO_MOVE_STATE.MOVE_R == _currentMoveState || E_HERO_MOVE_STATE.MOVE_RU == _currentMoveState || E_HERO_MOVE_STATE.MOVE_RD == _currentMoveState)
                    {                        
                        move(1);
                    }
                    if (E_HERO_MOVE_STATE.MOVE_L == _currentMoveState || E_HERO_MOVE_STATE.MOVE_LU == _currentMoveState || E_HERO_MOVE_STATE.MOVE_LD == _currentMoveState)
                    {
                        move(0);
                    }                    
                }
                break;
            case E_HERO_STATE.JUMP:
            case E_HERO_STATE.DOUBLEJUMP:
                {
                    if (E_HERO_MOVE_STATE.MOVE_R == _currentMoveState || E_HERO_MOVE_STATE.MOVE_RU == _currentMoveState || E_HERO_MOVE_STATE.MOVE_RD == _currentMoveState)
                    {
                        move(1);
                    }
                    if (E_HERO_MOVE_STATE.MOVE_L == _currentMoveState || E_HERO_MOVE_STATE.MOVE_LU == _currentMoveState || E_HERO_MOVE_STATE.MOVE_LD == _currentMoveState)
                    {
                        move(0);
                    }

                    // Holding X in the air switches to JUMP_ATTACK. Because JUMP_ATTACK is not
                    // JUMP, a later Z press goes through JUMP again rather than DOUBLEJUMP, and it
                    // still only jumps while _jumpCnt is above 0.
                    if (Input.GetKey(KeyCode.X))
                    {
                        changeState(E_HERO_STATE.JUMP_ATTACK);
                    }
                }
                break;
            case E_HERO_STATE.ATTACK:
                {
                    if (E_HERO_MOVE_STATE.MOVE_ATTACK_R == _currentMoveState || E_HERO_MOVE_STATE.MOVE_ATTACK_RU == _currentMoveState || E_HERO_MOVE_STATE.MOVE_ATTACK_RD == _currentMoveState)
                    {
                        move(1);
                    }
                    if (E_HERO_MOVE_STATE.MOVE_ATTACK_L == _currentMoveState || E_HERO_MOVE_STATE.MOVE_ATTACK_LU == _currentMoveState || E_HERO_MOVE_STATE.MOVE_ATTACK_LD == _currentMoveState)
                    {
                        move(0);
                    }
                    shootMissile();
                }
                break;
            case E_HERO_STATE.MOVEATTACK:
                {
                    if (E_HERO_MOVE_STATE.MOVE_ATTACK_R == _currentMoveState || E_HERO_MOVE_STATE.MOVE_ATTACK_RU == _currentMoveState || E_HERO_MOVE_STATE.MOVE_ATTACK_RD == _currentMoveState)
                    {
                        move(1);
                    }
                    if (E_HERO_MOVE_STATE.MOVE_ATTACK_L == _currentMoveState || E_HERO_MOVE_STATE.MOVE_ATTACK_LU == _currentMoveState || E_HERO_MOVE_STATE.MOVE_ATTACK_LD == _currentMoveState)
                    {
                        move(0);
                    }
                    shootMissile();
                }
                break;
            case E_HERO_STATE.JUMP_ATTACK:
                {
                    if (E_HERO_MOVE_STATE.MOVE_ATTACK_R == _currentMoveState || E_HERO_MOVE_STATE.MOVE_ATTACK_RU == _currentMoveState || E_HERO_MOVE_STATE.MOVE_ATTACK_RD == _currentMoveState)
                    {
                        move(1);
                    }
                    if (E_HERO_MOVE_STATE.MOVE_ATTACK_L == _currentMoveState || E_HERO_MOVE_STATE.MOVE_ATTACK_LU == _currentMoveState || E_HERO_MOVE_STATE.MOVE_ATTACK_LD == _currentMoveState)
                    {
                        move(0);
                    }
                    shootMissile();
                }
                break;
            case E_HERO_STATE.DASH:
                {
                    // _currentMoveDir only takes 1 or -1 once reset() has run, so one of these two
                    // branches runs on each DASH frame.
                    if (_currentMoveDir == 1)
                    {                        
                        dash(1);
                    }
                    if (_currentMoveDir == -1)
                    {                        
                        dash(0);
                    }
                }
                break;
        }

        // This runs on every PLAY frame whatever the state, so the invincibility window also keeps
        // counting during dashes and jumps.
        isHit();

        if (Input.GetKeyUp(KeyCode.RightArrow))
        {
            // Releasing an arrow stops movement by going to IDLE, except while in JUMP or
            // DOUBLEJUMP, where the state is left alone.
            if (E_HERO_STATE.JUMP != _currentState && E_HERO_STATE.DOUBLEJUMP != _currentState)
            {
                changeState(E_HERO_STATE.IDLE);
            }
        }

        if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            if (E_HERO_STATE.JUMP != _currentState && E_HERO_STATE.DOUBLEJUMP != _currentState)
            {
                changeState(E_HERO_STATE.IDLE);
            }
        }

        // 기본공격 중단
        if (Input.GetKeyUp(KeyCode.X))
        {
            // In JUMP_ATTACK only the jump animation is put back and the state itself is left as
            // it is. Every other state goes to IDLE when X is released.
            if (E_HERO_STATE.JUMP_ATTACK == _currentState)
            {
                playAnimationJump();
            }
            else
            {
                changeState(E_HERO_STATE.IDLE);
            }
        }
    }

    /// <summary>
    /// The single gate for body-state changes, and the order of its checks matters. The
    /// JUMP-to-DOUBLEJUMP promotion must come before the same-state test, or a second Z press would
    /// be dropped as a repeat. A JUMP request made in DOUBLEJUMP empties _jumpCnt and stops.
    /// </summary>
    private void changeState(E_HERO_STATE newState)
    {
        if (false == _isAlive)
        {
            return;
        }

        if (E_HERO_STATE.JUMP == _currentState && E_HERO_STATE.JUMP == newState)
        {
            newState = E_HERO_STATE.DOUBLEJUMP;
        }

        if (E_HERO_STATE.DOUBLEJUMP == _currentState && E_HERO_STATE.JUMP == newState)
        {
            _jumpCnt = 0;
            return;
        }

        if (_currentState == newState)
        {
            return;
        }

        // Any state other than DASH makes the body dynamic again. This undoes the kinematic flag
        // that DASH sets, so gravity and forces act again when a dash ends.
        if (E_HERO_STATE.DASH != newState)
        {
            if (null != _rigidBody)
            {
                _rigidBody.isKinematic = false;
            }
        }

        _currentState = newState;
        activeStateAction();
    }

    /// <summary>
    /// Entry work, done once, for the state that has just been set. Per-frame work lives in
    /// updateHeroAction.
    /// </summary>
    private void activeStateAction()
    {        
        switch (_currentState)
        {
            case E_HERO_STATE.NONE:
                {
                    // hero inits.    
                }
                break;
            case E_HERO_STATE.IDLE:
                {
                    resetShoot();
                    changeMoveState(E_HERO_MOVE_STATE.NONE);
                    playDirIdleAnimation();
                }
                break;
            case E_HERO_STATE.MOVE:
                {                    
                }
                break;
            case E_HERO_STATE.JUMP:
                {
                    // JUMP entered with no jumps left keeps the JUMP state but applies no force,
                    // sound or animation, and returns early.
                    if (0 < _jumpCnt)
                    {
                        _jumpCnt--;
                    }
                    else
                    {
                        return;
                    }
                    jump();
                    if (null != SoundManager.Instance)
                    { 
                        SoundManager.Instance.PlayEFFECT("sfx_character_jump", false, 1f);
                    }
                    
                    playAnimationJump();
                }
                break;
            case E_HERO_STATE.DOUBLEJUMP:
                {
                    if (0 < _jumpCnt)
                    {
                        // Setting 0 instead of decrementing means a double jump uses up every jump
                        // left. For example, if DamageJump refilled _jumpCnt to 2 in mid-jump, the
                        // double jump still leaves 0.
                        _jumpCnt = 0;
                    }
                    else
                    {
                        return;
                    }
                    jump();
                    if (null != SoundManager.Instance)
                    {                        
                        SoundManager.Instance.PlayEFFECT("sfx_character_double_jump", false, 1f);
                    }

                    playAnimationJump();
                }
                break;
            case E_HERO_STATE.ATTACK:
                {
                    // The cast relies on E_HERO_ATTACK_STATE's values matching the numbering of
                    // _shootDirIndex (0 left through 7 right-down, as labelled in
                    // playDirIdleAnimation). The move state is cleared afterwards, so ATTACK is a
                    // standing attack.
                    changeAttackState((E_HERO_ATTACK_STATE)GameManager.Instance.GAMEUI._shootDirIndex);
                    changeMoveState(E_HERO_MOVE_STATE.NONE);
                }
                break;
            case E_HERO_STATE.MOVEATTACK:
                {
                    // The aim animation started here is replaced right away by the run-and-shoot
                    // animation, which activeMoveStateAction plays after its changeState call
                    // returns.
                    changeAttackState((E_HERO_ATTACK_STATE)GameManager.Instance.GAMEUI._shootDirIndex);                    
                }
                break;
            case E_HERO_STATE.JUMP_ATTACK:
                {
                    playDirAnimationJumpAttack();                    
                }
                break;
            case E_HERO_STATE.DASH:
                {
                    if (null != NativeManager.Instance)
                    {
                        // From the 20th dash on, every dash calls CheckAchievement(14) again.
                        _dashCnt++;
                        if (20 <= _dashCnt)
                        {
                            NativeManager.Instance.CheckAchievement(14);
                        }
                    }
                    // The effect only restarts when it is hidden, so chained dashes keep the
                    // running effect animation.
                    if ((null != _dashEffect) && (false == _dashEffect.activeSelf))
                    {
                        _dashEffect.SetActive(true);
                        _dashSprAnim.frameIndex = 0;
                    }
                    // Each dash gets a fresh 0.1 s window. While the body is kinematic, gravity
                    // and forces don't move it, so only dash() moves the transform.
                    _limitDahsTimer = 0.1f;
                    _dashTimer = 0f;

                    if (null != _rigidBody)
                    {
                        _rigidBody.isKinematic = true;
                    }
                    playAnimationDash();
                }
                break;
            case E_HERO_STATE.DAMAGED:
                {
                    playAnimationDamaged();
                }
                break;
            case E_HERO_STATE.DIE:
                {
                    // The steps run in this order: sound, original material, game state FAIL, then
                    // the death animation, whose end callback switches the game to RESULT. setDie
                    // comes last and clears _isAlive, so no later changeState can leave DIE,
                    // including the IDLE request inside setDie.
                    if (null != SoundManager.Instance)
                    {
                        SoundManager.Instance.PlayEffectChannelSecond("sfx_character_die", false, 1f);
                    }

                    resetMeshRenderer();
                    GameManager.Instance.ChangeGameState(UtilitySetting.E_GAME_STATE.FAIL);
                    playAnimationDie();
                    setDie();
                }
                break;
        }


        if (E_HERO_STATE.DAMAGED != _currentState)
        {
            _prevState = _currentState;
        }        
    }

    /// <summary>
    /// Unlike changeState, this has no alive check. A request for the current move state is
    /// ignored, so held arrow keys don't restart the run animation every frame.
    /// </summary>
    private void changeMoveState(E_HERO_MOVE_STATE newMoveState)
    {
        if (_currentMoveState == newMoveState)
        {
            return;
        }
        _currentMoveState = newMoveState;
        activeMoveStateAction();
    }

    /// <summary>
    /// Every directional case follows the same pattern. Unless the hero is in JUMP or DOUBLEJUMP,
    /// it switches to MOVE or MOVEATTACK, which may itself play an animation. It then sets the
    /// facing to ±1, flips, and plays the matching run animation last so that this animation wins.
    /// In the air the body state stays, but the run animation still replaces the jump animation.
    /// </summary>
    private void activeMoveStateAction()
    {
        switch (_currentMoveState)
        {
            // NONE leaves the facing, the flip and the animation untouched.
            case E_HERO_MOVE_STATE.NONE:
                {
                }
                break;
            case E_HERO_MOVE_STATE.MOVE_L:
                {
                    if (E_HERO_STATE.JUMP != _currentState && E_HERO_STATE.DOUBLEJUMP != _currentState)
                    {
                        changeState(E_HERO_STATE.MOVE);
                    }
                    _currentMoveDir = -1;
                    flipHero(_currentMoveDir);
                    playAnimationMoveSide();
                }
                break;
            case E_HERO_MOVE_STATE.MOVE_LU:
                {
                    if (E_HERO_STATE.JUMP != _currentState && E_HERO_STATE.DOUBLEJUMP != _currentState)
                    {
                        changeState(E_HERO_STATE.MOVE);
                    }
                    _currentMoveDir = -1;
                    flipHero(_currentMoveDir);
                    playAnimationMoveUpSide();
                }
                break;
            case E_HERO_MOVE_STATE.MOVE_LD:
                {
                    if (E_HERO_STATE.JUMP != _currentState && E_HERO_STATE.DOUBLEJUMP != _currentState)
                    {
                        changeState(E_HERO_STATE.MOVE);
                    }
                    _currentMoveDir = -1;
                    flipHero(_currentMoveDir);
                    playAnimationMoveDownSide();
                }
                break;
            case E_HERO_MOVE_STATE.MOVE_ATTACK_L:
                {
                    if (E_HERO_STATE.JUMP != _currentState && E_HERO_STATE.DOUBLEJUMP != _currentState)
                    {
                        changeState(E_HERO_STATE.MOVEATTACK);
                    }
                    _currentMoveDir = -1;
                    flipHero(_currentMoveDir);
                    playAnimationMoveAttackSide();
                }
                break;
            case E_HERO_MOVE_STATE.MOVE_ATTACK_LU:
                {
                    if (E_HERO_STATE.JUMP != _currentState && E_HERO_STATE.DOUBLEJUMP != _currentState)
                    {
                        changeState(E_HERO_STATE.MOVEATTACK);
                    }
                    _currentMoveDir = -1;
                    flipHero(_currentMoveDir);
                    playAnimationMoveAttackUpSide();
                }
                break;
            case E_HERO_MOVE_STATE.MOVE_ATTACK_LD:
                {
                    if (E_HERO_STATE.JUMP != _currentState && E_HERO_STATE.DOUBLEJUMP != _currentState)
                    {
                        changeState(E_HERO_STATE.MOVEATTACK);
                    }
                    _currentMoveDir = -1;
                    flipHero(_currentMoveDir);
                    playAnimationMoveAttackDownSide();
                }
                break;
            case E_HERO_MOVE_STATE.MOVE_R:
                {
                    if (E_HERO_STATE.JUMP != _currentState && E_HERO_STATE.DOUBLEJUMP != _currentState)
                    {
                        changeState(E_HERO_STATE.MOVE);
                    }
                    _currentMoveDir = 1;
                    flipHero(_currentMoveDir);
                    playAnimationMoveSide();
                }
                break;
            case E_HERO_MOVE_STATE.MOVE_RU:
                {
                    if (E_HERO_STATE.JUMP != _currentState && E_HERO_STATE.DOUBLEJUMP != _currentState)
                    {
                        changeState(E_HERO_STATE.MOVE);
                    }
                    _currentMoveDir = 1;
                    flipHero(_currentMoveDir);
                    playAnimationMoveUpSide();
                }
                break;
            case E_HERO_MOVE_STATE.MOVE_RD:
                {
                    if (E_HERO_STATE.JUMP != _currentState && E_HERO_STATE.DOUBLEJUMP != _currentState)
                    {
                        changeState(E_HERO_STATE.MOVE);
                    }
                    _currentMoveDir = 1;
                    flipHero(_currentMoveDir);
                    playAnimationMoveDownSide();
                }
                break;
            case E_HERO_MOVE_STATE.MOVE_ATTACK_R:
                {
                    if (E_HERO_STATE.JUMP != _currentState && E_HERO_STATE.DOUBLEJUMP != _currentState)
                    {
                        changeState(E_HERO_STATE.MOVEATTACK);
                    }
                    _currentMoveDir = 1;
                    flipHero(_currentMoveDir);
                    playAnimationMoveAttackSide();
                }
                break;
            case E_HERO_MOVE_STATE.MOVE_ATTACK_RU:
                {
                    if (E_HERO_STATE.JUMP != _currentState && E_HERO_STATE.DOUBLEJUMP != _currentState)
                    {
                        changeState(E_HERO_STATE.MOVEATTACK);
                    }
                    _currentMoveDir = 1;
                    flipHero(_currentMoveDir);
                    playAnimationMoveAttackUpSide();
                }
                break;
            case E_HERO_MOVE_STATE.MOVE_ATTACK_RD:
                {
                    if (E_HERO_STATE.JUMP != _currentState && E_HERO_STATE.DOUBLEJUMP != _currentState)
                    {
                        changeState(E_HERO_STATE.MOVEATTACK);
                    }
                    _currentMoveDir = 1;
                    flipHero(_currentMoveDir);
                    playAnimationMoveAttackDownSide();
                }
                break;
        }
    }

    /// <summary>
    /// A repeated attack state is ignored, so the aim animation only plays when the aim actually
    /// changes.
    /// </summary>
    private void changeAttackState(E_HERO_ATTACK_STATE newAttackState)
    {
        if (_currentAttackState == newAttackState)
        {
            return;
        }
        _currentAttackState = newAttackState;
        activeAttackStateAction();
    }

    private void activeAttackStateAction()
    {
        // Left and right variants share one side animation, and the facing comes from the root's
        // flipped x scale. NONE has no case, so clearing the aim plays nothing.
        switch (_currentAttackState)
        {
            case E_HERO_ATTACK_STATE.ATTACK_L:
                {
                    playAnimationAttackSide();
                }
                break;
            case E_HERO_ATTACK_STATE.ATTACK_R:
                {
                    playAnimationAttackSide();
                }
                break;
            case E_HERO_ATTACK_STATE.ATTACK_U:
                {
                    playAnimationAttackUp();
                }
                break;
            case E_HERO_ATTACK_STATE.ATTACK_D:
                {
                    playAnimationAttackDown();
                }
                break;
            case E_HERO_ATTACK_STATE.ATTACK_LU:
                {
                    playAnimationAttackUpSide();
                }
                break;
            case E_HERO_ATTACK_STATE.ATTACK_RU:
                {
                    playAnimationAttackUpSide();
                }
                break;
            case E_HERO_ATTACK_STATE.ATTACK_LD:
                {
                    playAnimationAttackDownSide();
                }
                break;
            case E_HERO_ATTACK_STATE.ATTACK_RD:
                {
                    playAnimationAttackDownSide();
                }
                break;
        }
    }

    private void playDirIdleAnimation()
    {
        // The idle pose follows the UI aim index rather than the attack state. Indices outside 0
        // to 7 leave the current animation playing.
        switch (GameManager.Instance.GAMEUI._shootDirIndex)
        {
            case 0:     // Left
                {                    
                    playAnimationIdleSide();
                }
                break;
            case 1:     // Right
                {                    
                    playAnimationIdleSide();                    
                }
                break;
            case 2:     // Up
                {                   
                    playAnimationIdleUp();                    
                }
                break;
            case 3:     // Down
                {                    
                    playAnimationIdleDown();                    
                }
                break;
            case 4:     // Left-Up
                {                    
                    playAnimationIdleUpSide();                    
                }
                break;
            case 5:     // Right-Up
                {
                    playAnimationIdleUpSide();
                }
                break;
            case 6:     // Left-Down
                {                    
                    playAnimationIdleDownSide();
                }
                break;
            case 7:     // Right-Down
                {
                    playAnimationIdleDownSide();
                }
                break;
        }
    }

    private void playAnimationIdleUp()
    {
        // Like every play helper here, this forwards to SkeletonAnimManager only when that manager
        // exists and passes Time.timeScale as the speed. Looping clips pass true, while the
        // damage, die and dash clips pass false.
        if (null != SkeletonAnimManager.Instance)
        {
            SkeletonAnimManager.Instance.PlaySpineAnimation(_skeleton, "01_idle+90", true, Time.timeScale, null);
        }
    }

    private void playAnimationIdleUpSide()
    {
        if (null != SkeletonAnimManager.Instance)
        {
            SkeletonAnimManager.Instance.PlaySpineAnimation(_skeleton, "01_idle+45", true, Time.timeScale, null);
        }
    }

    private void playAnimationIdleSide()
    {
        if (null != SkeletonAnimManager.Instance)
        {
            SkeletonAnimManager.Instance.PlaySpineAnimation(_skeleton, "01_idle", true, Time.timeScale, null);
        }
    }

    private void playAnimationIdleDownSide()
    {
        if (null != SkeletonAnimManager.Instance)
        {
            SkeletonAnimManager.Instance.PlaySpineAnimation(_skeleton, "01_idle-45", true, Time.timeScale, null);
        }
    }

    private void playAnimationIdleDown()
    {
        if (null != SkeletonAnimManager.Instance)
        {
            SkeletonAnimManager.Instance.PlaySpineAnimation(_skeleton, "01_idle-90", true, Time.timeScale, null);
        }
    }

    private void playAnimationMoveUpSide()
    {
        if (null != SkeletonAnimManager.Instance)
        {
            SkeletonAnimManager.Instance.PlaySpineAnimation(_skeleton, "02_run+45", true, Time.timeScale, null);
        }
    }

    private void playAnimationMoveSide()
    {
        if (null != SkeletonAnimManager.Instance)
        {
            SkeletonAnimManager.Instance.PlaySpineAnimation(_skeleton, "02_run", true, Time.timeScale, null);
        }
    }

    private void playAnimationMoveDownSide()
    {
        if (null != SkeletonAnimManager.Instance)
        {
            SkeletonAnimManager.Instance.PlaySpineAnimation(_skeleton, "02_run-45", true, Time.timeScale, null);
        }
    }

    private void playAnimationAttackSide()
    {
        if (null != SkeletonAnimManager.Instance)
        {
            SkeletonAnimManager.Instance.PlaySpineAnimation(_skeleton, "04_idle_shot", true, Time.timeScale, null);
        }
    }

    private void playAnimationAttackUpSide()
    {
        if (null != SkeletonAnimManager.Instance)
        {
            SkeletonAnimManager.Instance.PlaySpineAnimation(_skeleton, "04_idle_shot+45", true, Time.timeScale, null);
        }
    }

    private void playAnimationAttackUp()
    {
        if (null != SkeletonAnimManager.Instance)
        {
            SkeletonAnimManager.Instance.PlaySpineAnimation(_skeleton, "04_idle_shot+90", true, Time.timeScale, null);
        }
    }

    private void playAnimationAttackDownSide()
    {
        if (null != SkeletonAnimManager.Instance)
        {
            SkeletonAnimManager.Instance.PlaySpineAnimation(_skeleton, "04_idle_shot-45", true, Time.timeScale, null);
        }
    }

    private void playAnimationAttackDown()
    {
        if (null != SkeletonAnimManager.Instance)
        {
            SkeletonAnimManager.Instance.PlaySpineAnimation(_skeleton, "04_idle_shot-90", true, Time.timeScale, null);
        }
    }

    private void playAnimationMoveAttackSide()
    {
        if (null != SkeletonAnimManager.Instance)
        {
            SkeletonAnimManager.Instance.PlaySpineAnimation(_skeleton, "05_run_shot", true, Time.timeScale, null);
        }
    }

    private void playAnimationMoveAttackUpSide()
    {
        if (null != SkeletonAnimManager.Instance)
        {
            SkeletonAnimManager.Instance.PlaySpineAnimation(_skeleton, "05_run_shot+45", true, Time.timeScale, null);
        }
    }

    private void playAnimationMoveAttackDownSide()
    {
        if (null != SkeletonAnimManager.Instance)
        {
            SkeletonAnimManager.Instance.PlaySpineAnimation(_skeleton, "05_run_shot-45", true, Time.timeScale, null);
        }
    }
    
    private void playDirAnimationJumpAttack()
    {
        int dirIndex = GameManager.Instance.GAMEUI._shootDirIndex;

        // Indices 2 and 3, straight up and straight down, have no jump-attack case, so the
        // animation that was playing keeps going.
        switch (dirIndex)
        {
            case 0:
            case 1:// L:R
                {
                    playAnimationJumpAttackSide();                    
                }
                break;
            case 4:
            case 5:// LU
                {                    
                    playAnimationJumpAttackUpSide();                    
                }
                break;
            case 6:
            case 7:// LD
                {                    
                    playAnimationJumpAttackDownSide();
                }
                break;
        }
    }

    private void playAnimationJumpAttackSide()
    {
        if (null != SkeletonAnimManager.Instance)
        {            
            SkeletonAnimManager.Instance.PlaySpineAnimation(_skeleton, "06_jumpshot", true, Time.timeScale, null);
        }
    }

    private void playAnimationJumpAttackUpSide()
    {
        if (null != SkeletonAnimManager.Instance)
        {           
            SkeletonAnimManager.Instance.PlaySpineAnimation(_skeleton, "06_jumpshot+45", true, Time.timeScale, null);
        }
    }

    private void playAnimationJumpAttackDownSide()
    {
        if (null != SkeletonAnimManager.Instance)
        {           
            SkeletonAnimManager.Instance.PlaySpineAnimation(_skeleton, "06_jumpshot-45", true, Time.timeScale, null);
        }
    }

    private void playAnimationJump()
    {
        if (null != SkeletonAnimManager.Instance)
        {
            // A looping jump clip, used both for a new jump and to restore the airborne pose when
            // X is released in JUMP_ATTACK.
            SkeletonAnimManager.Instance.PlaySpineAnimation(_skeleton, "03", true, Time.timeScale, null);
        }
    }

    private void playAnimationDamaged()
    {
        if (null != SoundManager.Instance)
        {            
            SoundManager.Instance.PlayEFFECT("sfx_character_damage", false, 1f);
        }
        if (null != SkeletonAnimManager.Instance)
        {
            SkeletonAnimManager.Instance.PlaySpineAnimation(_skeleton, "07", false, Time.timeScale, null);
        }
    }

    private void playAnimationDie()
    {
        if (null != SkeletonAnimManager.Instance)
        {
            // When the clip ends, onCallbackEndHeroDie moves the game state from FAIL to RESULT.
            SkeletonAnimManager.Instance.PlaySpineAnimation(_skeleton, "08", false, Time.timeScale, onCallbackEndHeroDie);
        }
    }

    private void playAnimationDash()
    {
        if (null != SoundManager.Instance)
        {            
            SoundManager.Instance.PlayEFFECT("sfx_character_dash", false, 1f);
        }
        if (null != SkeletonAnimManager.Instance)
        {
            SkeletonAnimManager.Instance.PlaySpineAnimation(_skeleton, "09", false, Time.timeScale, null);
        }
    } 

    private void onCallbackEndHeroDie()
    {
        GameManager.Instance.ChangeGameState(UtilitySetting.E_GAME_STATE.RESULT);
    }

    /// <summary>
    /// Direction 0 moves left and 1 moves right; any other value does nothing. Example: a
    /// _moveSpeed of 300 at 60 fps moves 5 units per frame. This step uses Time.deltaTime without
    /// UtilitySetting.TimeScale, while the timers in this class multiply by it.
    /// </summary>
    private void move(int direction)
    {     
        switch(direction)
        {
            case 0:// L
                {                    
                    Vector3 tmpPos = this.transform.localPosition;                                        
                    tmpPos.x -= Time.deltaTime * _moveSpeed;                    
                    if(-570 >= tmpPos.x)
                    {
                        tmpPos.x = -570;
                    }
                    
                    this.transform.localPosition = tmpPos;
                }
                break;
            case 1:// R
                {                    
                    Vector3 tmpPos = this.transform.localPosition;                    
                    tmpPos.x += Time.deltaTime * _moveSpeed;                    
                    if(570 <= tmpPos.x)
                    {
                        tmpPos.x = 570;
                    }
                    
                    this.transform.localPosition = tmpPos;
                }
                break;
        }
    }

    private void dash(int type)
    {   
        // The end of the dash is checked first, but the step below still runs on the frame that
        // ends it.
        _dashTimer += Time.deltaTime * UtilitySetting.TimeScale;
        if (_dashTimer >= _limitDahsTimer)
        {
            _dashTimer = 0;
            changeState(E_HERO_STATE.IDLE);
        }        

        switch (type)
        {
            case 0: // Our Hero dashed Left
                {
                    Vector3 tmpPos = this.transform.localPosition;
                    // The dash speed is _moveSpeed times 3.5 (0.7 × 5). With 300 that is 1050
                    // units/s, about 105 units over the 0.1 s dash, clamped at ±570.
                    tmpPos.x -= Time.deltaTime * (_moveSpeed * 0.7f * 5f);
                    if (-570 >= tmpPos.x)
                    {
                        tmpPos.x = -570;
                    }

                    this.transform.localPosition = tmpPos;
                }
                break;
            case 1: // Our Hero dashed Right
                {
                    Vector3 tmpPos = this.transform.localPosition;
                    tmpPos.x += Time.deltaTime * (_moveSpeed * 0.7f * 5f);
                    if (570 <= tmpPos.x)
                    {
                        tmpPos.x = 570;
                    }

                    this.transform.localPosition = tmpPos;
                }
                break;
        }
    }

    /// <summary>
    /// Runs on each PLAY frame while _isHit is set, counting the invincibility window and blinking
    /// the material.
    /// </summary>
    private void isHit()
    {
        if (false == _isHit)
        {
            return;
        }
        
        _hitDelayTimer += Time.deltaTime * UtilitySetting.TimeScale;

        if (null != _meshRenderer)
        {            
            // (int)(timer × 10) alternates every 0.1 s: at 0.05 s it is 0, so the hit material
            // shows; at 0.15 s it is 1, so the original shows; at 0.25 s it is 2, so the hit
            // material shows again.
            if ((int)(_hitDelayTimer * 10.00f) % 2 == 0)
            {                    
               _meshRenderer.material = _hitMaterial;               
            }
            else
            {
                _meshRenderer.material = _orgMaterial;                
            }   
        }

        // At the end of the window, the hit state and material are cleared, the stored callback
        // runs, and the hero goes to IDLE. IDLE clears the move state, so held arrows select it
        // again on the next frame.
        if (_hitDelayTimer >= _hitInvincibleTimer)
        {
            resetHit();            
            resetMeshRenderer();
            if (null != _OnCallbackEndInvincible)
            {
                _OnCallbackEndInvincible();
            }
            changeState(E_HERO_STATE.IDLE);
        }
    }

    /// <summary>
    /// Hides the landing effect so a jump cuts it short. Then the body is put to sleep, pushed up
    /// with _jumpPower using ForceMode2D.Force, and woken again, in that order.
    /// </summary>
    private void jump()
    {
        if (null != _landingEffect)
        {
            _landingEffect.SetActive(false);
        }

        if (null != _rigidBody)
        {
            _rigidBody.Sleep();
            _rigidBody.AddForce(Vector3.up * _jumpPower, ForceMode2D.Force);
            _rigidBody.WakeUp();
        }
    }

    private void flipHero(float dir)
    {        
        // The root's x scale is set to exactly dir, so after any move it is 1 or -1. The stage
        // scaling sits on the skeleton child and is not affected.
        this.transform.localScale = new Vector3(dir, this.transform.localScale.y, this.transform.localScale.z);
    }

    private void initializeMissilemanager()
    {
        // The missile manager must sit on the parent's first child, so the scene hierarchy has to
        // keep that order.
        GameObject go = this.transform.parent.transform.GetChild(0).gameObject;

        if (null != go)
        {
            _missileManager = go.GetComponent<HeroMissileManager>();

            // Stage indices 1 to 3 use missile type 1. Other stages use ServerUserData when its
            // instance exists, and otherwise the equipped index from LocalUserData. The same index
            // picks the prefab under "Prefabs/Missile/" and goes to Initialize together with
            // _missileSpeed from reset().
            if (1 == UtilitySetting.CURRENT_STAGE_INDEX || 2 == UtilitySetting.CURRENT_STAGE_INDEX || 3 == UtilitySetting.CURRENT_STAGE_INDEX)
            {
                string resourcePath = string.Format("Prefabs/Missile/{0}", getCurrentMissileTypeObjName(1));
                _missileManager.Initialize(go.transform, Resources.Load(resourcePath) as GameObject, 1, UtilitySetting.MAX_HERO_MISSILE_CNT, E_HOST_TYPE.HERO, _missileSpeed, LowData._characterLowData.DataInfoDic[1].MissileObjSize_b);
            }
            else
            {
				if (null != ServerUserData.Instance)
				{
					string resourcePath = string.Format("Prefabs/Missile/{0}", getCurrentMissileTypeObjName(ServerUserData.Instance.Em));
					_missileManager.Initialize(go.transform, Resources.Load(resourcePath) as GameObject, ServerUserData.Instance.Em, UtilitySetting.MAX_HERO_MISSILE_CNT, E_HOST_TYPE.HERO, _missileSpeed, LowData._characterLowData.DataInfoDic[1].MissileObjSize_b);
				}
				else
				{
					string resourcePath = string.Format("Prefabs/Missile/{0}", getCurrentMissileTypeObjName(LocalUserData.Instance.EquipMissileIndex));
					_missileManager.Initialize(go.transform, Resources.Load(resourcePath) as GameObject, LocalUserData.Instance.EquipMissileIndex, UtilitySetting.MAX_HERO_MISSILE_CNT, E_HOST_TYPE.HERO, _missileSpeed, LowData._characterLowData.DataInfoDic[1].MissileObjSize_b);
				}      
            }
        }
    }

    /// <summary>
    /// Controls the firing cadence. The first frame in an attack state with _isShoot false and the
    /// timer at 0 fires at once. After that, _isShoot stays true and the else branch fires each
    /// time the timer reaches _missileDelayLimitTimer, then counts again from 0. Example: with a
    /// 0.3 s limit at 60 fps, shots come at frame 0 and then about every 18 frames.
    /// </summary>
    private void shootMissile()
    {
        _shootPos = this.transform.localPosition;
        rePositionShootPos();

        if (false == _isShoot)
        {
            _isShoot = true;

            if (0 == _missileShootTimer)
            {
                if (null != _missileManager)
                {
                    //현재 방향
                    Vector3 localDir = GameManager.Instance.GAMEUI._shootAngle;
                    // A zero aim vector falls back to the x axis with the sign opposite to
                    // _currentMoveDir, so a facing of 1 gives (-1, 0, 0). The vector is normalized
                    // before ShootMissile.
                    if (localDir == Vector3.zero)
                    {
                        localDir = new Vector3(_currentMoveDir *-1, 0, 0);
                    }
                   
                    _missileManager.ShootMissile(_shootPos, localDir.normalized, _currentMoveDir, _missileSpeed);
                }
            }
        }
        else
        {
            _missileShootTimer += Time.deltaTime * UtilitySetting.TimeScale;
            if (_missileDelayLimitTimer <= _missileShootTimer)
            {                
                if (null != _missileManager)
                {
                    //현재 방향
                    Vector3 localDir = GameManager.Instance.GAMEUI._shootAngle;
                    if (localDir == Vector3.zero)
                    {
                        localDir = new Vector3(_currentMoveDir * -1, 0, 0);
                    }

                    _missileManager.ShootMissile(_shootPos, localDir.normalized, _currentMoveDir, _missileSpeed);
                    //현재 방향으로 미사일이 날라감.
                }
                _missileShootTimer = 0f;
            }
        }
    }

    /// <summary>
    /// 현재 슈팅하는 방향에 따라 AUTO AIM이 안되도록 막기 때문에 슈팅 방향에 따라 오브젝트 위치를 보정해준다.
    /// </summary>
    private void rePositionShootPos()
    {
        int shootDirIndex = GameManager.Instance.GAMEUI._shootDirIndex;

        // Side offsets are multiplied by _currentMoveDir, so L and R, and each diagonal pair, give
        // the same result for the same facing. Example: index 0 with _currentMoveDir -1 turns
        // (100, 0) into (-10, 50), and index 2 turns (100, 0) into (100, 150). Indices outside 0
        // to 7 keep the plain position.
        switch (shootDirIndex)
        {
            case 0: // L
                {
                    _shootPos.x += _currentMoveDir * 110.0f;
                    _shootPos.y += 50.0f;
                }
                break;
            case 1: // R
                {
                    _shootPos.x += _currentMoveDir * 110.0f;
                    _shootPos.y += 50.0f;
                }
                break;
            case 2: // U
                {
                    _shootPos.y += 150.0f;
                }
                break;
            case 3: // D
                {
                    _shootPos.y -= 50.0f;
                }
                break;
            case 4: // LU
                {
                    _shootPos.x += _currentMoveDir * 80.0f;
                    _shootPos.y += 120.0f;
                }
                break;
            case 5: // RU
                {
                    _shootPos.x += _currentMoveDir * 80.0f;
                    _shootPos.y += 120.0f;
                }
                break;
            case 6: // LD
                {
                    _shootPos.x += _currentMoveDir * 80.0f;
                }
                break;
            case 7: // RD
                {
                    _shootPos.x += _currentMoveDir * 80.0f;
                }
                break;
        }
    }

    /// <summary>
    /// The same ±570 clamp that move() and dash() apply inline, used here after Hit's knockback.
    /// </summary>
    private void checkLimitPos()
    {
        if (this.transform.localPosition.x <= -570)
        {            
            this.transform.localPosition = new Vector3(-570, this.transform.localPosition.y, this.transform.localPosition.z);
        }
        if (this.transform.localPosition.x >= 570)
        {            
            this.transform.localPosition = new Vector3(570, this.transform.localPosition.y, this.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Contacts with the hero's own tag are skipped. Matching is by substring of the other object's
    /// name, with "Boss", "monster" and "Missile" in the case written. With no break, every contact
    /// is examined and a single name can match more than one test. While invincible, a touching
    /// missile gets Reset() instead of being reported.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        for (int i = 0; i < collision.contacts.Length; ++i)
        {
            if (collision.contacts[i].collider.gameObject.CompareTag(this.gameObject.tag))
            {
                continue;
            }

            if (collision.contacts[i].collider.gameObject.name.Contains("Boss") && (false == _isHit) && (null != GameManager.Instance)) 
            {
                GameManager.Instance.SetHeroHitByBoss(collision.contacts[i].collider.gameObject.GetComponent<Boss>());
            }

            if (collision.contacts[i].collider.gameObject.name.Contains("monster") && (false == _isHit) && (null != GameManager.Instance))
            {
                GameManager.Instance.SetHeroHitByMonster(collision.contacts[i].collider.gameObject.GetComponent<Monster>());
            }

            if (collision.contacts[i].collider.gameObject.name.Contains("Missile"))
            {
                if (false == _isHit)
                {
                    if (null != GameManager.Instance)
                    {
                        GameManager.Instance.SetHeroHitByMissile(collision.contacts[i].collider.gameObject.GetComponent<Missile>());
                    }
                }
                else
                {
                    collision.contacts[i].collider.GetComponent<Missile>().Reset();
                }                                
            }       
        }
    }

    /// <summary>
    /// Runs the same tests as OnCollisionEnter2D, but the loop stops at the first contact whose
    /// name matches, whether or not it was reported. So each call gives at most one report, and
    /// continued contact with a boss or monster reports a hit again as soon as invincibility ends.
    /// </summary>
    private void OnCollisionStay2D(Collision2D collision)
    {
        for (int i = 0; i < collision.contacts.Length; ++i)
        {
            if (collision.contacts[i].collider.gameObject.CompareTag(this.gameObject.tag))
            {
                continue;
            }

            if (collision.contacts[i].collider.gameObject.name.Contains("Boss"))
            {
                if ((false == _isHit) && (null != GameManager.Instance))                 
                {
                    GameManager.Instance.SetHeroHitByBoss(collision.contacts[i].collider.gameObject.GetComponent<Boss>());                            
                }
                break;
            }

            if (collision.contacts[i].collider.gameObject.name.Contains("monster"))
            {
                if ((false == _isHit) && (null != GameManager.Instance))
                {
                    GameManager.Instance.SetHeroHitByMonster(collision.contacts[i].collider.gameObject.GetComponent<Monster>());
                }
                break;
            }

            if (collision.contacts[i].collider.gameObject.name.Contains("Missile"))
            {
                if (false == _isHit)
                {
                    if (null != GameManager.Instance)
                    {
                        GameManager.Instance.SetHeroHitByMissile(collision.contacts[i].collider.gameObject.GetComponent<Missile>());
                    }                    
                }
                else
                {
                    collision.contacts[i].collider.GetComponent<Missile>().Reset();
                }   
                break;
            }            
        }
    }

    /// <summary>
    /// Clearing _isAlive first turns the changeState(IDLE) below into a no-op, so the state stays
    /// DIE. The move state is still cleared, because changeMoveState does not check _isAlive.
    /// </summary>
    private void setDie()
    {        
        _isAlive = false;
        resetJump();
        resetHit();
        resetShoot();
        changeState(E_HERO_STATE.IDLE);
        changeMoveState(E_HERO_MOVE_STATE.NONE);
        if (null != _landingEffect)
        {            
            _landingEffect.SetActive(false);
        }        
    }

    private void resetJump()
    {        
        _jumpCnt = 2;
    }

    /// <summary>
    /// Ends invincibility, sets its timer back to 0 and re-enables the box collider.
    /// </summary>
    private void resetHit()
    {
        _isHit = false;
        _hitDelayTimer = 0f;
        if (null != _boxCollider )
        {
            _boxCollider.enabled = true;
        }
    }

    private void resetMeshRenderer()
    {
        if (null != _meshRenderer)
        {
            _meshRenderer.material = _orgMaterial;
        }
    }

    /// <summary>
    /// Clearing the attack state to NONE makes the next ATTACK entry play its aim animation again,
    /// even for the same direction. _missileShootTimer is not touched, so a running cooldown
    /// carries on.
    /// </summary>
    private void resetShoot()
    {        
        _isShoot = false;
        _shootPos = Vector3.zero;
        changeAttackState(E_HERO_ATTACK_STATE.NONE);
    }

    /// <summary>
    /// Index 0 reads the name from character data under key 1, indices 1 to 3 use fixed prefab
    /// names, and any other index returns string.Empty.
    /// </summary>
    private string getCurrentMissileTypeObjName(int currMissileTypeIndex)
    {
        string resTypeName = string.Empty;

        switch (currMissileTypeIndex)
        {
            case 0:
                {
                    resTypeName = LowData._characterLowData.DataInfoDic[1].MissileObjResourceName_c;                    
                }
                break;
            case 1:
                {
                    resTypeName = "Missile_0_3way";
                }
                break;
            case 2:
                {
                    resTypeName = "Missile_0_canon";
                }
                break;
            case 3:
                {
                    resTypeName = "Missile_0_guided";
                }
                break;            
        }

        return resTypeName;
    }

    /// <summary>
    /// Caches components and rebuilds the stats from the tables. If the character table has no
    /// entry under key 1, it returns after caching and scaling and leaves _isAlive, the stats and
    /// the effects as they were.
    /// </summary>
    private void reset()
    {
        _rigidBody = this.GetComponent<Rigidbody2D>();
        if (null != _skeleton)
        {
            _meshRenderer = _skeleton.GetComponent<MeshRenderer>();
            // The original material is kept so that the hit blink and the stage resets can put it
            // back.
            _orgMaterial = _meshRenderer.material;
            _hitMaterial = Resources.Load(string.Format("Material/{0}", "main_character_Material_Hit")) as Material;
        }   
  
        _boxCollider = this.GetComponent<BoxCollider2D>();

        if (true == LowData._stageLowData.DataInfoDic.ContainsKey(1))
        {
            float playerSize = LowData._stageLowData.DataInfoDic[1].HeroScale_s;
            _skeleton.gameObject.transform.localScale = new Vector3(playerSize, playerSize, playerSize);
        }

        if (false == LowData._characterLowData.DataInfoDic.ContainsKey(1))
        {
            return;
        }

        _isAlive = true;
        _dashCnt = 0;

        // _isAlive has to be true before these calls, because changeState ignores requests while
        // dead. On a fresh object these calls change nothing, since every state already starts at
        // NONE.
        changeState(E_HERO_STATE.NONE);
        changeMoveState(E_HERO_MOVE_STATE.NONE);
        changeAttackState(E_HERO_ATTACK_STATE.NONE);

        _currentMoveDir = 1.0f;
        _missileShootTimer = 0.0f;
        // Table values are scaled here. Example: JumpPower_s 40 gives 400, InvincibleTime_b 15
        // gives 1.5 s, and HitRebound_b 50 gives 5 units.
        _jumpPower = (float)LowData._characterLowData.DataInfoDic[1].JumpPower_s * 10;            
        _hitInvincibleTimer = (float)LowData._characterLowData.DataInfoDic[1].InvincibleTime_b * 0.10f;
        _hitReboundForce = (float)LowData._characterLowData.DataInfoDic[1].HitRebound_b * 0.10f;

        // Stage indices 1 to 3 use fixed stat levels (7, 1) and 8 hearts instead of player data.
        // Other stages prefer server data over local data.
        if (1 == UtilitySetting.CURRENT_STAGE_INDEX || 2 == UtilitySetting.CURRENT_STAGE_INDEX || 3 == UtilitySetting.CURRENT_STAGE_INDEX)
        {
            _damage = UtilitySetting.GetCurrMissilePower(7, 1);
            // The move stat is multiplied by 10, missile speed by 100 and the delay by 0.1 s. For
            // example, a delay of 3 gives 0.3 s between shots.
            _moveSpeed = UtilitySetting.GetCurrCharacterMoveSpeed(7, 1) * 10;
            _missileSpeed = UtilitySetting.GetCurrMissileSpeed(7, 1) * 100;
            _missileDelayLimitTimer = UtilitySetting.GetCurrMissileDelay(7, 1) * 0.1f;
            _orgHeartCnt = 8;
            _heartCnt = _orgHeartCnt;
        }
        else
        {
			if (null != ServerUserData.Instance)
			{
				_damage = UtilitySetting.GetCurrMissilePower(ServerUserData.Instance.Cp, ServerUserData.Instance.Em);
				_moveSpeed = UtilitySetting.GetCurrCharacterMoveSpeed(ServerUserData.Instance.Cs, ServerUserData.Instance.Em) * 10;
				_missileSpeed = UtilitySetting.GetCurrMissileSpeed(ServerUserData.Instance.Ms, ServerUserData.Instance.Em) * 100;
				_missileDelayLimitTimer = UtilitySetting.GetCurrMissileDelay(ServerUserData.Instance.Md, ServerUserData.Instance.Em) * 0.1f;
				_orgHeartCnt = ServerUserData.Instance.Ch;
				_heartCnt = _orgHeartCnt;
			}
			else
			{
				_damage = UtilitySetting.GetCurrMissilePower(LocalUserData.Instance.CharacterPower, LocalUserData.Instance.EquipMissileIndex);
				_moveSpeed = UtilitySetting.GetCurrCharacterMoveSpeed(LocalUserData.Instance.CharacterMoveSpeed, LocalUserData.Instance.EquipMissileIndex) * 10;
				_missileSpeed = UtilitySetting.GetCurrMissileSpeed(LocalUserData.Instance.MissileSpeed, LocalUserData.Instance.EquipMissileIndex) * 100;
				_missileDelayLimitTimer = UtilitySetting.GetCurrMissileDelay(LocalUserData.Instance.MissileDelay, LocalUserData.Instance.EquipMissileIndex) * 0.1f;
				_orgHeartCnt = LocalUserData.Instance.CharacterHeartCnt;
				_heartCnt = _orgHeartCnt;
			}            
        }

        _limitDahsTimer = 0.1f;
        _dashTimer = 0f;

        if ( null != _landingEffect)
        {
            _landingEffect.SetActive(false);
            // Update reads the frameIndex of these cached animations to hide the effects.
            _landingSprAnim = _landingEffect.GetComponent<UISpriteAnimation>();
        }

        if (null != _dashEffect)
        {
            _dashEffect.SetActive(false);
            _dashSprAnim = _dashEffect.GetComponent<UISpriteAnimation>();
        }

        // Rotation is frozen on every stage except those for which IsExceptionalStage returns
        // true.
        if (false == UtilitySetting.IsExceptionalStage())
        {
           _rigidBody.constraints = RigidbodyConstraints2D.FreezeRotation;
        }

        // The start position is x -500 and y 0, keeping z.
        this.transform.localPosition = new Vector3(-500, 0, this.transform.localPosition.z);

        // These run last, so the jump count, hit state and aim are cleared after the stats have
        // been loaded.
        resetJump();
        resetHit();
        resetShoot();
    }
}
