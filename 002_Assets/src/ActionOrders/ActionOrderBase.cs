/*
 * Base state for one enemy action order: Initialize stores the move speed and clears the busy
 * flag, InitiateACTION sets the flag and DoneACTION clears it.
 */
using UnityEngine;

public class ActionOrderBase : MonoBehaviour
{
    public E_ACTIONORDER_TYPE _type;

    protected bool _isDoing;
    protected float MoveSpeed;
    protected float ShootDelayLimitTime;

    public virtual void Initialize(float moveSpeed)
    {
        MoveSpeed = moveSpeed;
        _isDoing = false;
    }

    public virtual void InitiateACTION()
    {
        _isDoing = true;
    }

    public virtual void DoneACTION()
    {
        _isDoing = false;
    }
}
