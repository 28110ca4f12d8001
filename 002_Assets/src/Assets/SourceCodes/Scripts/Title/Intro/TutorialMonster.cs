/*
 * Tutorial enemy that loops a Spine animation, loses one HP per missile that hits it, and
 * deactivates itself once HP runs out, exposing its alive flag.
 */
using UnityEngine;
using Spine.Unity;

public class TutorialMonster : MonoBehaviour
{
    public int HP;

    private SkeletonAnimation _skeleton;

    private bool _isAlive;

    /// <summary>
    /// Restores only the alive flag; HP and the object's active state are left unchanged.
    /// </summary>
    public void Reset()
    {
        _isAlive = true;
    }

    void Awake ()
    {
        // 각SkeletonAnimation Component 획득
        _skeleton = transform.GetChild(0).GetComponent<SkeletonAnimation>();

        if (null != SkeletonAnimManager.Instance)
        {
            SkeletonAnimManager.Instance.PlaySpineAnimation(_skeleton, "01", true, Time.timeScale, null);
        }

        Reset ();
    }

    private void OnCollisionEnter2D( Collision2D collision )
    {
        for ( int ii = 0; ii < collision.contacts.Length; ii++ )
        {
            hit ( collision.contacts[ii].collider.gameObject );
            // Only the first contact counts, so one collision costs at most one HP.
            break;
        }
    }

    private void hit( GameObject obj )
    {
        if ( obj.name.Contains ( "Missile" ) )
        {
            obj.GetComponent <Missile>().Reset();
            HP --;

            // With HP 3, the third missile hit deactivates the monster.
            if ( HP <= 0 )
            {
                _isAlive = false;
                gameObject.SetActive ( _isAlive );
            }
        }
    }

    public bool IsGetAlive()
    {
        return _isAlive;
    }

}
