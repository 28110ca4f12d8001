using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Runs the start program (Start.exe under Mono) as a player would: typed commands on its input, the screen of
    // each `show` on its output. The BackEnd server stand-in is the one the SDK tests start, so it outlives a run.
    public class Play
    {
        /// <summary>
        /// One directory per Play: runs share saved data only when they share a Play.
        /// </summary>
        public readonly string PrefsDir = Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N"));
        public bool SignedOut;

        // A guest past the tutorial whose saved data (PlayerPrefs) also holds these pairs, e.g. ",\"LocalUserData_CoinCnt\":\"150\"".
        public static Play Guest(string prefs = "")
        {
            Play play = new Play { SignedOut = true };
            Directory.CreateDirectory(play.PrefsDir);
            // The tutorial flag "0" starts the guest past the tutorial. prefs is spliced inside
            // the JSON object, so it must begin with a comma.
            File.WriteAllText(Path.Combine(play.PrefsDir, "PlayerPrefs.json"), "{\"OptionSetting_IsTutorialShow\":\"0\"" + prefs + "}");
            return play;
        }

        // Puts this process back as a new run of the program finds it, for tests that call into the game in-process:
        // this run's settings and saved data, no objects, and the statics the game changes as it runs as they start.
        public void Reset()
        {
            // The same variables Run hands to the child process, for a game running in this
            // process.
            Environment.SetEnvironmentVariable("BACKEND_URL", Sdk.Url);
            Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", PrefsDir);
            Environment.SetEnvironmentVariable("SIGNED_OUT", SignedOut ? "1" : "");
            // Reloaded after PLAYERPREFS_DIR changes, so reads come from this run's directory.
            PlayerPrefs.Reload();
            Player.Reset();
            UtilitySetting.CURRENT_STAGE_INDEX = 1;
            UtilitySetting.GameEndNextFlowIndex = -1;
            UtilitySetting.openStoryObjName = string.Empty;
            UtilitySetting.isActiveDaySpine = true;
            UtilitySetting.IsPossibleToRise = true;
            UtilitySetting.MonsterClearCnt = 0;
            UtilitySetting.MAX_EVENTPOPUP_ACTIVECNT = 3;
            UtilitySetting.IS_STAGE_CLEAR = false;
            UtilitySetting.TRY_LOGIN_CNT = 3;
            UtilitySetting.PLAY_GAME_CNT = 0;
            UtilitySetting.RE_LOGINSTATE = false;
            // Cleared so the next boot creates its managers anew instead of finding the last
            // run's.
            UIManager.Instance = null;
            SceneManager.Instance = null;
            DataManager.Instance = null;
            NativeManager.Instance = null;
            NetworkManager.Instance = null;
            IAPManager.Instance = null;
            SoundManager.Instance = null;
            SkeletonAnimManager.Instance = null;
            LocalUserData.Instance = null;
            ServerUserData.Instance = null;
            GameManager.Instance = null;
            InputManager.Instance = null;
            TutorialManger.Instance = null;
        }

        // Starts the program in this process (see Reset) and runs these commands; returns what they printed.
        public string Boot(params string[] commands)
        {
            Reset();
            Game.Boot();
            return Do(commands);
        }

        // Runs more commands on the game booted in this process; returns what they printed.
        public string Do(params string[] commands)
        {
            return string.Concat(commands.Select(Game.Command));
        }

        // Runs one start of the program with these commands; returns what `show` printed, a blank line after each.
        public string Run(params string[] commands)
        {
            string url = Sdk.Url;
            ProcessStartInfo start = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Start.exe"))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            start.EnvironmentVariables["PLAYERPREFS_DIR"] = PrefsDir;
            start.EnvironmentVariables["BACKEND_URL"] = url;
            start.EnvironmentVariables["SIGNED_OUT"] = SignedOut ? "1" : "";
            using (Process process = Process.Start(start))
            {
                foreach (string command in commands)
                {
                    process.StandardInput.WriteLine(command);
                }
                // Closing input ends the command list for the program.
                process.StandardInput.Close();
                // Output is read to its end before waiting, so a full output pipe cannot keep the
                // program from exiting; the wait is capped at 60 s.
                string output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                return output;
            }
        }

        // The screens `show` printed, in order.
        public string[] Screens(params string[] commands)
        {
            string output = Run(commands);
            // Carriage returns are dropped so blank-line separators match. Only as many pieces as
            // there were `show` commands are kept, which drops any trailing text.
            return output.Replace("\r", "").Split(new[] { "\n\n" }, StringSplitOptions.None).Take(commands.Count(c => c == "show")).ToArray();
        }
    }
}
