/*
 * A single reusable projectile. Initialize records the host type, speed, scale and which collider
 * exists, then resets the object to the origin and deactivates it. Each Shoot overload places the
 * missile, stores its heading and speed in the protected fields, optionally rotates the sprite,
 * and activates it. Reset returns the missile for reuse: enemy missiles are reset and hidden at
 * once, while hero missiles stop and play their broken effect but stay active. Hero missiles take
 * their sprite and broken effect from their own component and first child.
 */
using UnityEngine;

public class Missile : MonoBehaviour
{
    public E_HOST_TYPE TYPE { get; private set; }
    /// <summary>
    /// For hero missiles, heroMissileReset runs after this is assigned and forces it to 0, whatever
    /// pattern index was passed.
    /// </summary>
    public int PATTERNINDEX { get; private set; }

    protected int _missileType;
    
    /// <summary>
    /// When true, Shoot rotates the sprite to face the shot direction; when false, the rotation
    /// stays as reset left it.
    /// </summary>
    protected bool IsUserDir;

    protected float MOVESPEED;
    protected Vector2 TARGETPOS;

    /// <summary>
    /// Host facing. Its sign picks the horizontal flip, and it scales the vertical flip and the x
    /// component of the type 2 and type 3 arcs.
    /// </summary>
    protected float _dir;

    /// <summary>
    /// Only one collider is used: the box collider is looked up only when no circle collider
    /// exists, and EnableBoxCollider toggles whichever was found.
    /// </summary>
    private CircleCollider2D _circleCollider;
    private BoxCollider2D _boxCollider;

    // 곡선으로 날라가는 미사일 방향.
    protected Vector2 _archDir;

	// target 따라다니는 미사일 방향.
    protected Vector2 _targetDir;

    /// <summary>
    /// Volley size, used as the divisor when spacing arc directions. Hero missiles use
    /// MAX_HERO_MISSILE_CNT, and enemy missiles use the pattern's MaxCnt_s.
    /// </summary>
    protected int _maxCnt;

    protected bool _isShoot;

    // 미사일 파괴 스프라이트.
    protected GameObject _brokenEffect;
    protected UISpriteAnimation _brokenSprAnim;

    protected Vector3 _shootDir;
    
    private UISprite _orgMSpr;
    /// <summary>
    /// Uniform local scale that reset applies on every axis.
    /// </summary>
    private float SIZE;

    private int _enemyOwnerIndex;

    // 미사일의 투사체 굴절 여부.
    protected bool _isReflect;

    /// <summary>
    /// This overload leaves PATTERNINDEX, _maxCnt, _isReflect, _missileType and the owner index
    /// untouched, so they keep their earlier values or their zero defaults.
    /// </summary>
    public virtual void Initialize(E_HOST_TYPE type, float missileSpeed, float scale, bool isUseDir)
    {
        TYPE = type;
        MOVESPEED = missileSpeed;

        SIZE = scale;
        IsUserDir = isUseDir;

        if (type == E_HOST_TYPE.HERO)
        {
            heroMissileReset();
        }

        _circleCollider = GetComponent<CircleCollider2D>();
        if (null == _circleCollider)
        {
            _boxCollider = GetComponent<BoxCollider2D>();
        }

        // reset comes last so that the new SIZE is applied and the missile waits inactive until a
        // Shoot call.
        reset();
    }

    public virtual void Initialize(E_HOST_TYPE type, float missileSpeed, int patternIndex, float scale, bool isUseDir, int ownEnemyIndex, int missileType)
    {
        TYPE = type;
        TARGETPOS = Vector2.zero;

        MOVESPEED = missileSpeed;

        PATTERNINDEX = patternIndex;

        SIZE = scale;
        IsUserDir = isUseDir;

        _missileType = missileType;
        _enemyOwnerIndex = ownEnemyIndex;

        if (type == E_HOST_TYPE.HERO)
        {
            _maxCnt = UtilitySetting.MAX_HERO_MISSILE_CNT;
            _isReflect = false;

            heroMissileReset();
        }
        else
        {
            _maxCnt = LowData._missilePatternLowData.DataInfoDic[PATTERNINDEX].MaxCnt_s;

            // Finds the missile row through the pattern's MissileIndex_i; any non-zero reflect
            // value means the projectile reflects.
            _isReflect = (0 == LowData._missileLowData.DataInfoDic[LowData._missilePatternLowData.DataInfoDic[PATTERNINDEX].MissileIndex_i].MissileIsReflectType_b) ? false : true;
        }

        _circleCollider = GetComponent<CircleCollider2D>();
        if (null == _circleCollider)
        {
            _boxCollider = GetComponent<BoxCollider2D>();
        }

        reset();
    }

