// The start: does Unity's part and no more. It makes the boot scene, registers the scenes the game loads by
// name, and drives the player loop with typed commands (tap, press, release, drag, key, keyup, wait, show, quit).
using System;
using System.Globalization;
using UnityEngine;

public static class Game
{
    public static void Boot()
    {
        Player.Reset();
        registerScene<Scene_CI>("CI");
        registerScene<Scene_Patch>("PATCH");
        registerScene<Scene_Title>("TITLE");
        registerScene<Scene_Tutorial>("TUTORIAL");
        registerScene<Scene_Lobby>("LOBBY");
        registerScene<Scene_Game>("GAME");

        // The boot scene: serialized fields are set while the objects are inactive, then they wake up.
        GameObject ui = new GameObject("UIManager");
        // Components added to an inactive object don't get Awake until it is activated, so the
        // camera fields below are set before UIManager wakes.
        ui.SetActive(false);
        Camera bottom = new GameObject("BottomCamera").AddComponent<Camera>();
        // With this tag, Camera.main gives the bottom camera.
        bottom.tag = "MainCamera";
        Camera upper = new GameObject("UpperCamera").AddComponent<Camera>();
        bottom.transform.SetParent(ui.transform);
        upper.transform.SetParent(ui.transform);
        UIManager uiManager = ui.AddComponent<UIManager>();
        uiManager._bottomCamera = bottom;
        uiManager._UpperCamera = upper;

        GameObject main = new GameObject("SceneManager");
        main.SetActive(false);
        main.AddComponent<DataManager>();
        main.AddComponent<NativeManager>();
        main.AddComponent<NetworkManager>();
        main.AddComponent<IAPManager>();
        // Each AddComponent<AudioSource> makes a separate source, so the three channels never
        // share one.
        SoundManager sound = main.AddComponent<SoundManager>();
        sound._sourceBGM = main.AddComponent<AudioSource>();
        sound._sourceEffectChannel = main.AddComponent<AudioSource>();
        sound._sourceEffectChannelSecond = main.AddComponent<AudioSource>();
        main.AddComponent<SceneManager>();

        // Activation wakes the components here, in this order: UIManager first, then the managers
        // on SceneManager, in the order they were added.
        ui.SetActive(true);
        main.SetActive(true);
        Player.Frame();
    }

    static void registerScene<T>(string sceneName) where T : Scene
    {
        Player.RegisterScene(sceneName, () => new GameObject(sceneName + "Root").AddComponent<T>());
    }

    /// Runs one typed command; returns what it prints (the screen for `show`), or null to quit.
    public static string Command(string line)
    {
        // A count of 2 keeps the rest of the line whole, e.g. "drag Button 10 -5" gives "drag" and
        // "Button 10 -5".
        string[] words = line.Trim().Split(new[] { ' ' }, 2);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            // A blank line does nothing and runs no frame.
            case "": return "";
            case "tap": Player.Tap(arg); break;
            case "press": Player.Press(arg); break;
            case "release": Player.Release(arg); break;
            case "key":
            case "keyup":
                KeyCode key;
                // The match ignores case, so "space" and "Space" are the same key. A plain number
                // is also accepted as the enum value.
                if (!Enum.TryParse(arg, true, out key))
                    return "unknown key: " + arg;
                if (words[0] == "key") Player.KeyDown(key); else Player.KeyUp(key);
                break;
            case "drag":
                string[] d = arg.Split(' ');
                float dx, dy;
                // Only the first word is the target, so the target name can't contain a space.
                // Words after the two numbers are ignored.
                if (d.Length < 3 || !number(d[1], out dx) || !number(d[2], out dy))
                    return "bad command: " + line;
                Player.Drag(d[0], new Vector2(dx, dy));
                break;
            case "wait":
                float seconds;
                if (!number(arg, out seconds))
                    return "bad command: " + line;
                Player.Wait(seconds);
                // wait, show and quit return before the Player.Frame below. Only the input
                // commands end with one frame.
                return "";
            case "show": return Player.Show() + "\n";
            case "quit": return null;
            default: return "unknown command: " + words[0];
        }
        Player.Frame();
        return "";
    }

    static bool number(string text, out float value)
    {
        // The invariant culture makes "0.5" parse on any machine locale. "0,5" fails, since
        // NumberStyles.Float allows no group separators.
        return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }
}
