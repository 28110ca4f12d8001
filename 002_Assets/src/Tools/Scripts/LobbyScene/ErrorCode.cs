using BackEnd;
using UnityEngine;

public static class ERRORCODE
{
    /// <summary>
    /// 회원가입 시 해당 정보가 고유하지 않아 회원가입에 실패하였습니다.(idToken 이 이미 존재하는 경우)
    /// </summary>
    public static string AlreayExistUser = "409";
  
    public static string ReVisitUser = "200";

    public static string duplicationNick = "409";
}