    public virtual void Shoot(Vector3 shootPos, float hostDir, float moveSpeed)
    {
        transform.localPosition = shootPos;
        
        // 발사방향에 따라 좌우 반전 체크.
        _dir = hostDir;
        // This overload stores no heading vector; the Vector2 overload fills _shootDir instead.
        _shootDir = Vector3.zero;

        _isShoot = true;

        MOVESPEED = moveSpeed;

        if (true == IsUserDir)
        {
            flipHorizonResources();
        }

        if (null != _brokenSprAnim)
        {
            _brokenSprAnim.frameIndex = 0;
        }

        if (null != _brokenSprAnim) _brokenEffect.SetActive(false);

        if (null != _orgMSpr)
        {
            _orgMSpr.enabled = true;
        }

        activeObj(true);
    }

    public virtual void Shoot(Vector3 shootPos, Vector2 dir, float moveSpeed)
    {
        transform.localPosition = shootPos;

        // 발사방향에 따라 좌우 반전 체크.
        _dir = 0.0f;
        // With _dir forced to 0, a flip here always takes the 0 >= _dir branch and turns the
        // sprite by -180 degrees.
        _shootDir = (Vector3)dir;

        _isShoot = true;

        MOVESPEED = moveSpeed;

        if (true == IsUserDir)
        {
            flipHorizonResources();
        }

        if (null != _brokenSprAnim)
        {
            _brokenSprAnim.frameIndex = 0;
        }

        if (null != _brokenSprAnim) _brokenEffect.SetActive(false);

        if (null != _orgMSpr)
        {
            _orgMSpr.enabled = true;
        }

        activeObj(true);
    }


    public virtual void Shoot(int index, Vector3 shootPos, Vector2 targetPos, float hostDir, float moveSpeed, int shootDir)
    {
        transform.localPosition = shootPos;
        _dir = hostDir;
        _isShoot = true;

        MOVESPEED = moveSpeed;
        TARGETPOS = targetPos;

        if (null != _orgMSpr)
        {
            _orgMSpr.enabled = true;
        }

        Vector2 pos = (Vector2)transform.localPosition;
        // Unit vector from the launch point to the target, both in local coordinates; for example,
        // from (0,0) to (3,4) gives (0.6, 0.8).
        _targetDir = (targetPos - pos).normalized;

        if (1 == _missileType)
        {
            // Type 1 scatters the arc heading with random integer components between -180 and 180.
            _archDir = new Vector2(UnityEngine.Random.RandomRange(-180, 180), UnityEngine.Random.RandomRange(-180, 180));
        }
        else if (2 == _missileType)
        {
            // Cos(2π) is 1, so x is just -_dir, while y follows the slot index. For example, index
            // 1 with _maxCnt 4 gives (-_dir, 1).
            _archDir = new Vector2(Mathf.Cos(Mathf.PI * 2) * -_dir, Mathf.Sin(Mathf.PI * index * 2 / _maxCnt));
        }
        else if (3 == _missileType)
        {
            _archDir = new Vector2(Mathf.Cos(Mathf.PI * 2) * -_dir, Mathf.Sin(Mathf.PI * index * 2 / _maxCnt));
            // Type 3 also randomises the speed between half and full: a speed of 10 becomes a
            // value from 5 to 10.
            MOVESPEED = UnityEngine.Random.RandomRange(MOVESPEED * 0.5f, MOVESPEED);
        }
        else
        {
            // Other types spread _maxCnt missiles evenly around a circle. For example, index 1 of
            // 4 gets angle π/2, which is heading (0, 1).
            _archDir = new Vector2(Mathf.Cos(Mathf.PI * 2 * index / _maxCnt), Mathf.Sin(Mathf.PI * index * 2 / _maxCnt));
        }

        // Only HORIZON and VERTICAL rotate the sprite; any other shootDir leaves it unrotated.
        switch (shootDir)
        {
            case (int)UtilitySetting.E_MISSILE_SHOOT_DIR.HORIZON:
                if (true == IsUserDir)
                {
                    flipHorizonResources();
                }
            break;
            
            case (int)UtilitySetting.E_MISSILE_SHOOT_DIR.VERTICAL:
                if (true == IsUserDir)
                {
                    flipVerticalResources();
                }
            break;
        }

        activeObj(true);
    }

