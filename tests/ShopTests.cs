/*
 * Plays the game as a guest through Play: each test seeds saved data as extra PlayerPrefs pairs,
 * starts separate program runs and matches the text of the screens that `show` printed. These
 * cover dungeon select, character stats and the shop. ShopRuleTests then calls the rules behind
 * those screens directly in this process, after Play.Reset puts the game's statics back to their
 * starting values. Some of those rules read the signed-in player's server data, so that class
 * shares the "BackEnd" collection with the SDK tests. Today's date string lets the seeded data say
 * "played today" or "on another day".
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    // Dungeon select, character stats and the shop, played as a guest from the start; then the rules they rest on.
    public class ShopTests
    {
        /// <summary>
        /// Built in the year_month_day form with unpadded month and day, the same form as the other
        /// play date seeded below.
        /// </summary>
        static readonly string Today = string.Format("{0}_{1}_{2}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
        /// <summary>
        /// Waits, taps Play and waits again to reach the lobby from a fresh start; every screen
        /// list below begins there.
        /// </summary>
        static readonly string[] ToLobby = { "wait 4", "tap Play", "wait 6" };

        static string[] screens(Play play, params string[] commands)
        {
            // ToLobby holds no "show", so the number of screens Play.Screens keeps is set only by
            // the test's own commands.
            return play.Screens(ToLobby.Concat(commands).ToArray());
        }

        // the sprite shown on the stage cell with this label
        static string cell(string screen, string label)
        {
            // Finds "Label: <label>", then a "Normal" line, then a line ending in "[sprite X]",
            // and returns X. For example "Label: Hell_1 / Normal / Icon: [sprite stage_clear]"
            // gives "stage_clear". If nothing matches the result is empty, so the assertion fails
            // with "".
            return Regex.Match(screen, "Label: " + label + @"\n\s+Normal\n\s+\w+: \[sprite (\w+)\]").Groups[1].Value;
        }

        [Fact]
        public void DungeonSelect_ShowsStageStates_AndStartAsksSelectsOrStartsByTodaysGoal()
        {
            // dungeons 01-02 cleared today, hell 01 cleared
            Play play = Play.Guest(",\"OptionSetting_LastPlayDate\":\"" + Today + "\",\"LocalUserData_LastClearScenarioStageIndex\":\"5\",\"LocalUserData_LastClearBossStageIndex\":\"19\"");

            // The screens in order: s[0] the select screen, s[1] Start with no stage chosen, s[2]
            // the stage-info rule, s[3] and s[4] Start after moving right twice and then once
            // more, s[5] Start after moving back left twice.
            string[] s = screens(play, "tap BtnDungeon", "wait 1", "show", "tap BtnStart", "show", "tap BtnOk",
                "tap BtnStageInfo", "show", "tap StageInfo",
                "tap StageRight", "tap StageRight", "tap BtnStart", "show", "tap BtnOk",
                "tap StageRight", "tap BtnStart", "show", "tap BtnOk",
                "tap StageLeft", "tap StageLeft", "tap BtnStart", "wait 3", "show");

            // On the select screen: the cleared hell stage shows stage_clear, the next hell stage
            // stage_notclear, Dungeon-03 stage_ready and Dungeon-04 stage_lock.
            Assert.Equal("stage_clear", cell(s[0], "Hell_1"));
            Assert.Equal("stage_notclear", cell(s[0], "Hell_2"));
            Assert.Equal("stage_ready", cell(s[0], "Dungeon-03"));
            Assert.Equal("stage_lock", cell(s[0], "Dungeon-04"));
            Assert.Contains("YOU MUST SELECT STAGE", s[1]);
            Assert.Contains("Rule: You can enter a new dungeon tomorrow.", s[2]);
            Assert.Contains("Message: Use a key to enter a new dungeon today.", s[3]);
            Assert.Contains("Message: You can enter a new dungeon tomorrow.", s[4]);
            // The last Start enters a stage, so its background shows and the lobby does not.
            Assert.Contains("[sprite bg_01_hard]", s[5]);
            Assert.DoesNotContain("LOBBY", s[5]);
        }

        [Fact]
        public void CharacterStats_ShowsHeartsAndBars_EquipsAnOwnedMissileAndKeepsIt_OffersTheShopForOneNotOwned()
        {
            // A guest who owns the guided missile and has power 6.
            Play play = Play.Guest(",\"LocalUserData_IsMissileGuidedBuying\":\"1\",\"LocalUserData_CharacterPower\":\"6\"");

            string[] s = screens(play, "tap BtnDungeon", "wait 1", "tap BtnEquip", "show", "tap MissileGuided", "show",
                "tap MissileCannon", "show", "tap BtnOk", "wait 1", "show");
            // A second program run on the same PrefsDir reads what the first run saved, so it
            // shows whether the equip choice was kept.
            string[] again = screens(play, "tap BtnDungeon", "wait 1", "tap BtnEquip", "show");

            // Three full hearts. The non-greedy match takes the lines from "Power" up to "Speed",
            // and six stat_point sprites in them match power 6.
            Assert.Equal(3, Regex.Matches(s[0], @"Heart\d: \[sprite icon_hp_full\]").Count);
            Assert.Equal(6, Regex.Matches(Regex.Match(s[0], @"Power\n(.*\n)*?\s+Speed").Value, "stat_point").Count);
            Assert.Contains("MissileLinear: [dimmed]\n          Select:", s[0]);
            // After the owned guided missile is tapped, it shows the "[dimmed]" entry with
            // "Select:" that the linear missile had at first, and the second run still shows it
            // that way.
            Assert.Contains("MissileGuided: [dimmed]\n          Select:", s[1]);
            // The cannon missile is not owned, so tapping it offers to buy it, and OK leads to a
            // screen listing MissileGrid.
            Assert.Contains("Message: Buy CANNON MISSILE?", s[2]);
            Assert.Contains("MissileGrid", s[3]);
            Assert.Contains("MissileGuided: [dimmed]\n          Select:", again[0]);
        }

        [Fact]
        public void Shop_ListsTabsWithPricesAndOwnedMarks_BuysWithCoinsOrLeaves_RefusesWhenShortOrAtTheLimit()
        {
            // 5,000 coins, 2 leaves, power 7 and the 3-way missile already owned.
            Play play = Play.Guest(",\"LocalUserData_CoinCnt\":\"5000\",\"LocalUserData_LeafCnt\":\"2\",\"LocalUserData_CharacterPower\":\"7\",\"LocalUserData_IsMissile3WayBuying\":\"1\"");

            string[] s = screens(play, "tap BtnShop", "wait 1", "show",
                "tap Goods4", "tap GoodsBuyOk", "show", "tap BtnOk",
                "tap Goods0", "tap GoodsBuyOk", "show", "tap BtnOk", "tap GoodsBuyCancel",
                "tap TabItem", "tap Goods2", "tap GoodsBuyOk", "wait 2", "show", "tap BuySuccessOk",
                "tap Goods1", "tap GoodsBuyOk", "wait 2", "tap BuySuccessOk", "tap Goods1", "show", "tap BtnOk",
                "tap TabMissile", "tap Goods1", "show", "tap MissileBuyOk", "wait 2", "tap BuySuccessOk", "show");

            // HEART costs 3 leaves, so with only 2 leaves the buy is refused as short (s[1]).
            Assert.Contains("Name: HEART\n          CostIcon: [sprite icon_leaf]\n          Cost: 3", s[0]);
            Assert.Contains("Message: You don't have enough to pay for this.", s[1]);
            Assert.Contains("Message: You can't have any more of this.", s[2]);
            // After Goods0 is refused for being at its limit (s[2]), the leaves still read 2.
            Assert.Contains("ShopLeaf\n      Icon: [sprite icon_leaf]\n      Label: 2", s[2]);
            // Goods2 on the item tab succeeds: coins go from 5,000 to 4,500 and leaves from 2 to
            // 12.
            Assert.Contains("PURCHASE SUCCESSFUL", s[3]);
            Assert.Contains("Label: 4,500", s[3]);
            Assert.Contains("ShopLeaf\n      Icon: [sprite icon_leaf]\n      Label: 12", s[3]);
            // Once AD REMOVE is bought, tapping it again is refused at the limit.
            Assert.Contains("Name: AD REMOVE\n          Owned: PURCHASED", s[4]);
            Assert.Contains("Message: You can't have any more of this.", s[4]);
            Assert.Contains("Name: 3WAY MISSILE\n          Owned: PURCHASED", s[5]);
            Assert.Contains("SetMissilePopup", s[5]);
            Assert.Contains("Name: CANNON MISSILE\n          Owned: PURCHASED", s[6]);
            // By the end the cannon missile is owned too and coins read 2,700, so 1,800 more were
            // spent after the 4,500 screen.
            Assert.Contains("Label: 2,700", s[6]);
        }

        [Fact]
        public void Shop_SellsTheKeyOnlyOnceTodaysGoalIsReached_AndAUsedKeyIsResetOnANewDay()
        {
            // Three separate guests. With no stage cleared today the key is refused with the goal
            // message.
            string[] early = screens(Play.Guest(",\"LocalUserData_CoinCnt\":\"1000\""), "tap BtnShop", "tap TabItem", "tap Goods0", "show");
            // With the goal reached today and 1,000 coins, the key is bought and coins drop to
            // 700.
            string[] reached = screens(Play.Guest(",\"LocalUserData_CoinCnt\":\"1000\",\"LocalUserData_LastClearScenarioStageIndex\":\"5\",\"OptionSetting_LastPlayDate\":\"" + Today + "\""),
                "tap BtnShop", "tap TabItem", "tap Goods0", "tap GoodsBuyOk", "wait 2", "show");
            // A key that was bought and used on an old play date is offered for sale again at 300
            // coins.
            string[] newDay = screens(Play.Guest(",\"LocalUserData_IsItemKeyBuying\":\"1\",\"LocalUserData_UseKeyCnt\":\"1\",\"OptionSetting_LastPlayDate\":\"2000_1_1\""),
                "tap BtnShop", "tap TabItem", "show");

            Assert.Contains("Message: The key can be bought after today's goal is reached.", early[0]);
            Assert.Contains("Name: KEY\n          Owned: PURCHASED", reached[0]);
            Assert.Contains("Label: 700", reached[0]);
            Assert.Contains("Name: KEY\n          CostIcon: [sprite icon_Coin]\n          Cost: 300", newDay[0]);
        }

        [Fact]
        public void Shop_ACoinPackGoesThroughBillingAndFailsUnpaid_WithTheFailPopupAndNoOverlay()
        {
            // 700 coins. The coin pack is priced with the currency icon_doller at 1,100; billing
            // fails unpaid, coins stay at 700 and no UpperCamera remains on screen.
            string[] s = screens(Play.Guest(",\"LocalUserData_CoinCnt\":\"700\""), "tap BtnShop", "tap TabCoin", "show", "tap Goods0", "tap GoodsBuyOk", "wait 3", "show");

            Assert.Contains("Name: 1,000 COIN\n          CostIcon: [sprite icon_doller]\n          Cost: 1,100", s[0]);
            Assert.Contains("PURCHASE FAILED", s[1]);
            Assert.Contains("Label: 700", s[1]);
            Assert.DoesNotContain("UpperCamera", s[1]);
        }
    }

    // The rules behind those screens, called in-process with the guest's or the signed-in player's data.
    [Collection("BackEnd")]
    public class ShopRuleTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts from Play.Reset with a
        /// fresh, empty PrefsDir and not signed out.
        /// </summary>
        public ShopRuleTests()
        {
            new Play().Reset();
            // Adding a DataManager component gives the rules the data that the tests then read
            // through DataManager.Instance and LocalUserData.Instance.
            new GameObject("DataManager").AddComponent<DataManager>();
        }

        [Fact]
        public void IsPossibletoPlayStage_PlaysOpenStages_RejectsLockedOnes_AndAsksForTheKeyPastTodaysGoal()
        {
            // Return values: 1 plays the stage, 0 refuses it, 2 asks for the key. No play date is
            // saved yet, so the stage after the last clear counts as being on a new day.
            LocalUserData.Instance.SetLastClearScenarioStageIndex(5);
            Assert.Equal(1, UtilitySetting.IsPossibletoPlayStage(false, 2));   // prologue
            Assert.Equal(1, UtilitySetting.IsPossibletoPlayStage(true, 20));   // hell stage of a cleared one
            Assert.Equal(1, UtilitySetting.IsPossibletoPlayStage(false, 6));   // the next stage on a new day
            Assert.Equal(0, UtilitySetting.IsPossibletoPlayStage(false, 7));   // beyond the next one

            DataManager.Instance._optionSetting.SetLasPlayDate();              // cleared one today
            Assert.Equal(2, UtilitySetting.IsPossibletoPlayStage(false, 6));
            LocalUserData.Instance.SetItemKeyBuying(true);
            Assert.Equal(1, UtilitySetting.IsPossibletoPlayStage(false, 6));   // the key opens it once
            Assert.Equal(1, LocalUserData.Instance.UseKeyCnt);
            // Using the key raised UseKeyCnt to 1, and with that count the same stage is refused
            // even though the key is still marked as bought.
            Assert.Equal(0, UtilitySetting.IsPossibletoPlayStage(false, 6));

            new LocalUserData().SetLastClearScenarioStageIndex(1);
            Assert.Equal(0, UtilitySetting.IsPossibletoPlayStage(false, 3));   // episode 2 before the prologue
        }

        [Fact]
        public void IsPossibletoPlayStage_Server_AKeyOpensTheStagePastTodaysGoal_AndIsKeptUntilUsed()
        {
            // With a ServerUserData in place the rule is checked against its values: SetLs(5), and
            // the last-clear time and server time nine hours apart on the same day, which gives 2.
            ServerUserData server = new ServerUserData();
            server.SetLs(5);
            server.SetServerNOWDateTime(new DateTime(2024, 3, 5, 10, 0, 0));
            server.SetLSD(new DateTime(2024, 3, 5, 1, 0, 0));
            Assert.Equal(2, UtilitySetting.IsPossibletoPlayStage(false, 6));
            server.SetIK(true);
            Assert.Equal(1, UtilitySetting.IsPossibletoPlayStage(false, 6));
            // Unlike the local path above, asking twice with IK set still returns 1; only
            // SetIKUC(1) turns the answer to 0.
            Assert.Equal(1, UtilitySetting.IsPossibletoPlayStage(false, 6));
            server.SetIKUC(1);
            Assert.Equal(0, UtilitySetting.IsPossibletoPlayStage(false, 6));
        }

        [Fact]
        public void ChargeItem_AppliesTheItemUntilItsMaximum_AndCreditsNoCoinsForACoinPack()
        {
            // ChargeItem returns whether it applied the item: id 1 raises power from 6 to 7 and is
            // then refused at 7.
            LocalUserData.Instance.SetCharacterPower(6);
            Assert.True(UtilitySetting.ChargeItem(1));
            Assert.False(UtilitySetting.ChargeItem(1));
            Assert.Equal(7, LocalUserData.Instance.CharacterPower);

            // Id 5 is refused at a heart count of 8 and leaves it at 8. Id 7 grants the cannon
            // missile once and is then refused.
            LocalUserData.Instance.SetCharacterHeartCnt(8);
            Assert.False(UtilitySetting.ChargeItem(5));
            Assert.Equal(8, LocalUserData.Instance.CharacterHeartCnt);

            Assert.True(UtilitySetting.ChargeItem(7));
            Assert.False(UtilitySetting.ChargeItem(7));
            Assert.True(LocalUserData.Instance.IsMissileCannonBuying);

            // Id 11 is refused at 990 leaves. Id 14 returns true at 100 coins but leaves them at
            // 100, and returns false at 999,500.
            LocalUserData.Instance.SetLeafCnt(990);
            Assert.False(UtilitySetting.ChargeItem(11));
            Assert.Equal(990, LocalUserData.Instance.LeafCnt);

            LocalUserData.Instance.SetCoinCnt(100);
            Assert.True(UtilitySetting.ChargeItem(14));
            Assert.Equal(100, LocalUserData.Instance.CoinCnt);
            LocalUserData.Instance.SetCoinCnt(999500);
            Assert.False(UtilitySetting.ChargeItem(14));

            // With a ServerUserData that has M2 set, id 8 returns false and M2 stays set.
            ServerUserData server = new ServerUserData();
            server.SetM2(true);
            Assert.False(UtilitySetting.ChargeItem(8));
            Assert.True(server.M2);
        }

        [Fact]
        public void CharacterStats_AnOwnedGuidedMissileIsShownOwned()
        {
            // Boots in this process as a guest who owns the guided missile, then reads the live
            // labels. Only the green channel is compared: 1 for white on the owned missile and 0.5
            // for gray on the cannon.
            Play.Guest(",\"LocalUserData_IsMissileGuidedBuying\":\"1\"").Boot("wait 4", "tap Play", "wait 6", "tap BtnDungeon", "wait 1", "tap BtnEquip");

            Assert.Equal(Color.white.g, GameObject.Find("MissileGuided/Label").GetComponent<UILabel>().color.g);
            Assert.Equal(Color.gray.g, GameObject.Find("MissileCannon/Label").GetComponent<UILabel>().color.g);
        }

        [Fact]
        public void IsEnoughBuying_ComparesCoinsOrLeaves_AndLeavesCashToBilling()
        {
            // Type 0 compares coins (499 is short of 500) and type 1 compares leaves (2 is enough
            // for 2 but not for 3). Type 2 returns true even for 1,100, because cash goes through
            // billing.
            LocalUserData.Instance.SetCoinCnt(499);
            LocalUserData.Instance.SetLeafCnt(2);
            Assert.False(UtilitySetting.IsEnoughBuying(0, 500));
            Assert.True(UtilitySetting.IsEnoughBuying(1, 2));
            Assert.False(UtilitySetting.IsEnoughBuying(1, 3));
            Assert.True(UtilitySetting.IsEnoughBuying(2, 1100));

            // Once a ServerUserData holds 500 coins, the same 500 check passes, so the server's
            // coin count is used in place of the local 499.
            new ServerUserData().SetCoin(500);
            Assert.True(UtilitySetting.IsEnoughBuying(0, 500));
        }

        static string purchaseToken(string receipt)
        {
            // Undoes the three levels of nesting, receipt to "Payload" to "json", and returns the
            // purchase token that the server must know.
            return (string)JObject.Parse((string)JObject.Parse((string)JObject.Parse(receipt)["Payload"])["json"])["purchaseToken"];
        }

        [Fact]
        public void ACoinPack_IsCreditedOnce_AndOnlyAfterTheServerValidatesItsReceipt()
        {
            // signed in, in-process: boots the game, skips the tutorial flag, opens the coin tab
            Play play = new Play();
            // Signed in: once the game is booted, the server data's tutorial flag is cleared
            // before Play is tapped, and the coin count is recorded first.
            play.Boot("wait 4");
            ServerUserData.Instance.SetIsTutorialShow(false);
            int coins = ServerUserData.Instance.Coin;
            play.Do("tap Play", "wait 6", "tap BtnShop", "tap TabCoin");

            // The store reports this purchase as paid, but its token was never registered, so the
            // server rejects the receipt and the purchase fails.
            StandInStore.SetPaid("coin_1000");                    // paid, but the server never saw that purchase
            string invalid = play.Do("tap Goods0", "tap GoodsBuyOk", "wait 2", "show", "tap BuyFailClose");
            // The second paid purchase's token is registered, so it validates. The third attempt
            // has no payment set, so it fails again.
            string receipt = StandInStore.SetPaid("coin_1000");
            BackendServer.Server.RegisterPurchase(purchaseToken(receipt));
            string valid = play.Do("tap Goods0", "tap GoodsBuyOk", "wait 2", "show", "tap BuySuccessOk");
            string unpaid = play.Do("tap TabCoin", "tap Goods0", "tap GoodsBuyOk", "wait 2", "show");

            Assert.Contains("PURCHASE FAILED", invalid);
            Assert.Contains("PURCHASE SUCCESSFUL", valid);
            Assert.Contains("PURCHASE FAILED", unpaid);
            // Of the three attempts, only the validated one adds coins, exactly 1,000 of them.
            Assert.Equal(coins + 1000, ServerUserData.Instance.Coin);
        }
    }
}
