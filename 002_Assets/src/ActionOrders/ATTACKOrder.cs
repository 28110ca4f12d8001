using UnityEngine;

/// <summary>
/// 이동 없이 MOVEATTACK 과 같은 미사일 쏘기.
/// </summary>
public class ATTACKOrder : MOVEATTACKOrder
{
    public override void Initialize(float moveSpeed)
    {
        base.Initialize(moveSpeed);

        _type = E_ACTIONORDER_TYPE.ATTACK;
    }

    public override void InitiateACTION()
    {
        // 제자리를 목적지로 두어 움직이지 않는다.
        IsRandomMove = false;
        IsRandomMoveX = false;
        IsRandomMoveY = false;
        DestnyPos = transform.localPosition;

        base.InitiateACTION();
    }
}