    public virtual bool IsShoot()
    {
        return _isShoot;
    }

    /// <summary>
    /// Toggles the circle collider when one exists, and the box collider only otherwise.
    /// </summary>
    public virtual void EnableBoxCollider(bool isEnable)
    {
        if (null != _circleCollider)
        {
            _circleCollider.enabled = isEnable;
        }
        else if (null != _boxCollider)
        {
            _boxCollider.enabled = isEnable;
        }
    }

    /// <summary>
    /// Hero missiles stay active here with the main sprite hidden while the broken effect plays.
    /// The activeSelf check keeps repeated calls from restarting the effect. Enemy missiles go
    /// straight back to the inactive reset state.
    /// </summary>
    public virtual void Reset()
    {
        // 주인공의 미사일일 경우 파괴나 오브젝트가 사라지는 순간 불 타오르는 효과 보여주고 다시 리셋 시켜준다.
        if (E_HOST_TYPE.HERO == TYPE)
        {
            _isShoot = false;

            if ((null != _brokenSprAnim) && (false == _brokenEffect.activeSelf))
            {
                if (null != _orgMSpr)
                {
                    _orgMSpr.enabled = false;
                }

                _brokenSprAnim.frameIndex = 0;
                _brokenEffect.SetActive(true);
            }
        }
        else
        {
            reset();
        }
    }

    /// <summary>
    /// Empty virtual; calling it on a plain Missile has no effect.
    /// </summary>
    public virtual void Destruction()
    {
    }
    
    public int GetOwnEnemyIndex()
    {
        return _enemyOwnerIndex;
    }

    protected void flipHorizonResources()
    {
        Vector3 angle = transform.localRotation.eulerAngles;

        // Rotate is relative, so these angles assume the identity rotation that reset leaves. A
        // _dir of -1 turns the sprite -180 degrees, and a _dir of 1 adds nothing.
        if (0 >= _dir)
        {
            angle.z = -180.0f;
        }
        else
        {
            angle.z = 0.0f;
        }

        // flip.
        transform.Rotate(angle);
    }

    protected void flipVerticalResources()
    {
        Vector3 angle = transform.localRotation.eulerAngles;

        // A _dir of 1 gives 90 degrees, -1 gives -90, and 0 gives no rotation.
        angle.z = 90 * _dir;

        // flip.
        transform.Rotate(angle);
    }

    // 비활성 옵티마이징.
    protected void activeObj(bool isActive)
    {
        // Skips SetActive when the object is already in the requested state.
        if (gameObject.activeSelf == isActive) return;

        gameObject.SetActive(isActive);
    }

    protected void reset()
    {
        _isShoot = false;
        TARGETPOS = Vector2.zero;

        transform.localPosition = Vector3.zero;
        // Identity rotation undoes the flips from the previous shot. Because flips use relative
        // Rotate calls, they would otherwise pile up across reuses.
        transform.localRotation = Quaternion.identity;
        transform.localScale = new Vector3(SIZE, SIZE, SIZE);

        _targetDir = (Vector2)Vector3.zero;
        _archDir = (Vector2)Vector3.zero;
        _shootDir = Vector3.zero;

        if (null != _orgMSpr)
        {
            _orgMSpr.enabled = true;
        }

        if (null != _brokenSprAnim)
        {
            _brokenSprAnim.frameIndex = 0;
        }

        if (null != _brokenEffect) _brokenEffect.SetActive(false);

        // Re-enables the collider and hides the object, leaving it ready for the next Shoot.
        EnableBoxCollider(true);
        activeObj(false);
    }

    private void heroMissileReset()
    {
        // Requires at least one child holding a UISpriteAnimation. The first child becomes the
        // broken effect, which is reset to frame 0 and hidden.
        PATTERNINDEX = 0;
        _orgMSpr = GetComponent<UISprite>();
        if (null != _orgMSpr)
        {
            _orgMSpr.enabled = true;
        }
        
        // 히어로 미사일 파괴 이펙트 스프라이트.
        _brokenEffect = transform.GetChild(0).gameObject;
        if (null != _brokenEffect)
        {
            _brokenSprAnim = _brokenEffect.GetComponent<UISpriteAnimation>();
            _brokenSprAnim.frameIndex = 0;
            _brokenEffect.SetActive(false);
        }
    }
}
