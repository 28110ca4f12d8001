/*
 * Drives the game start through scripted command lists and checks the screen text it prints: the
 * logo, then the title with its language label, the touch-to-play prompt after sign-in, the guest
 * path to the lobby, and bad commands being reported while the run goes on. A second class checks
 * that the stage and shop tables hold keys 1 to 33 and 1 to 25, and that each boss stage's
 * characters reach existing missiles.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TitleTests
    {
        [Fact]
        public void Boot_ShowsCiThenTitleWithLanguage_AndTheLanguageButtonChangesIt()
        {
            // Each "show" adds one entry: screens[0] is taken at 0.2 s, screens[1] at 2.2 s, and
            // screens[2] after the language tap.
            string[] screens = new Play().Screens("wait 0.2", "show", "wait 2", "show", "tap Lang", "show");

            Assert.Contains("[sprite ci_logo]", screens[0]);
            Assert.Contains("TITLE", screens[1]);
            Assert.Contains("Label: English", screens[1]);
            Assert.Contains("Label: Korean", screens[2]);
        }

        [Fact]
        public void SignedIn_TouchToPlayAppearsAfterLogin_AndAFirstRunGoesToTheTutorial()
        {
            // The stored local player is cleared first, so this sign-in is a first run and Play
            // leads to the tutorial.
            OnlineTests.ClearLocalPlayer();
            string[] screens = new Play().Screens("wait 2", "show", "wait 2", "show", "tap Play", "wait 3", "show");

            Assert.DoesNotContain("TOUCH TO PLAY", screens[0]);
            Assert.Contains("TOUCH TO PLAY", screens[1]);
            Assert.Contains("TutorialPopup", screens[2]);
        }

        [Fact]
        public void Guest_PlaysOffline_AndGoesToTheLobbyOnceTheTutorialFlagIsOff()
        {
            string[] screens = Play.Guest().Screens("wait 4", "show", "tap Play", "wait 6", "show");

            Assert.Contains("TOUCH TO PLAY", screens[0]);
            Assert.Contains("LOBBY", screens[1]);
            Assert.DoesNotContain("TutorialPopup", screens[1]);
        }

        [Fact]
        public void TheStart_ReportsAnUnknownKeyOrABadNumber_AndGoesOn()
        {
            // Run returns the whole output rather than per-screen entries; all three bad lines are
            // reported and the run still reaches the title.
            string output = new Play().Run("key Nope", "drag Lang 1", "wait x", "wait 2", "show");

            Assert.Contains("unknown key: Nope", output);
            Assert.Contains("bad command: drag Lang 1", output);
            Assert.Contains("bad command: wait x", output);
            Assert.Contains("TITLE", output);
        }
    }

    public class LowDataTests
    {
        [Fact]
        public void EveryStageReachesItsCharactersPatternsAndMissiles()
        {
            Assert.Equal(Enumerable.Range(1, 33).Select(i => (byte)i), LowData._stageLowData.DataInfoDic.Keys.OrderBy(k => k));
            Assert.Equal(Enumerable.Range(1, 25).Select(i => (byte)i), LowData._shopLowData.DataInfoDic.Keys.OrderBy(k => k));
            // Stages with a boss index of 0 are skipped; for the rest, each missile pattern from
            // the start index to the end index inclusive must name a missile in the missile table.
            foreach (StageLowData.DataInfo stage in LowData._stageLowData.DataInfoDic.Values.Where(s => s.BossIndex_b != 0))
            {
                foreach (byte index in new[] { stage.BossIndex_b, stage.MonsterIndex_b })
                {
                    CharacterLowData.DataInfo character = LowData._characterLowData.DataInfoDic[index];
                    for (int pattern = character.MissilePatternSTARTIndex_i; pattern <= character.MissilePatternENDIndex_i; pattern++)
                    {
                        Assert.True(LowData._missileLowData.DataInfoDic.ContainsKey(LowData._missilePatternLowData.DataInfoDic[pattern].MissileIndex_i));
                    }
                }
            }
        }
    }
}
