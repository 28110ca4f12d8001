/*
 * Plays the first-run tutorial from a signed-out start. The first class runs a fixed script of
 * taps, held buttons and waits, takes a screen after each step, finishes the next stage, returns
 * to the lobby, and then checks that a second touch skips the tutorial. The second class boots to
 * the tutorial in its constructor and checks each step in process: the game stays paused while a
 * step's texts show, plays once they are tapped through, and advances only when the step's goal is
 * met.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The first run's tutorial, from touch to play through its steps and the next stage to the lobby.
    public class TutorialTests
    {
        /// <summary>
        /// The five "show" commands give s[0] to s[4]: the welcome text, the first step done after
        /// holding right for 2.5 s, the jump step, the shoot step, and the next stage after the
        /// last Next.
        /// </summary>
        static readonly string[] Steps =
        {
            "wait 4", "tap Play", "wait 4", "show",
            "tap btn_Next", "tap btn_Next", "press btn_Right", "wait 2.5", "show",
            "release btn_Right", "tap btn_Next", "tap btn_Next", "tap btn_Next", "press btn_Right", "wait 1.7", "release btn_Right", "tap btn_Jump", "wait 1", "show",
            "tap btn_Next", "tap btn_Next", "tap btn_Next", "press btn_Shoot", "wait 4", "release btn_Shoot", "wait 0.5", "show",
            "tap btn_Next", "wait 3", "show",
        };

        [Fact]
        public void FirstRun_TutorialStepsThenTheNextStageThenTheLobby_AndTheNextTouchGoesStraightToTheLobby()
        {
            Play play = new Play { SignedOut = true };
            // After the steps, key X is held for 8 s, and the lobby button and story exit lead to
            // s[5].
            string[] s = play.Screens(Steps.Concat(new[] { "key X", "wait 8", "keyup X", "wait 3", "tap btn_Lobby", "wait 4", "tap StoryExit", "wait 2", "show" }).ToArray());

            Assert.Contains("Text0: Welcome!", s[0]);
            Assert.Contains("bottom_2", s[0]);
            Assert.Contains("Text2: Well done!", s[1]);
            Assert.Contains("Text5: Great jump!", s[2]);
            Assert.Contains("Text8: All clear!", s[3]);
            Assert.DoesNotContain("TutorialMonster", s[3]);
            Assert.Contains("Map_01", s[4]);
            Assert.Contains("Boss_01(Clone)", s[4]);
            Assert.DoesNotContain("TutorialPopup", s[4]);
            Assert.Contains("MainLobby", s[5]);

            // The same Play instance is reused, so the finished tutorial carries over and this
            // touch goes straight to the lobby.
            string again = play.Screens("wait 4", "tap Play", "wait 6", "show")[0];
            Assert.Contains("MainLobby", again);
            Assert.DoesNotContain("TutorialPopup", again);
        }
    }

    // The step rules, in-process on a first run's tutorial.
    public class TutorialRuleTests
    {
        readonly Play _play = new Play { SignedOut = true };

        public TutorialRuleTests()
        {
            // xUnit builds a new instance for each test, so every test starts at this booted,
            // paused first step.
            _play.Boot("wait 4", "tap Play", "wait 4");
        }

        static UtilitySetting.E_GAME_STATE state { get { return GameManager.Instance.GetCurrentGameState(); } }

        /// <summary>
        /// Joins the names of the active labels that start with Text, so a single shown text gives
        /// a value such as "Text0".
        /// </summary>
        static string popup { get { return string.Join("", GameManager.Instance.GAMEUI._tutorialPopup.GetComponentsInChildren<UILabel>().Where(l => l.gameObject.activeInHierarchy && l.name.StartsWith("Text")).Select(l => l.name)); } }

        [Fact]
        public void EachStepPausesWithItsTexts_PlaysAfterTheThirdOfEach_AndEndsOnlyAtItsGoal()
        {
            Assert.Equal(1, UtilitySetting.CURRENT_STAGE_INDEX);
            Assert.Equal(UtilitySetting.E_GAME_STATE.PAUSE, state);
            Assert.Equal("Text0", popup);
            _play.Do("tap btn_Next");
            Assert.Equal("Text1", popup);
            Assert.Equal(UtilitySetting.E_GAME_STATE.PAUSE, state);
            _play.Do("tap btn_Next");
            Assert.Equal(UtilitySetting.E_GAME_STATE.PLAY, state);

            // Moving left does not meet step 0's goal, so play goes on and the step stays 0.
            // Holding right for 4 s then pauses on Text2.
            _play.Do("press btn_Left", "wait 1", "release btn_Left");
            Assert.Equal(UtilitySetting.E_GAME_STATE.PLAY, state);
            Assert.Equal(0, TutorialManger.Instance.TutorialStep);

            _play.Do("press btn_Right", "wait 4");
            Assert.Equal(UtilitySetting.E_GAME_STATE.PAUSE, state);
            Assert.Equal("Text2", popup);
            _play.Do("release btn_Right", "tap btn_Next");
            Assert.Equal(1, TutorialManger.Instance.TutorialStep);
            Assert.Equal("Text3", popup);
        }
    }
}
