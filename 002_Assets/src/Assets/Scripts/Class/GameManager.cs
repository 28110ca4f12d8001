/*
 * Runs one stage of play. It builds the stage's background, map, hero, boss and monsters from the
 * stage table, moves through a state machine, and applies each hit between hero, boss, monsters
 * and missiles to hearts and hit points. The constructor calls reset(), whose
 * changeState(INITIALIZE) loads everything and then chains synchronously through READY into PLAY,
 * so a new instance is already playing when construction returns. Outside callers drive the rest
 * through ChangeGameState: FAIL and SUCCESS freeze the boss and slow time, RESULT records progress
 * and shows the result, and RESET tears the scene down and initializes it again. Progress goes to
 * server user data when it exists and to local user data otherwise.
 */
using UnityEngine;
using System.Collections;




public class GameManager
{
    /// <summary>
    /// Set by the constructor, so it refers to the most recently constructed manager.
    /// </summary>
    public static GameManager Instance;
  
    /// <summary>
    /// Starts at NONE so that the first changeState(INITIALIZE) is not dropped by the same-state
    /// check in changeState.
    /// </summary>
    UtilitySetting.E_GAME_STATE _currentGameState = UtilitySetting.E_GAME_STATE.NONE;
    /// <summary>
    /// Written only by SetPrevGameState and reset(); state changes made through changeState never
    /// update it.
    /// </summary>
    public UtilitySetting.E_GAME_STATE _prevGameState { get; private set; }
    /// <summary>
    /// Seconds of play accumulated by Update only while the state is PLAY; zeroed by both Reset and
    /// reset().
    /// </summary>
    public float _gameTimer { get; private set; }
  
    /// <summary>
    /// Stage panel found in reset(). Its GAMEPanel._rootTransform slots 0 to 4 parent the
    /// background, map, hero, boss and monsters, and every load and clear method indexes into them.
    /// </summary>
    GameObject _currentScenePanelObj = null;
    /// <summary>
    /// Set by FAIL and SUCCESS and handed to GAMEUI.SetResult when RESULT is entered.
    /// </summary>
    bool _isResultSuccess = false;
    /// <summary>
    /// Stays -1 until a PLAY entry on a non-boss stage copies the stored scenario record (server Ls
    /// or the local value). Because that copy is read before SUCCESS saves, it holds the record
    /// from before this run's clear.
    /// </summary>
    public int PreviousClearScenarioStageIndex { get; private set; }
    /// <summary>
    /// Stays -1 until a PLAY entry on a boss stage copies the stored boss record (server Bs or the
    /// local value), read before SUCCESS can raise it.
    /// </summary>
    public int PreviousClearBossStageIndex { get; private set; }

    /// <summary>
    /// Tween parameters built in reset(): a scale amount of (1,1,1), half a second, and spring
    /// easing.
    /// </summary>
    Hashtable _iTweenArgs = null;
    public Hero HERO { get; private set; }
    public Boss BOSS { get; private set; }
    /// <summary>
    /// Holds the last monster struck by a hero missile, so that OnCallbackEnemyEndInvincible can
    /// re-enable its collider. That callback then sets it back to null.
    /// </summary>
    public Monster MONSTER { get; private set; }
    public GameUIPanel GAMEUI { get; private set; }
    public BackGround BACKGROUND { get; private set; }
    public GameObject MAP { get; private set; }

    /// <summary>
    /// Incremented on each entry into PLAY, including the one that follows ReBirth. IsGameEnd
    /// compares it with _successCnt.
    /// </summary>
    int _playCnt;
    /// <summary>
    /// Incremented on each entry into SUCCESS.
    /// </summary>
    int _successCnt;

    /// <summary>
    /// Instance is assigned and the global time scale and fixed step are applied before reset()
    /// loads the stage. reset() loads it by running INITIALIZE, READY and PLAY in one call.
    /// </summary>
    public GameManager()
    {
        Instance = this;

        Time.timeScale = UtilitySetting.TimeScale;
        Time.fixedDeltaTime = UtilitySetting.FixedUpdateTimeScale;

        reset();
    }

    /// <summary>
    /// Not a MonoBehaviour method, so the timer advances only when an owner calls this, once per
    /// frame to match Time.deltaTime. Adding time only in PLAY means PAUSE, FAIL, SUCCESS and
    /// RESULT all stop the timer.
    /// </summary>
    public void Update()
    {
        if (_currentGameState == UtilitySetting.E_GAME_STATE.PLAY)
        {
            _gameTimer += Time.deltaTime * UtilitySetting.TimeScale;
        }
    }

    /// <summary>
    /// Tears down the current stage and builds it again. clearENEMY runs before clearBOSS because
    /// it clears monster missiles through BOSS, which clearBOSS sets to null. When this is reached
    /// through the RESET state, the current state is RESET, so the closing change to INITIALIZE is
    /// not skipped and reloads everything up to PLAY.
    /// </summary>
    public void Reset()
    {
        clearBG();
        clearMAP();
        clearHERO ();
        clearENEMY();
        clearBOSS();

        if (null != GAMEUI)
        {
            // Mode 0 is the plain reset; ReBirth uses modes 1 and 2.
            GAMEUI.ResetUI(0);
        }

        // Runs after the DestroyImmediate calls, so the torn-down stage's assets can be unloaded
        // before INITIALIZE loads the next prefabs.
        Resources.UnloadUnusedAssets();
        System.GC.Collect(System.GC.MaxGeneration, System.GCCollectionMode.Forced);

        _gameTimer = 0f;
        changeState(UtilitySetting.E_GAME_STATE.INITIALIZE);
    }

