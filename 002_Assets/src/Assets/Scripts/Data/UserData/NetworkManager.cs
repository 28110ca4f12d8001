/*
 * Connects the game to the BackEnd server: it logs the player in, loads or creates one row per
 * user in the character, item and stage tables, and writes ServerUserData back to them. Login runs
 * a chain of callbacks. NativeManager's Google service init leads to the Google login, then to the
 * ID-token coroutine, and ends in onGetIDToken. That method signs up with the token and, on
 * success, loads the rows and the server time. Both the Google path and the guest path end by
 * calling the stored completion callback. The inDates kept in _rowInDates tie later Update calls
 * to the rows found or inserted at login. The class also reads and writes per-dungeon ranking
 * scores in the score table, validates Google receipts and logs purchase results.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using LitJson;
using BackEnd;

/// <summary>
/// 뒤끝(BackEnd) 서버 연동: 로그인, 유저 데이터(character / item / stage), 랭킹, 영수증 검증, 로그
/// </summary>
public class NetworkManager : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one other code reaches.
    /// </summary>
    public static NetworkManager Instance;

    // "GUEST" : 로그인 실패 또는 서버 연결 실패, "GOOGLE" : 구글 로그인
    public string LoginType = "GUEST";
    public string UserNickName = "GUEST";

    private Backend _backend = null;
    private Action _onLoginComplete = null;

    // table name -> 유저 row 의 inDate
    private Dictionary<string, string> _rowInDates = new Dictionary<string, string>();

    // 랭킹 점수 테이블, 던전(0~14)마다 "rank0" ~ "rank14" 컬럼 (랭킹 uuid : "score.rankN")
    private const string RANK_TABLE = "score";
    #endregion

    void Awake()
    {
        Instance = this;

        // Every server call below goes through this object, so nothing may call the manager before
        // Awake has run.
        _backend = Backend.Initialize("lostheart", "lostheart-signature", "lostheart-hash");
    }

    #region Login
    /// <summary>
    /// 구글 로그인 -> 뒤끝 로그인 -> 유저 데이터 로드. 끝나면 onLoginComplete 호출 (실패시 GUEST)
    /// </summary>
    public void Login(Action onLoginComplete)
    {
        // Stored because login finishes in a later callback, onGetIDToken, rather than in this
        // call.
        _onLoginComplete = onLoginComplete;

        if (null != NativeManager.Instance)
        {
            NativeManager.Instance.Initialize(onGoogleServiceInitializeComplete);
        }
        else
        {
            // Without a NativeManager the Google steps are skipped, and a null token sends the
            // flow down the guest path.
            onGetIDToken(null);
        }
    }

    private void onGoogleServiceInitializeComplete()
    {
        NativeManager.Instance.GoogleLogin(onGoogleLogin);
    }

    private void onGoogleLogin(bool isLogin)
    {
        StartCoroutine(NativeManager.Instance.GetIDToken(isLogin, onGetIDToken));
    }

    private void onGetIDToken(string idToken)
    {
        // Reset first, so a failed or skipped sign-up leaves GUEST even after an earlier Google
        // login.
        LoginType = "GUEST";
        UserNickName = "GUEST";

        if (!string.IsNullOrEmpty(idToken))
        {
            NativeManager.Instance.SetTokenID(idToken);

            // federation 가입 (이미 가입된 경우 로그인), 토큰 저장
            BackendReturnObject BRO = _backend.BMember.SignUp(idToken, "google");
            // If this sign-up fails on a first login, nothing is loaded and _rowInDates holds no
            // table keys, so the Update methods throw KeyNotFoundException.
            if (BRO.IsSuccess())
            {
                LoginType = "GOOGLE";
                // The Social local user's name becomes both the shown name and the server
                // nickname.
                UserNickName = Social.localUser.userName;
                _backend.BMember.CreateNickname(false, UserNickName);

                loadUserData();
            }
        }

        // Set on every path, guest or Google.
        UtilitySetting.RE_LOGINSTATE = true;

        // Runs only after loadUserData has returned, since the server calls here hand back their
        // results directly.
        _onLoginComplete();
    }

    private void loadUserData()
    {
        // A fresh ServerUserData is made before any row is read; the set*Data and get*Param
        // methods all go through ServerUserData.Instance.
        new ServerUserData();

        // Each table's row inDate is kept by table name; on a first login, the defaults inserted
        // come from the fresh ServerUserData.
        _rowInDates["character"] = loadRow("character", getCharParam(), setCharData);
        _rowInDates["item"] = loadRow("item", getItemParam(), setItemData);
        _rowInDates["stage"] = loadRow("stage", getStageParam(), setStageData);

        // The server's utcTime, parsed culture-independently, becomes ServerUserData's current
        // time.
        JsonData time = _backend.Utils.ServerTime().GetReturnValuetoJSON();
        ServerUserData.Instance.SetServerNOWDateTime(DateTime.Parse(time["utcTime"].ToString(), CultureInfo.InvariantCulture));
    }

    // 유저의 row 를 읽는다. 첫 로그인이면 기본값으로 넣는다. row 의 inDate 를 돌려준다
    private string loadRow(string table, Param defaultParam, Action<JsonData> setData)
    {
        // Only the first returned row is read; if there is one, it fills ServerUserData through
        // setData and its inDate is reused.
        JsonData rows = _backend.GameInfo.findList(table, 1).rows();
        if (rows.Count > 0)
        {
            setData(rows[0]);
            return getValue(rows[0], "inDate");
        }

        // With no row yet, the defaults are inserted and the new row's inDate is returned, so
        // later updates hit that row.
        return _backend.GameInfo.insert(table, defaultParam).getInDate();
    }

    private string getValue(JsonData row, string key)
    {
        // Every column is written with ToString, so it is read back from the "S" key; the rank
        // score is read from "N" instead.
        return row[key]["S"].ToString();
    }
    #endregion

    #region UserData
    /// <summary>
    /// The table name only picks the stored inDate; the fields sent are always the character ones,
    /// so any other name writes them to that table's row.
    /// </summary>
    public void UpdateUserCharData(string table)
    {
        _backend.GameInfo.update(table, _rowInDates[table], getCharParam());
    }

    public void UpdateUserItemData(string table)
    {
        _backend.GameInfo.update(table, _rowInDates[table], getItemParam());
    }

    public void UpdateUserStageData(string table)
    {
        _backend.GameInfo.update(table, _rowInDates[table], getStageParam());
    }

    // character : 스탯, 하트, 장착 미사일, 튜토리얼
    private Param getCharParam()
    {
        ServerUserData data = ServerUserData.Instance;
        Param param = new Param();
        param.Add("Cp", data.Cp.ToString());
        param.Add("Cs", data.Cs.ToString());
        param.Add("Ch", data.Ch.ToString());
        param.Add("Ms", data.Ms.ToString());
        param.Add("Md", data.Md.ToString());
        param.Add("Em", data.Em.ToString());
        param.Add("IsTutorialShow", data.IsTutorialShow.ToString());
        return param;
    }

    private void setCharData(JsonData row)
    {
        ServerUserData data = ServerUserData.Instance;
        // Parsing expects text written by getCharParam; int.Parse and bool.Parse throw on anything
        // else.
        data.SetCp(int.Parse(getValue(row, "Cp")));
        data.SetCs(int.Parse(getValue(row, "Cs")));
        data.SetCh(int.Parse(getValue(row, "Ch")));
        data.SetMs(int.Parse(getValue(row, "Ms")));
        data.SetMd(int.Parse(getValue(row, "Md")));
        data.SetEm(int.Parse(getValue(row, "Em")));
        data.SetIsTutorialShow(bool.Parse(getValue(row, "IsTutorialShow")));
    }

    // item : 미사일, 키, 광고제거, 스페셜 팩, 코인, 잎
    private Param getItemParam()
    {
        ServerUserData data = ServerUserData.Instance;
        Param param = new Param();
        param.Add("M0", data.M0.ToString());
        param.Add("M1", data.M1.ToString());
        param.Add("M2", data.M2.ToString());
        param.Add("IK", data.IK.ToString());
        param.Add("IKUC", data.IKUC.ToString());
        param.Add("IADX", data.IADX.ToString());
        param.Add("IBSC", data.IBSC.ToString());
        param.Add("Coin", data.Coin.ToString());
        param.Add("Leaf", data.Leaf.ToString());
        return param;
    }

    private void setItemData(JsonData row)
    {
        ServerUserData data = ServerUserData.Instance;
        data.SetM0(bool.Parse(getValue(row, "M0")));
        data.SetM1(bool.Parse(getValue(row, "M1")));
        data.SetM2(bool.Parse(getValue(row, "M2")));
        data.SetIK(bool.Parse(getValue(row, "IK")));
        data.SetIKUC(int.Parse(getValue(row, "IKUC")));
        data.SetIADX(bool.Parse(getValue(row, "IADX")));
        data.SetIBSC(bool.Parse(getValue(row, "IBSC")));
        data.SetCoin(int.Parse(getValue(row, "Coin")));
        data.SetLeaf(int.Parse(getValue(row, "Leaf")));
    }

    // stage : 마지막 클리어 스테이지, 마지막 클리어 날짜
    private Param getStageParam()
    {
        ServerUserData data = ServerUserData.Instance;
        Param param = new Param();
        param.Add("Ls", data.Ls.ToString());
        param.Add("Bs", data.Bs.ToString());
        // The round-trip format "o" keeps the DateTimeKind, which setStageData restores with
        // RoundtripKind.
        param.Add("LSD", data.LSD.ToString("o"));
        return param;
    }

    private void setStageData(JsonData row)
    {
        ServerUserData data = ServerUserData.Instance;
        data.SetLs(int.Parse(getValue(row, "Ls")));
        data.SetBs(int.Parse(getValue(row, "Bs")));
        data.SetLSD(DateTime.Parse(getValue(row, "LSD"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));
    }
    #endregion

    #region Ranking
    /// <summary>
    /// 던전(0~14)의 랭킹을 점수 순으로 DataManager._rankList 에 채운다
    /// </summary>
    public void GetRankingData(int stageIndex)
    {
        // stageIndex is the 0-based column here: 0 reads "score.rank0". Rows are appended to
        // _rankList without clearing it first.
        JsonData rows = _backend.Rank.rankOne(RANK_TABLE + ".rank" + stageIndex).rows();
        for (int i = 0; i < rows.Count; ++i)
        {
            // The score arrives as a number under "N" and is parsed as a double, then truncated,
            // so "1200.7" gives 1200.
            DataManager.Instance._rankList.Add(new KeyValuePair<string, int>(getValue(rows[i], "nickname"), (int)double.Parse(rows[i]["score"]["N"].ToString(), CultureInfo.InvariantCulture)));
        }
    }

    /// <summary>
    /// 던전(1~15)의 점수 저장. 랭킹은 유저의 최고 점수
    /// </summary>
    public void SetRankingData(int stageIndex, int score)
    {
        Param param = new Param();
        // stageIndex is 1-based here: stage 1 writes column rank0, the column GetRankingData(0)
        // reads.
        param.Add("rank" + (stageIndex - 1), score.ToString());
        _backend.GameInfo.insert(RANK_TABLE, param);
    }
    #endregion

    #region IAP
    public void InValidateGooglePurchasing(string receipt, string productID, Action<BackendReturnObject> onCompleteValidate)
    {
        // Validation returns its result directly, so the callback runs before this method returns.
        onCompleteValidate(_backend.Receipt.isValidateGooglePurchase(receipt, productID));
    }

    public void InsertLog(BackendReturnObject BRO, string productID, int type)
    {
        Param param = new Param();
        param.Add("productID", productID);
        param.Add("type", type.ToString());
        // The validation reply's status code is stored as given, beside its success flag as text.
        param.Add("statusCode", BRO.GetStatusCode());
        param.Add("isSuccess", BRO.IsSuccess().ToString());
        _backend.GameInfo.insertLog("purchase", param);
    }
    #endregion
}
