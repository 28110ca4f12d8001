/*
 * Turns the map's 2D collisions with the hero into landing and obstacle-hit reports for
 * GameManager, carries a standing hero along moving tiles, and shows either the normal or the hard
 * background. Both collision callbacks return early unless the game state is PLAY, but they still
 * run when no GameManager exists. They scan the contacts for an incoming collider whose GameObject
 * name contains "Hero" and decide what happened by substring tests on the other collider's name.
 * Enter reports ENTERED and, on exceptional stages, drives tutorial steps; Stay reports STAY every
 * physics step and moves the hero. Initialize picks the background from the stage index.
 */
using UnityEngine;

public class Map : MonoBehaviour
{
    // 게임매니저에 따라 현재 스테이지 난이도에 따라 적당히 활성화/비활성화 배경 오브젝트를 바꿔준다.
    public GameObject _normalStage;
    public GameObject _hardStage;

    /// <summary>
    /// Written only by the Jump branch of OnCollisionStay2D and cleared by reset and at the start
    /// of each contact in that loop, so it never carries over from one contact to the next.
    /// </summary>
    private GameObject _colliderObj;
    
    /// <summary>
    /// Public entry that only delegates to reset, which clears the jump state and picks the
    /// background.
    /// </summary>
    public void Initialize()
    {
        reset();
    }

    /// <summary>
    /// On normal stages the first Hero contact decides the result and the loop breaks. On
    /// exceptional stages there is no break, so every Hero contact is processed and a landing can
    /// be reported more than once.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (null != GameManager.Instance)
        {
            if (UtilitySetting.E_GAME_STATE.PLAY != GameManager.Instance.GetCurrentGameState())
            {
                return;
            }
        }

        for (int i = 0; i < collision.contacts.Length; i++)
        {
            if (true == collision.contacts[i].collider.gameObject.name.Contains("Hero"))
            {
                // Exceptional stages recognise only bottom landings; obstacle and tile names are
                // ignored here, and every contacted object is passed to tutorialAction.
                if (true == UtilitySetting.IsExceptionalStage()) // 예외 스테이지인 경우일때의 콜리전 관리
                {
                    if (collision.contacts[i].otherCollider.gameObject.name.Contains("bottom"))
                    {
                        if (null != GameManager.Instance)
                        {
                            GameManager.Instance.SetHeroLanding((int)UtilitySetting.E_LANDING.ENTERED);
                        }
                    }

                    tutorialAction(collision.contacts[i].otherCollider.gameObject);
                }
                else
                {
                    // Order matters: Obstacle is tested before bottom and TileObj, so a name
                    // containing both counts as a hit, not a landing.
                    if (true == collision.contacts[i].otherCollider.gameObject.name.Contains("Obstacle"))
                    {
                        if (null != GameManager.Instance)
                        {
                            GameManager.Instance.SetHeroHitObstacle((int)UtilitySetting.E_HIT.ENTERED);
                        }
                    }
                    else if (collision.contacts[i].otherCollider.gameObject.name.Contains("bottom"))
                    {
                        if (null != GameManager.Instance)
                        {
                            GameManager.Instance.SetHeroLanding((int)UtilitySetting.E_LANDING.ENTERED);
                        }
                    }
                    else if (true == collision.contacts[i].otherCollider.gameObject.name.Contains("TileObj"))
                    {
                        if (null != GameManager.Instance)
                        {
                            GameManager.Instance.SetHeroLanding((int)UtilitySetting.E_LANDING.ENTERED);
                        }
                    }

                    break;
                }
            }
        }
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        if (null != GameManager.Instance)
        {
            if (UtilitySetting.E_GAME_STATE.PLAY != GameManager.Instance.GetCurrentGameState())
            {
                return;
            }
        }