    /// <summary>
    /// Public entry to the state machine. A request for the state that is already current is
    /// ignored, so re-entering a state does not rerun its action.
    /// </summary>
    public void ChangeGameState(UtilitySetting.E_GAME_STATE newState)
    {
        changeState(newState);
    }
    public UtilitySetting.E_GAME_STATE GetCurrentGameState()
    {
        return _currentGameState;
    }
    public void SetPrevGameState(UtilitySetting.E_GAME_STATE newState)
    {
        _prevGameState = newState;
    }
    public UtilitySetting.E_GAME_STATE GetPrevGameState()
    {
        return _prevGameState;
    }
    /// <summary>
    /// Forwards the landing type to the hero and does nothing when no hero is loaded.
    /// </summary>
    public void SetHeroLanding(int type = 0)
    {
        if (null != HERO)
        {
            HERO.SetLanding(type);
        }
    }
    /// <summary>
    /// Removes one heart and never goes below zero, so 3 hearts become 2 and 0 stays 0. The hero
    /// receives OnCallbackHeroEndInvincible to call when its hit invincibility ends, and type 1
    /// also triggers a damage jump. The UI is updated even without a hero, and in that case it is
    /// sent 0.
    /// </summary>
    public void SetHeroHitObstacle(int type)
    {
        int heroHeartCnt = 0;
        if (null != HERO)
        {
            heroHeartCnt = HERO.GetHeartCnt() - 1;
            if (heroHeartCnt < 0)
            {
                heroHeartCnt = 0;
            }
            HERO.Hit(OnCallbackHeroEndInvincible);
            HERO.SetHeartCnt(heroHeartCnt);

            if (type == 1)
            {
                HERO.DamageJump();
            }

        }
        if (null != GAMEUI)
        {
            GAMEUI.SetHeroHeartCnt(heroHeartCnt);
        }
    }
    /// <summary>
    /// The missile's collider is switched off and the missile reset first. The hero then loses the
    /// boss's damage in hearts, floored at zero: with 3 hearts, damage 2 leaves 1 and damage 5
    /// leaves 0. Without a boss the damage is 0, so the hero still goes through Hit but keeps its
    /// hearts.
    /// </summary>
    public void SetHeroHitByMissile(Missile m)
    {
        if (null != m)
        {
            m.EnableBoxCollider(false);
            m.Reset();
        }
        byte dmg = 0;
        if (null != BOSS)
        {
            dmg = BOSS.GetDamage();
        }

        int heroHeartCnt = 0;
        if (null != HERO)
        {
            heroHeartCnt = HERO.GetHeartCnt() - dmg;
            if (heroHeartCnt < 0)
            {
                heroHeartCnt = 0;
            }
            HERO.Hit(OnCallbackHeroEndInvincible);
            HERO.SetHeartCnt(heroHeartCnt);
        }
        if (null != GAMEUI)
        {
            GAMEUI.SetHeroHeartCnt(heroHeartCnt);
        }
    }
    /// <summary>
    /// Contact between hero and boss hurts both. The hero loses one heart and the boss one hit
    /// point, each floored at zero, and each gets its own invincibility-end callback. The boss's
    /// new hit points are then checked for a candle: with 30 max and 3 candles lit, dropping from
    /// 21 to 20 puts one out.
    /// </summary>
    public void SetHeroHitByBoss(Boss b)
    {
        int heroHeartCnt = 0;
        float bossHp = 0f;

        if (null != HERO)
        {
            heroHeartCnt = HERO.GetHeartCnt() - 1;
            if (heroHeartCnt < 0)
            {
                heroHeartCnt = 0;
            }
            HERO.Hit(OnCallbackHeroEndInvincible);
            HERO.SetHeartCnt(heroHeartCnt);
        }
        if (null != BOSS)
        {
            // Subtracting 1d makes the arithmetic double before the cast back to float; a boss at
            // 0.5 would reach -0.5 and be clamped to 0.
            bossHp = (float)(BOSS.GetHp() - 1d);
            if (bossHp < 0f)
            {
                bossHp = 0f;
            }
            BOSS.Hit(OnCallbackEnemyEndInvincible);
            BOSS.SetHp(bossHp);
        }

        if (this.calculateBossLifeCandle(bossHp, BOSS.GetMAXHp()))
        {
            BACKGROUND.SetOffCandle();
        }
        if (null != GAMEUI)
        {
            GAMEUI.SetHeroHeartCnt(heroHeartCnt);
        }
    }
    /// <summary>
    /// Same one-for-one exchange with a monster: the hero loses one heart and the given monster one
    /// hit point, both floored at zero. Only boss damage goes through the candle check.
    /// </summary>
    public void SetHeroHitByMonster(Monster m)
    {
        int heroHeartCnt = 0;
        float mosterHp = 0f;

        if (null != HERO)
        {
            heroHeartCnt = HERO.GetHeartCnt() - 1;
            if (heroHeartCnt < 0)
            {
                heroHeartCnt = 0;
            }
            HERO.Hit(OnCallbackHeroEndInvincible);
            HERO.SetHeartCnt(heroHeartCnt);
        }
        if (null != m)
        {
            mosterHp = m.GetHp() - 1f;
            if (mosterHp < 0f)
            {
                mosterHp = 0f;
            }
            m.Hit(OnCallbackEnemyEndInvincible);
            m.SetHp(mosterHp);
        }

        if (null != GAMEUI)
        {
            GAMEUI.SetHeroHeartCnt(heroHeartCnt);
        }
    }
    /// <summary>
    /// The missile is reset and the hero's damage is applied. Enemy type 2 is the boss, whose hit
    /// points are also checked for candles; any other type is treated as a monster. With damage 3,
    /// a monster at 2 hit points ends at 0 and a boss at 10 ends at 7.
    /// </summary>
    public void SetEnemyHitByMissile(Missile m, Enemy enemy)
    {
        if (null != m)
        {
            m.Reset();
        }
        float damage = 0f;
        if (null != HERO)
        {
            damage = HERO.GetDamage();
        }
        float enemyHp = 0f;
        if (enemy.GetEnemyType() == 2)
        {
            if (null != BOSS)
            {
                enemyHp = BOSS.GetHp() - damage;
                if (enemyHp < 0f)
                {
                    enemyHp = 0f;
                }
                BOSS.Hit(OnCallbackEnemyEndInvincible);
                BOSS.SetHp(enemyHp);
            }
            if (this.calculateBossLifeCandle(enemyHp, BOSS.GetMAXHp()))
            {
                BACKGROUND.SetOffCandle();
            }
        }
        else
        {
            // The cast expects every non-boss enemy to be a Monster. Storing it lets
            // OnCallbackEnemyEndInvincible find this monster later.
            MONSTER = (Monster)enemy;
            enemyHp = MONSTER.GetHp() - damage;
            if (enemyHp < 0f)
            {
                enemyHp = 0f;
            }
            MONSTER.Hit(OnCallbackEnemyEndInvincible);
            MONSTER.SetHp(enemyHp);
        }
    }
    /// <summary>
    /// Returns true once any play has been counted and plays are not fewer than successes; for
    /// example, one play with no success, or one play with one success, both give true. Both
    /// counters are zeroed on INITIALIZE and also by saveLastPlayStageIndex when the tutorial popup
    /// flag is set, and this then returns false.
    /// </summary>
    public bool IsGameEnd()
    {
        if (_playCnt == 0 && _successCnt == 0)
        {
            return false;
        }

        if (_playCnt >= _successCnt)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Continues a failed run. isAds true maps to rebirth type 1 and UI mode 2, while false maps to
    /// type 0 and UI mode 1. The server-loading display stays on while the rebirth is tracked, the
    /// boss resumes its action order with the three colliders that FAIL switched off enabled again,
    /// and the hero is revived. IsPossibleToRise stays false until the next INITIALIZE.
    /// </summary>
    public void ReBirth(bool isAds = true)
    {
        int rebirthType = isAds ? 1 : 0;
        if (null != UIManager.Instance)
        {
            UIManager.Instance.SetActiveServerLoading(true);
        }
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_respawn", false);
        }
        if (null != GAMEUI)
        {
            if (rebirthType == 0)
            {
                GAMEUI.ResetUI(1);
            }
            else
            {
                GAMEUI.ResetUI(2);
            }
        }

        setRebirthTrackingData(rebirthType);

        if (null != BOSS)
        {
            BOSS.ContinueActionOrder();
            BOSS.MissileBoxColliderEnable(true);
            BOSS.EnemyBoxColliderEnable(true);
            BOSS.MonsterBoxColliderEnable(true);
        }
        if (null != HERO)
        {
            HERO.Rebirth(rebirthType);
        }
        UtilitySetting.IsPossibleToRise = false;

        if (null != UIManager.Instance)
        {
            UIManager.Instance.SetActiveServerLoading(false);
        }

        // Entering PLAY again counts another play and re-reads the previous clear record.
        ChangeGameState(UtilitySetting.E_GAME_STATE.PLAY);
    }
    // 주인공 피격무적 모드 종료 콜백
    void OnCallbackHeroEndInvincible()
    {
        // Passed to every hero Hit call in this class; turns the boss's missile and enemy
        // colliders back on.
        if (null != BOSS)
        {
            BOSS.MissileBoxColliderEnable(true);
            BOSS.EnemyBoxColliderEnable(true);
        }
    }
    // 적 피격무적 모드 종료 콜백
    void OnCallbackEnemyEndInvincible()
    {
        // Passed to every boss and monster Hit call. It re-enables the hero's missile collider and
        // the boss's enemy collider, then the stored monster's, and drops MONSTER so a later
        // callback does not touch that monster again.
        if (null != HERO)
        {
            HERO.MissileBoxColliderEnable(true);
        }
        if (null != BOSS)
        {
            BOSS.EnemyBoxColliderEnable(true);
        }
        if (null != MONSTER)
        {
            MONSTER.EnemyBoxColliderEnable(true);
            MONSTER = null;
        }
    }

