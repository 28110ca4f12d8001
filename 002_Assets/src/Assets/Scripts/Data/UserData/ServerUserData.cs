using System;
using LitJson;
using UnityEngine;

public class ServerUserData
{
    #region Variables
    private Action _onUserDataUpdateCallback = null;
    public static ServerUserData Instance;
    #endregion

    #region Property
    // player HP
    public int Cp { get; private set; }
    // character stone
    public int Cs { get; private set; }
    // character hp
    public int Ch { get; private set; }
    // monster treasure stone
    public int Ms { get; private set; }
    // monster destiny stone
    public int Md { get; private set; }
    // monster energy
    public int Em { get; private set; }
    // infinite build skip coin
    public bool IBSC { get; private set; }
    // monster0 already get reward
    public bool M0 { get; private set; }
    // monster1 already get reward
    public bool M1 { get; private set; }
    // monster2 already get reward
    public bool M2 { get; private set; }
    // infinite killer
    public bool IK { get; private set; }
    // infinite killer used count
    public int IKUC { get; private set; }
    // infinite add display
    public bool IADX { get; private set; }
    // coin
    public int Coin { get; private set; }
    // leaf
    public int Leaf { get; private set; }
    // last clear scenario stage index
    public int Ls { get; private set; }
    // last clear boss stage index
    public int Bs { get; private set; }
    // last stage display date
    public DateTime LSD { get; private set; }
    // server data date
    public DateTime ServerNOWDateDateTime { get; private set; }
    // tutorial button isShow
    public bool IsTutorialShow { get; private set; }
    #endregion

    #region API (Setter)
    // set hp
    public void SetCp(int cp) {
        this.Cp = cp;
    }

    // set character stone
    public void SetCs(int Cs) {
        this.Cs = Cs;
    }

    // set character HP
    public void SetCh(int ch) {
        this.Ch = ch;
    }

    // set monster treasure stone
    public void SetMs(int ms) {
        this.Ms = ms;
    }

    // set monster destiny
    public void SetMd(int md) {
        this.Md = md;
    }

    // set monster energy
    public void SetEm(int em) {
        this.Em = em;
    }

    // set infinite build skip coin
    public void SetIBSC(bool ibsc) {
        this.IBSC = ibsc;
    }

    // set monster 0
    public void SetM0(bool m0) {
        this.M0 = m0;
    }

    // set monster 1
    public void SetM1(bool m1) {
        this.M1 = m1;
    }

    // set monster 2
    public void SetM2(bool m2) {
        this.M2 = m2;
    }

    // set infinite killer
    public void SetIK(bool ik) {
        this.IK = ik;
    }

    // set infinite killer and used count
    public void SetIKUC(int ikuc) {
        this.IKUC = ikuc;
    }

    // set infinite add display
    public void SetIADX(bool iadx) {
        this.IADX = iadx;
    }
    // set coin 
    public void SetCoin(int coin) {
        Coin = coin;
    }

    // set leaf 
    public void SetLeaf(int leaf) {
        Leaf = leaf;
    }

    // set last clear scenario stage index
    public void SetLs(int lastClearScenarioStageIndex) {
        this.Ls = lastClearScenarioStageIndex;
    }

    // set last clear boss stage index
    public void SetBs(int lastClearBossStageIndex) {
        this.Bs = lastClearBossStageIndex;
    }

    // set LSD
    public void SetLSD(DateTime t) {
        this.LSD = t;
    }

    // set server now time
    public void SetServerNOWDateTime(DateTime t) {
        this.ServerNOWDateDateTime = t;
    }

    // set is tutorial show
    public void SetIsTutorialShow(bool isShow) {
        this.IsTutorialShow = isShow;
    }

    #endregion
    public ServerUserData() 
    {
        defaultDataSet();
        Instance = this;
    }

    public void UpdateServerUserData() {
        
    }

    public void UpdateServerCharDate() {
        // server update
        if (null != UIManager.Instance) {
            UIManager.Instance.SetActiveServerLoading(true);
        }

        if (null != NetworkManager.Instance) {
            NetworkManager.Instance.UpdateUserCharData("character");
        }

        // server update
        if (null != UIManager.Instance) {
            UIManager.Instance.SetActiveServerLoading(false);
        }
    }

    public void UpdateServerUserGoodsData() {
        // server update
        if (null != UIManager.Instance) {
            UIManager.Instance.SetActiveServerLoading(true);
        }

        if (null != NetworkManager.Instance) {
            // 캐릭터 스톤 코인 서버 갱신
            NetworkManager.Instance.UpdateUserCharData("character");
        }

        // server update
        if (null != NetworkManager.Instance) {
            // 몬스터 스톤 서버 갱신
            NetworkManager.Instance.UpdateUserItemData("item");
        }
        // server update
        if (null != UIManager.Instance) {
            UIManager.Instance.SetActiveServerLoading(false);
        }
    }

    public void UpdateServerItemData() {
        // server update
        if (null != UIManager.Instance) {
            UIManager.Instance.SetActiveServerLoading(true);
        }

        // server update
        if (null != NetworkManager.Instance) {
            // 몬스터 스톤 서버 갱신
            NetworkManager.Instance.UpdateUserItemData("item");
        }

        // server update
        if (null != UIManager.Instance) {
            UIManager.Instance.SetActiveServerLoading(false);
        }
    }

    public void UpdateServerStageEndDate() {
        // server update
        if (null != UIManager.Instance) {
            UIManager.Instance.SetActiveServerLoading(true);
        }

        // server update
        if (null != NetworkManager.Instance) {
            // 몬스터 보상 획득 서버 갱신
            NetworkManager.Instance.UpdateUserItemData("item");
        }

        if (null != NetworkManager.Instance) {
            // 캐릭터 & 스테이지 서버 갱신
            NetworkManager.Instance.UpdateUserStageData("stage");
        }

        // server update
        if (null != UIManager.Instance) {
            UIManager.Instance.SetActiveServerLoading(false);
        }
    }

    private void defaultDataSet() {
        Cp = 5;
        Cs = 5;
        Ch = LowData._characterLowData.DataInfoDic[(byte)1].Hp_i;
        Ms = 5;
        Md = 5;
        Em = 0;
        IBSC = false;
        M0 = false;
        M1 = false;
        M2 = false;
        IK = false;
        IKUC = 0;
        IADX = false;
        Coin = 0;
        Leaf = 3;
        Ls = 0;
        Bs = 0;
        LSD = DateTime.MaxValue;
        ServerNOWDateDateTime = DateTime.MaxValue;
        IsTutorialShow = true;
    }
}