        for (int i = 0; i < collision.contacts.Length; i++)
        {
            // Cleared per contact so the Jump check below starts fresh for each contact point.
            _colliderObj = null;

            if (true == collision.contacts[i].collider.gameObject.name.Contains("Hero"))
            {

                if (collision.contacts[i].otherCollider.gameObject.name.Contains("bottom"))
                {

                    if (null != GameManager.Instance)
                    {
                        GameManager.Instance.SetHeroLanding((int)UtilitySetting.E_LANDING.STAY);
                    }
                }
                else if (collision.contacts[i].otherCollider.gameObject.name.Contains("TileObj"))
                {
                    if (null != GameManager.Instance)
                    {
                        GameManager.Instance.SetHeroLanding((int)UtilitySetting.E_LANDING.STAY);
                    }
                    // While the joystick reports movement the hero is not carried, and continue
                    // skips the final break, so later contacts are still examined.
                    if (true == GameManager.Instance.GAMEUI._joystick._isMoving) continue;

                    MapTile tile = collision.contacts[i].otherCollider.gameObject.GetComponent<MapTile>();
                    if (null != tile)
                    {
                        // MOVE_HORIZONTAL carries the hero by the tile's own speed and MoveDir.
                        // MOVE_FLOW uses the MapFlow component on this map object, which must be
                        // present. Any other tile type only counts as a landing.
                        if (E_TILEMOVE_TYPE.MOVE_HORIZONTAL == tile._type)
                        {
                            heroFollowMove(tile);
                        }
                        else if (E_TILEMOVE_TYPE.MOVE_FLOW == tile._type)
                        {
                            // 주인공이 멈춰 있을때만 움직인다.
                            heroFlowMove(GetComponent<MapFlow>().MoveDir, GetComponent<MapFlow>().MoveSpeed);
                        }
                    }
                }
                else if (collision.contacts[i].otherCollider.gameObject.name.Contains("Jump"))
                {
                    // Reports a STAY hit only when the hero is not already hit, then returns,
                    // which ends the scan of the remaining contacts.
                    if ((null != GameManager.Instance) && (null == _colliderObj))
                    {
                        _colliderObj = this.gameObject;
                        if (false == _colliderObj.name.Contains("Hero"))
                        {
                            if (false == GameManager.Instance.HERO.GetHit())
                            {
                                GameManager.Instance.SetHeroHitObstacle((int)UtilitySetting.E_HIT.STAY);
                            }

                            return;
                        }
                    }
                }

                // Only the first Hero contact is handled per callback, except when the joystick
                // continue above moves on to the next one.
                break;
            }
        }
    }

    // 이동하는 타일위에 들어왔을때.
    private void heroFollowMove(MapTile tile)
    {
        // Does nothing without a GameManager or a hero.
        if ((null == GameManager.Instance) || (null == GameManager.Instance.HERO)) return;

        Vector3 movePos = GameManager.Instance.HERO.transform.localPosition;

        // MoveDir 0 moves right and any other value moves left, by speed times frame time. For
        // example, MoveSpeed 300 at 0.02 s per frame shifts x by 6.
        if (0 == tile.MoveDir)
            movePos.x += Time.deltaTime * tile.MoveSpeed;
        else
            movePos.x -= Time.deltaTime * tile.MoveSpeed;

        // 맵의 벽과 충돌 조정.
        if (movePos.x >= 570.0f)
        {
            // Clamps local x to -570..570 so that carrying never pushes the hero past these
            // bounds.
            movePos.x = 570.0f;
        }
        if (movePos.x <= -570.0f)
        {
            movePos.x = -570.0f;
        }

        GameManager.Instance.HERO.transform.localPosition = movePos;
    }

    private void heroFlowMove(float dir, float speed)
    {
        if ((null == GameManager.Instance) || (null == GameManager.Instance.HERO)) return;

        Vector3 movePos = GameManager.Instance.HERO.transform.localPosition;

        // Same rule as heroFollowMove, but dir is a float: only exactly 0.0 moves right, so a dir
        // of 1 and a dir of -1 both move left.
        if (0.0f == dir)
            movePos.x += Time.deltaTime * speed;
        else
            movePos.x -= Time.deltaTime * speed;

        if (movePos.x >= 570.0f)
        {
            movePos.x = 570.0f;
        }
        if (movePos.x <= -570.0f)
        {
            movePos.x = -570.0f;
        }

        GameManager.Instance.HERO.transform.localPosition = movePos;
    }

    // 예외 스테이지들만의 튜토리얼 액션 코드 몰아서 처리하기.
    private void tutorialAction(GameObject obj)
    {
        // Returns early without a TutorialManger; TutorialStep picks which landing object ends the
        // current step.
        if (null == TutorialManger.Instance) return;

        int tutorialStep = TutorialManger.Instance.TutorialStep;
        switch (tutorialStep)
        {
            case 0:
                // Step 0 ends on landing on an object whose name contains bottom_2. Because names
                // are matched by substring, bottom_20 would also match.
                if (true == obj.name.Contains("bottom_2"))
                {
                    if (null != TutorialManger.Instance)
                    {
                        TutorialManger.Instance.ChangeState(UtilitySetting.E_TUTORIAL_STATE.RESULT); 
                    }
                }
            break;
            case 1:
                // Step 1 needs bottomObj_0; step 2 and any other step value do nothing.
                if (true == obj.name.Contains("bottomObj_0"))
                {
                    if (null != TutorialManger.Instance)
                    {
                        TutorialManger.Instance.ChangeState(UtilitySetting.E_TUTORIAL_STATE.RESULT);
                    }
                }
                break;
            case 2:
                break;
        }
    }

    // 게임매니저로 부터 현재 스테이지 정보 받아서 해당 배경으로 활성화를 시켜준다.
    private void activeCurrStageBgObj(bool isHardMode)
    {
        // One background is switched on and the other off. An unassigned field is skipped, and the
        // other field is still set.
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
        // A stage index above 18 selects the hard background: index 18 stays normal, and 19
        // switches to hard.
        _colliderObj = null;

        // 게임매니저로 부터 현재 스테이지 정보 받아서 해당 배경으로 활성화를 시켜준다.
        activeCurrStageBgObj((UtilitySetting.CURRENT_STAGE_INDEX > 18) ? true : false);
    }
}