    /// <summary>
    /// Stores the new state before running its action, so any ChangeGameState made inside that
    /// action nests, and the newest state is the one left current.
    /// </summary>
    void changeState(UtilitySetting.E_GAME_STATE newState)
    {
        if (_currentGameState == newState)
        {
            return;
        }
        
        _currentGameState = newState;
        activeStateAction();
    }
    /// <summary>
    /// Entry action for each state. INITIALIZE, READY and RESET move on by themselves, so one
    /// INITIALIZE runs READY and PLAY before returning. FAIL and SUCCESS wait for an outside
    /// change, and PAUSE does nothing.
    /// </summary>
    void activeStateAction()
    {
        switch (_currentGameState)
        {
            case UtilitySetting.E_GAME_STATE.INITIALIZE:
                {
                    // PLAY_GAME_CNT counts stage starts across instances, and its parity
                    // alternates the background music: an even count picks Stage01 and an odd
                    // count picks Stage02.
                    UtilitySetting.PLAY_GAME_CNT += 1;
                    if (null != SoundManager.Instance)
                    {
                        if (UtilitySetting.PLAY_GAME_CNT % 2 == 0)
                        {
                            SoundManager.Instance.PlayBGM("LostHeart_Stage01");
                        }
                        else
                        {
                            SoundManager.Instance.PlayBGM("LostHeart_Stage02");
                        }
                    }

                    // Per-run state is cleared here: the result flag, the play and success
                    // counters, the monster clear count, and the rebirth permission that ReBirth
                    // clears.
                    _isResultSuccess = false;
                    _playCnt = 0;
                    _successCnt = 0;

                    UtilitySetting.MonsterClearCnt = 0;
                    UtilitySetting.IsPossibleToRise = true;

                    // Restores normal speed after FAIL or SUCCESS left it at 0.5.
                    Time.timeScale = UtilitySetting.TimeScale;

                    // Format string for the background and map prefab paths, filled in with each
                    // resource name from the stage table.
                    string stageDataPath = UtilitySetting.GetCurrSelectStageDataPath();

                    // The boss must load before the monsters, because loadEnemy registers each
                    // monster with BOSS. The hero must also exist before the UI reads its hearts
                    // just below.
                    loadBG(stageDataPath);
                    loadMAP(stageDataPath);
                    loadHero ();
                    loadBoss ();
                    loadEnemy ();
                    if (null != GAMEUI && null != HERO)
                    {
                        GAMEUI.ResetScore();
                        GAMEUI.ResetHeroHeartCnt(HERO.GetHeartCnt());
                        GAMEUI.ResetHeroMaxHeartCnt(HERO.GetMAXHeartCnt());
                    }

                    // Moves straight on, so INITIALIZE never stays the current state after this
                    // call.
                    ChangeGameState(UtilitySetting.E_GAME_STATE.READY);
                    break;
                }
            case UtilitySetting.E_GAME_STATE.READY:
                {
                    if (null != GAMEUI) 
					{
						// Stages that the helper reports as exceptional get no boss-name banner.
						if (!UtilitySetting.IsExceptionalStage())
                        {
                            string stageBossName = LowData._stageLowData.DataInfoDic[(byte)(UtilitySetting.CURRENT_STAGE_INDEX)].StageBossName_c;
                            GAMEUI.ActiveStageBossNameEffect(stageBossName);
                        }
                    }

                    ChangeGameState(UtilitySetting.E_GAME_STATE.PLAY);
                    break;
                }
            case UtilitySetting.E_GAME_STATE.PLAY:
                {
                    // Tyoe_b 2 is the boss stage kind, the one saveLastPlayStageIndex handles as
                    // hell mode. Server data is used when it exists and local data otherwise.
                    if (LowData._stageLowData.DataInfoDic[(byte)(UtilitySetting.CURRENT_STAGE_INDEX)].Tyoe_b == 2)
                    {
                        if (ServerUserData.Instance != null)
                        {
                            PreviousClearBossStageIndex = ServerUserData.Instance.Bs;
                        }
                        else
                        {
                            PreviousClearBossStageIndex = LocalUserData.Instance.LastClearBossStageIndex;



                        }
                    }
                    else
                    {



                        if (ServerUserData.Instance != null)
                        {
                            PreviousClearScenarioStageIndex = ServerUserData.Instance.Ls;
                        }
                        else
                        {
                            PreviousClearScenarioStageIndex = LocalUserData.Instance.LastClearScenarioStageIndex;
                        }
                    }
                    
                    // Counted on every entry into PLAY, so a ReBirth back into PLAY counts as
                    // another play.
                    _playCnt += 1;
                    break;
                }
            case UtilitySetting.E_GAME_STATE.FAIL:
                {
                    Resources.UnloadUnusedAssets();
                    System.GC.Collect(System.GC.MaxGeneration, System.GCCollectionMode.Forced);

					// Half speed during the fail sequence; RESULT and INITIALIZE restore
					// UtilitySetting.TimeScale.
					Time.timeScale = 0.5f;
					_isResultSuccess = false;

					if (null != GAMEUI) 
					{
                        if (null != BOSS)
                        {
                            // Share of boss hit points removed: a maximum of 30 with 12 left gives
                            // (30 - 12) / 30 = 0.6 on the slider.
                            float progress = (BOSS.GetMAXHp() - BOSS.GetHp()) / BOSS.GetMAXHp();
                            GAMEUI.SetSliderValue(progress);
                        }
            			GAMEUI.VisibleUIBtn(false); 
					}
                    
                    if (null != HERO)
                    {
                        HERO.StageFailReset();
                    }
                    if (null != BOSS)
                    {
                        BOSS.EndOfGame();
                        // These three colliders stay off until ReBirth turns them back on or a new
                        // stage is loaded.
                        BOSS.MissileBoxColliderEnable(false);
                        BOSS.EnemyBoxColliderEnable(false);
                        BOSS.MonsterBoxColliderEnable(false);
                    }

                    // StageClear Check
                    UtilitySetting.IS_STAGE_CLEAR = false;
                    break;
                }
            case UtilitySetting.E_GAME_STATE.SUCCESS:
                {
					// Same slowdown as FAIL; RESULT restores normal speed.
					Time.timeScale = 0.5f;
					_isResultSuccess = true;	
					// Feeds IsGameEnd; saveLastPlayStageIndex below may zero it again when the
					// tutorial flag is set.
					_successCnt += 1;

					if (null != GAMEUI) 
					{
						GAMEUI.VisibleUIBtn (false);
					}

                    if (null != HERO)
                    {
                        HERO.ChangeState(E_HERO_STATE.IDLE);
                        HERO.StageClearReset();
                    }
                    if (null != BOSS)
                    {
                        BOSS.EndOfGame();
                        BOSS.MissileBoxColliderEnable(false);
                        BOSS.EnemyBoxColliderEnable(false);
                        BOSS.MonsterBoxColliderEnable(false);
                    }

                    // Type 1 saves clear progress. RESULT calls this with 0, which only applies
                    // the tutorial-flag counter reset.
                    saveLastPlayStageIndex(1);
                    break;
                }
            case UtilitySetting.E_GAME_STATE.RESULT:
                {
                    Time.timeScale = UtilitySetting.TimeScale;

                    saveLastPlayStageIndex(0);

                    if (null != GAMEUI)
                    {
                        // Reports the outcome that FAIL or SUCCESS recorded.
                        GAMEUI.SetResult(_isResultSuccess);
                    }
                
                    break;
                }
            case UtilitySetting.E_GAME_STATE.PAUSE:
                {
                    break;
                }
            case UtilitySetting.E_GAME_STATE.RESET:
                {
                    // Reset ends by entering INITIALIZE, so the RESET state lasts only for this
                    // call.
                    Reset();
                    break;
                }
        }   
    }

    /// <summary>
    /// Decides whether one candle goes out by splitting the maximum into thirds: with 30 max the
    /// marks are 20 and 10. Three lit candles drop to two at 20 or less, two drop to one at 10 or
    /// less, and the last goes out at 0. Any other candle count, or no background, gives false. A
    /// call returns true at most once, so one hit puts out at most one candle even if it crosses
    /// two marks.
    /// </summary>
    bool calculateBossLifeCandle(float currHp, float maxHp)
    {
        if (null == BACKGROUND)
        {
            return false;
        }

        float lifeInterval = maxHp / 3;

        if (BACKGROUND.GetCandleCnt() == 1 && currHp <= 0f)
        {
            return true;
        }
        else if (BACKGROUND.GetCandleCnt() == 2 && currHp <= lifeInterval)
        {
            return true;
        }
        else if (BACKGROUND.GetCandleCnt() == 3 && currHp <= (lifeInterval * 2))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Instantiates the background named in the stage table under slot 0 and initializes its
    /// BackGround component. If there is no panel or no table entry for the current stage,
    /// BACKGROUND is left unchanged.
    /// </summary>
    void loadBG(string path)
    {
        if (null == _currentScenePanelObj)
        {
            return;
        }

        if (!LowData._stageLowData.DataInfoDic.ContainsKey((byte)UtilitySetting.CURRENT_STAGE_INDEX))
        {
            return;
        }

        GameObject newObj = GameObject.Instantiate(Resources.Load(string.Format(path, LowData._stageLowData.DataInfoDic[(byte)(UtilitySetting.CURRENT_STAGE_INDEX)].BgName_c)) as GameObject);
        if (null != newObj)
        {
            // Parenting first and then setting zero position, unit scale and identity rotation
            // puts the prefab at the slot's origin, whatever its own transform was.
            newObj.transform.parent = _currentScenePanelObj.GetComponent<GAMEPanel>()._rootTransform[0];
            newObj.transform.localPosition = Vector3.zero;
            newObj.transform.localScale = Vector3.one;
            newObj.transform.localRotation = Quaternion.identity;

            newObj.gameObject.name = LowData._stageLowData.DataInfoDic[(byte)UtilitySetting.CURRENT_STAGE_INDEX].BgName_c.ToString();
            BACKGROUND = newObj.GetComponent<BackGround>();
            BACKGROUND.Initialize();
        }
    }
    void loadMAP(string path)
    {
        if (null == _currentScenePanelObj)
        {
            return;
        }
        GameObject objMap = GameObject.Instantiate(Resources.Load(string.Format(path, 
            LowData._stageLowData.DataInfoDic[(byte)(UtilitySetting.CURRENT_STAGE_INDEX)].MapName_c)) as GameObject);
        if (null != objMap)
        {
            objMap.transform.parent = this._currentScenePanelObj.GetComponent<GAMEPanel>()._rootTransform[1];
            objMap.transform.localPosition = Vector3.zero;
            objMap.transform.localScale = Vector3.one;
            objMap.transform.localRotation = Quaternion.identity;

            this.MAP = objMap;

            objMap.gameObject.name = LowData._stageLowData.DataInfoDic[(byte)(UtilitySetting.CURRENT_STAGE_INDEX)].MapName_c.ToString();
			// Stage index 1 uses the TutorialMap component; every other stage uses Map.
			if (UtilitySetting.CURRENT_STAGE_INDEX == 1) {
				this.MAP.GetComponent<TutorialMap> ().Init ();
			} 
			else {
				this.MAP.GetComponent<Map> ().Initialize ();
			}
        }
    }
    /// <summary>
    /// The hero prefab loads from a fixed path under slot 2 and gets a newly added InputManager
    /// before its Hero component is initialized.
    /// </summary>
    void loadHero()
    {
        if (null == _currentScenePanelObj)
        {
            return;
        }

        string path = "Prefabs/Hero/Hero";
        GameObject newObj = GameObject.Instantiate(Resources.Load(path) as GameObject);
        if (null != newObj)
        {
            newObj.transform.parent = _currentScenePanelObj.GetComponent<GAMEPanel>()._rootTransform[2];
            newObj.transform.localPosition = Vector3.zero;
            newObj.transform.localScale = Vector3.one;
            newObj.transform.localRotation = Quaternion.identity;

            newObj.AddComponent<InputManager>().Initialize();

            HERO = newObj.GetComponent<Hero>();
            HERO.Initialize();
        }   
    }
    /// <summary>
    /// Resolves the boss through two tables: the stage entry gives BossIndex_b, and the character
    /// entry gives BossName_c, which is formatted into the type-0 enemy path. A missing entry, an
    /// empty name or a missing prefab returns early and leaves BOSS as it was, which is null after
    /// Reset.
    /// </summary>
    void loadBoss()
    {
        if (null == _currentScenePanelObj)
        {
            return;
        }

        string path = UtilitySetting.GetCurrSelectStageEnemyDataPath(0);

        if (!LowData._stageLowData.DataInfoDic.ContainsKey((byte)UtilitySetting.CURRENT_STAGE_INDEX))
        {
            return;
        }

        byte bossIndex = LowData._stageLowData.DataInfoDic[(byte)(UtilitySetting.CURRENT_STAGE_INDEX)].BossIndex_b;
        if (!LowData._characterLowData.DataInfoDic.ContainsKey(bossIndex))
        {
            return;
        }
        string bossName = LowData._characterLowData.DataInfoDic[bossIndex].BossName_c;
        if (string.IsNullOrEmpty(bossName))
        {
            return;
        }

        var resLoadedObj = Resources.Load(string.Format(path, bossName)) as GameObject;
        if (null == resLoadedObj)
        {
            return;
        }
        GameObject newObj = GameObject.Instantiate(resLoadedObj);
        if (null != newObj)
        {
            newObj.transform.parent = _currentScenePanelObj.GetComponent<GAMEPanel>()._rootTransform[3];
            newObj.transform.localPosition = Vector3.zero;
            newObj.transform.localScale = Vector3.one;
            newObj.transform.localRotation = Quaternion.identity;

            BOSS = newObj.GetComponent<Boss>();
            BOSS.Initialize(0);
        }
    }
    /// <summary>
    /// Creates MonsterAppearMaxCnt_b copies of the stage's monster under slot 4, giving each its
    /// loop index and registering it with the boss under that same index. The name comes from the
    /// character table's BossName_c column, as it does for the boss, and a count of 0 creates none.
    /// </summary>
    void loadEnemy()
    {
        if (null == _currentScenePanelObj)
        {
            return;
        }

        string path = UtilitySetting.GetCurrSelectStageEnemyDataPath(1);

        if (!LowData._stageLowData.DataInfoDic.ContainsKey((byte)UtilitySetting.CURRENT_STAGE_INDEX))
        {
            return;
        }

        byte monsterIndex = LowData._stageLowData.DataInfoDic[(byte)(UtilitySetting.CURRENT_STAGE_INDEX)].MonsterIndex_b;
        if (!LowData._characterLowData.DataInfoDic.ContainsKey(monsterIndex))
        {
            return;
        }
        string monsterName = LowData._characterLowData.DataInfoDic[monsterIndex].BossName_c;

        int monsterMaxCount = LowData._stageLowData.DataInfoDic[(byte)(UtilitySetting.CURRENT_STAGE_INDEX)].MonsterAppearMaxCnt_b;

        for (int itr=0; itr < monsterMaxCount; ++itr)
        {
            GameObject newObj = GameObject.Instantiate(Resources.Load(string.Format(path, monsterName)) as GameObject);

            if (null != newObj)
            {
                newObj.transform.parent = _currentScenePanelObj.GetComponent<GAMEPanel>()._rootTransform[4];

                newObj.transform.localPosition = Vector3.zero;
                newObj.transform.localScale = Vector3.one;
                newObj.transform.localRotation = Quaternion.identity;

                Monster m = newObj.GetComponent<Monster>();
                m.Initialize(itr);
                if (null != BOSS)
                {
                    BOSS.CreateMonster(itr, m);
                }
            }
        } 
    }

    void resetGame()
    {
        _isResultSuccess = false;
    }
    /// <summary>
    /// Children are destroyed from the last index down, so removing one never shifts those still to
    /// visit. DestroyImmediate removes them before INITIALIZE loads replacements in the same call.
    /// The panel must already have been found by reset().
    /// </summary>
    void clearBG()
    {
        Transform c = _currentScenePanelObj.GetComponent<GAMEPanel>()._rootTransform[0];
        if (null != c)
        {
            for (int itr = c.childCount - 1; itr >= 0; --itr)
            {
                GameObject.DestroyImmediate(c.GetChild(itr).gameObject);
            }
        }
        BACKGROUND = null;
    }
    /// <summary>
    /// Same reverse-order removal for the map in slot 1, after which MAP is dropped.
    /// </summary>
    void clearMAP()
    {
        Transform m = _currentScenePanelObj.GetComponent<GAMEPanel>()._rootTransform[1];
        if (null != m)
        {
            for (int itr = m.childCount - 1; itr >= 0; --itr)
            {
                GameObject.DestroyImmediate(m.GetChild(itr).gameObject);
            }
        }
        MAP = null;
    }
    /// <summary>
    /// Clears hero missiles while HERO is still set, then empties slot 2. A child whose name
    /// contains "Manager" is kept but emptied by destroying its first child until none remain;
    /// every other child is destroyed.
    /// </summary>
    void clearHERO()
    {
        if (null != HERO)
        {
            HERO.ClearMissiles();
        }

        Transform h = _currentScenePanelObj.GetComponent<GAMEPanel>()._rootTransform[2];
        if (null != h)
        {
            for (int itr1 = h.childCount - 1; itr1 >= 0; --itr1)
            {
                if (h.GetChild(itr1).gameObject.name.Contains("Manager"))
                {
                    while (true)
                    {
                        int removeCnt = h.GetChild(itr1).transform.childCount;
                        if (removeCnt <= 0)
                        {
                            break;
                        }
                        GameObject.DestroyImmediate(h.GetChild(itr1).transform.GetChild(0).gameObject);
                    }
                }
                else
                {
                    GameObject.DestroyImmediate(h.GetChild(itr1).gameObject);
                }
            }
        }
        HERO = null;
    }
    /// <summary>
    /// Works like clearHERO on the boss slot 3: boss missiles are cleared first, "Manager" children
    /// are emptied but kept, and everything else is destroyed.
    /// </summary>
    void clearBOSS()
    {
        if (null != BOSS)
        {
            BOSS.ClearMissiles();
        }

        Transform b = _currentScenePanelObj.GetComponent<GAMEPanel>()._rootTransform[3];
        if (null != b)
        {
            for (int itr1 = b.childCount - 1; itr1 >= 0; --itr1)
            {
                if (b.GetChild(itr1).gameObject.name.Contains("Manager"))
                {
                    while (true)
                    {
                        int removeCnt = b.GetChild(itr1).transform.childCount;
                        if (removeCnt <= 0)
                        {
                            break;
                        }
                        GameObject.DestroyImmediate(b.GetChild(itr1).transform.GetChild(0).gameObject);
                    }
                }
                else
                {
                    GameObject.DestroyImmediate(b.GetChild(itr1).gameObject);
                }
            }
        }
        BOSS = null;
    }
    /// <summary>
    /// Slot 4 needs at least one child. Child 0 is kept and emptied; then the loop keeps destroying
    /// child 1 without advancing its counter, since each DestroyImmediate lowers childCount until
    /// only child 0 remains.
    /// </summary>
    void clearENEMY()
    {
        if (null != BOSS)
        {
            BOSS.ClearMonsterMissile();
        }

        Transform e = _currentScenePanelObj.GetComponent<GAMEPanel>()._rootTransform[4];
        if (null != e)
        {
            while (true)
            {
                int removeCnt = e.GetChild(0).transform.childCount;
                if (removeCnt <= 0)
                {
                    break;
                }

                GameObject.DestroyImmediate(e.GetChild(0).transform.GetChild(0).gameObject);
            }
            
            for (int itr1 = 1; itr1 < e.childCount;)
            {
                GameObject.DestroyImmediate(e.GetChild(1).gameObject);
            }
        }
        MONSTER = null;
    }

    /// <summary>
    /// Records progress after a run. If the tutorial popup flag is set, from server data or from
    /// local options, both play counters first go to zero. Only type 1, which SUCCESS uses, goes on
    /// from there. Boss stages update the boss record and hell achievements; Tyoe_b 0 stages update
    /// the scenario record, last-play date, daily sale counter and achievement 7; other stages
    /// update only the scenario record and send their named tracking.
    /// </summary>
    private void saveLastPlayStageIndex(int type)
    {
        //############ Tutorial Popup Show ##############
        if (ServerUserData.Instance != null)
        {
            if (ServerUserData.Instance.IsTutorialShow)
                _playCnt = _successCnt = 0;
        }
        else
        {
            if (DataManager.Instance._optionSetting.GetIsTutorialShow())
                _playCnt = _successCnt = 0;
        }



        if (type == 1)
        {
            // Check HellMode
            if (LowData._stageLowData.DataInfoDic[(byte)(UtilitySetting.CURRENT_STAGE_INDEX)].Tyoe_b == 2)
            {
                if (UtilitySetting.CURRENT_STAGE_INDEX < 19)
                {
                    // A boss stage with an index below 19 logs this error and returns without
                    // saving anything.
                    Debug.LogError(" !!!!! BOSS STAGE INDEX ERROR !!!!! : " + (UtilitySetting.CURRENT_STAGE_INDEX < 19).ToString());
                    return;
                }

                // Boss clears leave the stage-clear flag false; only normal clears set it.
                UtilitySetting.IS_STAGE_CLEAR = false;

                // Achieve _ 22. Boss 지옥의 수호자 처치
                if (UtilitySetting.CURRENT_STAGE_INDEX == (UtilitySetting.MAX_STAGE_INDEX * 2 + 3)
                 && UtilitySetting.CURRENT_STAGE_INDEX == LowData._stageLowData.DataInfoDic.Count)
                {
                    // Reached only when the stage is both MAX_STAGE_INDEX * 2 + 3 and equal to the
                    // table's entry count; achievements 8 and 9 are both checked there.
                    if (null != NativeManager.Instance)
                    {
                        NativeManager.Instance.CheckAchievement(8);
                    }

                    // Achieve _ 23. 노멀 + 지옥 클리어
                    if (null != NativeManager.Instance)
                    {
                        NativeManager.Instance.CheckAchievement(9);
                    }
                }

                // Tracking and the new record happen only when this stage beats the stored boss
                // record. With a record of 20, clearing 20 again sends nothing, while clearing 21
                // sends tracking and stores 21.
                if (ServerUserData.Instance != null)
                {
                    if (ServerUserData.Instance.Bs < (UtilitySetting.CURRENT_STAGE_INDEX))
                    {
                        setClearBossTrackingData((UtilitySetting.CURRENT_STAGE_INDEX));
                        ServerUserData.Instance.SetBs((UtilitySetting.CURRENT_STAGE_INDEX));
                    }
                }
                else
                {
                    if (LocalUserData.Instance.LastClearBossStageIndex < (UtilitySetting.CURRENT_STAGE_INDEX))
                    {
                        setClearBossTrackingData((UtilitySetting.CURRENT_STAGE_INDEX));
                        LocalUserData.Instance.SetLastClearBossStageIndex((UtilitySetting.CURRENT_STAGE_INDEX));
                    }
                }
            }
            else
            {
                // Check NormalMode
                if (LowData._stageLowData.DataInfoDic[(byte)(UtilitySetting.CURRENT_STAGE_INDEX)].Tyoe_b == 0)
                {
                    // Both the local option and, when present, the server copy get the current
                    // play date.
                    if (null != DataManager.Instance && DataManager.Instance._optionSetting != null)
                    {
                        DataManager.Instance._optionSetting.SetLasPlayDate();
                    }
                    if (ServerUserData.Instance != null)
                    {
                        ServerUserData.Instance.SetLSD(ServerUserData.Instance.ServerNOWDateDateTime);
                    }
                    
                    // Set only for normal-mode clears; FAIL and boss clears set it false.
                    UtilitySetting.IS_STAGE_CLEAR = true;

                    // Achieve _ 19. Boss 절망의 파괴자 처치
                    if (UtilitySetting.CURRENT_STAGE_INDEX == (UtilitySetting.MAX_STAGE_INDEX + 3))
                    {
                        if (null != NativeManager.Instance)
                        {
                            NativeManager.Instance.CheckAchievement(7);
                        }
                    }

                    if (ServerUserData.Instance != null)
                    {
                        // Only a new scenario record goes further: it sets the daily sale counter
                        // to 1 when the IK flag is on and the counter is still below 1, sends
                        // tracking with the index minus 3 (so index 4 reports scenario_clear_1),
                        // and stores the index.
                        if (ServerUserData.Instance.Ls < (UtilitySetting.CURRENT_STAGE_INDEX))
                        {

                            ////////////// Daily Sale Cash Mission Key //////////////
                            if (ServerUserData.Instance.IK && ServerUserData.Instance.IKUC < 1)
                            {
                                ServerUserData.Instance.SetIKUC(1);
                            }
                            ////////////// Daily Sale Cash Mission Key //////////////

                            setClearScenarioTrackingData((UtilitySetting.CURRENT_STAGE_INDEX) - 3);
                            ServerUserData.Instance.SetLs((UtilitySetting.CURRENT_STAGE_INDEX));
                        }
                    }
                    else
                    {
                        if (LocalUserData.Instance.LastClearScenarioStageIndex < (UtilitySetting.CURRENT_STAGE_INDEX))
                        {
                            setClearScenarioTrackingData((UtilitySetting.CURRENT_STAGE_INDEX) - 3);
                            LocalUserData.Instance.SetLastClearScenarioStageIndex((UtilitySetting.CURRENT_STAGE_INDEX));
                        }
                    }
                }
                else
                {
                    // Stages that are neither boss nor normal send named events for indexes 2 and
                    // 3. The scenario record still advances, but no scenario_clear event is sent.
                    if ((UtilitySetting.CURRENT_STAGE_INDEX) == 2)
                    {
                        if (null != NativeManager.Instance)
                        {
                            NativeManager.Instance.SetNewUserTrackingActivity("friendship");
                            NativeManager.Instance.SetCustomTrackingActivity("friendship");
                        }
                    }
                    else if ((UtilitySetting.CURRENT_STAGE_INDEX) == 3)
                    {
                        if (null != NativeManager.Instance)
                        {
                            NativeManager.Instance.SetNewUserTrackingActivity("division");
                            NativeManager.Instance.SetCustomTrackingActivity("division");
                        }
                    }

                    if (ServerUserData.Instance != null)
                    {
                        if (ServerUserData.Instance.Ls < (UtilitySetting.CURRENT_STAGE_INDEX))
                        {
                            ServerUserData.Instance.SetLs((UtilitySetting.CURRENT_STAGE_INDEX));
                        }
                    }
                    else
                    {
                        if (LocalUserData.Instance.LastClearScenarioStageIndex < (UtilitySetting.CURRENT_STAGE_INDEX))
                        {
                            LocalUserData.Instance.SetLastClearScenarioStageIndex((UtilitySetting.CURRENT_STAGE_INDEX));
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Hell stages are numbered as index minus 3 minus MAX_STAGE_INDEX, so index MAX_STAGE_INDEX +
    /// 4 reports hell_clear_1. Only that first stage also goes to the new-user event; every stage
    /// goes to the custom event.
    /// </summary>
    private void setClearBossTrackingData(int currClearStageIndex)
    {
        if (null == NativeManager.Instance)
        {
            return;
        }

        int tempStageIndex = currClearStageIndex - 3 - UtilitySetting.MAX_STAGE_INDEX;

        string trackingEventName = string.Format("hell_clear_{0}", tempStageIndex);

        if (tempStageIndex == 1)
        {
            NativeManager.Instance.SetNewUserTrackingActivity(trackingEventName);
        }
        NativeManager.Instance.SetCustomTrackingActivity(trackingEventName);
    }
    /// <summary>
    /// Receives the already-offset scenario number; number 1 also goes to the new-user event.
    /// </summary>
    private void setClearScenarioTrackingData(int currClearStageIndex)
    {
        if (null == NativeManager.Instance)
        {
            return;
        }

        string trackingEventName = string.Format("scenario_clear_{0}", currClearStageIndex);

        if (currClearStageIndex == 1)
        {
            NativeManager.Instance.SetNewUserTrackingActivity(trackingEventName);
        }
        NativeManager.Instance.SetCustomTrackingActivity(trackingEventName);
    }
    /// <summary>
    /// Builds the event name from the rebirth type (0 for coin, 1 for ad video) and the stage kind.
    /// Boss stages use the hell numbering, Tyoe_b 0 stages use the scenario numbering (index minus
    /// 3), and other stages use the names for indexes 2 and 3. Numbered events reach the new-user
    /// event only for stage 1, while named ones always go to both events.
    /// </summary>
    private void setRebirthTrackingData(int rebirthType)
    {
        if (null == NativeManager.Instance)
        {
            return;
        }

        string trackingEventName = string.Empty;

        if (rebirthType == 0)
        {
            if (LowData._stageLowData.DataInfoDic[(byte)(UtilitySetting.CURRENT_STAGE_INDEX)].Tyoe_b == 2)
            {
                int tempStageIndex = (UtilitySetting.CURRENT_STAGE_INDEX) - 3 - UtilitySetting.MAX_STAGE_INDEX;
                trackingEventName = string.Format("re_coin_hell_{0}", tempStageIndex);

                if (tempStageIndex == 1)
                {
                    NativeManager.Instance.SetNewUserTrackingActivity(trackingEventName);
                }
                NativeManager.Instance.SetCustomTrackingActivity(trackingEventName);
            }
            else
            {
                if (LowData._stageLowData.DataInfoDic[(byte)(UtilitySetting.CURRENT_STAGE_INDEX)].Tyoe_b == 0)
                {
                    int tempStageIndex = (UtilitySetting.CURRENT_STAGE_INDEX) - 3;
                    trackingEventName = string.Format("re_coin_scenario_{0}", tempStageIndex);

                    if (tempStageIndex == 1)
                    {
                        NativeManager.Instance.SetNewUserTrackingActivity(trackingEventName);
                    }
                    NativeManager.Instance.SetCustomTrackingActivity(trackingEventName);
                }
                else
                {
                    if ((UtilitySetting.CURRENT_STAGE_INDEX) == 2)
                    {
                        trackingEventName = string.Format("re_coin_friendship");
                    }
                    else if ((UtilitySetting.CURRENT_STAGE_INDEX) == 3)
                    {
                        trackingEventName = string.Format("re_coin_division");
                    }
                    NativeManager.Instance.SetNewUserTrackingActivity(trackingEventName);
                    NativeManager.Instance.SetCustomTrackingActivity(trackingEventName);
                }
            }
        }
        else
        {
            if (LowData._stageLowData.DataInfoDic[(byte)(UtilitySetting.CURRENT_STAGE_INDEX)].Tyoe_b == 2)
            {
                int tempStageIndex = (UtilitySetting.CURRENT_STAGE_INDEX) - 3 - UtilitySetting.MAX_STAGE_INDEX;
                trackingEventName = string.Format("re_ad_video_hell_{0}", tempStageIndex);

                if (tempStageIndex == 1)
                {
                    NativeManager.Instance.SetNewUserTrackingActivity(trackingEventName);
                }
                NativeManager.Instance.SetCustomTrackingActivity(trackingEventName);
            }
            else
            {
                if (LowData._stageLowData.DataInfoDic[(byte)(UtilitySetting.CURRENT_STAGE_INDEX)].Tyoe_b == 0)
                {
                    int tempStageIndex = (UtilitySetting.CURRENT_STAGE_INDEX) - 3;
                    trackingEventName = string.Format("re_ad_video_scenario_{0}", tempStageIndex);

                    if (tempStageIndex == 1)
                    {
                        NativeManager.Instance.SetNewUserTrackingActivity(trackingEventName);
                    }
                    NativeManager.Instance.SetCustomTrackingActivity(trackingEventName);
                }
                else
                {
                    if ((UtilitySetting.CURRENT_STAGE_INDEX) == 2)
                    {
                        trackingEventName = string.Format("re_ad_video_friendship");
                    }
                    else if ((UtilitySetting.CURRENT_STAGE_INDEX) == 3)
                    {
                        trackingEventName = string.Format("re_ad_video_division");
                    }
                    NativeManager.Instance.SetNewUserTrackingActivity(trackingEventName);
                    NativeManager.Instance.SetCustomTrackingActivity(trackingEventName);
                }
            }
        }
    }

    /// <summary>
    /// Initial setup run once by the constructor: states go back to NONE, the stage panel and
    /// in-game UI are found through UIManager, and counters and previous-clear indexes are cleared.
    /// It then enters INITIALIZE, which loads and starts the stage. Without UIManager the panel
    /// stays null, and each load method returns at its first check.
    /// </summary>
    void reset()
    {
        _currentGameState = UtilitySetting.E_GAME_STATE.NONE;
        _prevGameState = UtilitySetting.E_GAME_STATE.NONE;

        if (null != UIManager.Instance)
        {
            // The tutorial scene's stage panel is named "GAME"; other scenes name their panel
            // after the scene type.
            if (SceneManager.Instance._currentActiveSceneType 
                == UtilitySetting.E_SCENE_TYPE.TUTORIAL)
            {
                _currentScenePanelObj = UIManager.Instance.FindScenePanelObj(SceneManager.Instance._currentActiveSceneType, "GAME");
            }
            else
            {
                _currentScenePanelObj = UIManager.Instance.FindScenePanelObj(SceneManager.Instance._currentActiveSceneType, SceneManager.Instance._currentActiveSceneType.ToString());
            }

            // The in-game UI panel is looked up by name in the same scene, and GAMEUI stays null
            // if it is absent, which the many null checks on GAMEUI tolerate.
            GameObject uiPanelObj = UIManager.Instance.FindScenePanelObj(SceneManager.Instance._currentActiveSceneType, "InGameUI");
            if (null != uiPanelObj)
            {
                GAMEUI = uiPanelObj.GetComponent<GameUIPanel>();
            }
        }

        _iTweenArgs = new Hashtable();
        _iTweenArgs.Add("amount", new Vector3(1f, 1f, 1f));
        _iTweenArgs.Add("time", 0.5f);
        _iTweenArgs.Add("easetype", iTween.EaseType.spring);

        _playCnt = 0;
        _successCnt = 0;

        // -1 means no record has been read yet; PLAY replaces the one that matches the stage kind.
        PreviousClearScenarioStageIndex = -1;
        PreviousClearBossStageIndex = -1;
        _gameTimer = 0f;

        changeState(UtilitySetting.E_GAME_STATE.INITIALIZE);
    }
}
