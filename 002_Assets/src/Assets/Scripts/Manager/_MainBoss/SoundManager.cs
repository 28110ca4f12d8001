/*
 * Loads a fixed set of music and effect clips from Resources into two name-keyed dictionaries and
 * plays them through three AudioSource channels: one looping music source and two effect sources.
 * Awake publishes the component through the static Instance and creates the empty dictionaries.
 * Initialize must run afterwards to fill them; until then every play call finds no key and returns
 * silently. Each play method replaces the clip on its channel, so a channel holds one sound at a
 * time. Every play method also skips playback when DataManager's option setting reports
 * GetBGMEnable as false.
 */
using System.Collections.Generic;
using UnityEngine;

//
// sound playback manager
//
public class SoundManager : MonoBehaviour
{
    //
    public static SoundManager Instance;

    // BGM source
    public AudioSource _sourceBGM = null;
    // EFFECT Channel Source
    public AudioSource _sourceEffectChannel = null;
    // EFFECT Channel Second Source
    public AudioSource _sourceEffectChannelSecond = null;

    // background music dictionary
    public Dictionary<string, AudioClip> _bgms { get; private set; }
    // background effect sound dictionary
    public Dictionary<string, AudioClip> _effects { get; private set; }

    /// <summary>
    /// Instance is assigned here, so other code can reach this component through
    /// SoundManager.Instance only after its Awake has run.
    /// </summary>
    private void Awake() {
        Instance = this;

        if(null == _bgms) {
            _bgms = new Dictionary<string, AudioClip>();
        }

        if(null == _effects) {
            _effects = new Dictionary<string, AudioClip>();
        }
    }

    /// <summary>
    /// Calling this more than once adds only clips not already stored, because loadBGMS checks each
    /// key before adding it.
    /// </summary>
    public void Initialize() {
        // load background music and sound effects
        loadBGMS();
    }

    // play bacground music
    public void PlayBGM(string nameKey, float volume = 1.0f) {
        if(null == _bgms) {
            return;
        }

        if(false == _bgms.ContainsKey(nameKey)) {
            return;
        }

        if(null == _sourceBGM) {
            return;
        }

        // When no DataManager exists, the option check is skipped and the music plays anyway.
        if (null != DataManager.Instance) {
            if (false == DataManager.Instance._optionSetting.GetBGMEnable()) {
                return;
            }
        }

        _sourceBGM.clip = _bgms[nameKey];
        _sourceBGM.volume = volume;
        // Music always loops and keeps playing until StopSoundBGM runs or another PlayBGM call
        // replaces the clip.
        _sourceBGM.loop = true;
        _sourceBGM.Play();
    }

    // play effect
    public void PlayEFFECT(string nameKey, bool isLoop = false, float volume = 1.0f) {
        if(null == _effects) {
            return;
        }

        if(false == _effects.ContainsKey(nameKey)) {
            return;
        }

        if(null == _sourceEffectChannel) {
            return;
        }

        if(null != DataManager.Instance) {
            if(false == DataManager.Instance._optionSetting.GetBGMEnable()) {
                return;
            }
        }

        // Assigning a new clip cuts off any effect still playing on this channel; two overlapping
        // effects need this channel plus PlayEffectChannelSecond.
        _sourceEffectChannel.clip = _effects[nameKey];
        _sourceEffectChannel.volume = volume;
        _sourceEffectChannel.loop = isLoop;
        _sourceEffectChannel.Play();
    }

    // play effect sound 2nd
    public void PlayEffectChannelSecond(string nameKey, bool isLoop = false, float volume = 1.0f) {
        if (null == _effects) {
            return;
        }

        if (false == _effects.ContainsKey(nameKey)) {
            return;
        }

        if (null == _sourceEffectChannelSecond) {
            return;
        }

        if (null != DataManager.Instance) {
            if (false == DataManager.Instance._optionSetting.GetBGMEnable()) {
                return;
            }
        }

        // This channel is independent of the first one, so StopEFFECT and MuteSoundEffect do not
        // affect a sound started here.
        _sourceEffectChannelSecond.clip = _effects[nameKey];
        _sourceEffectChannelSecond.volume = volume;
        _sourceEffectChannelSecond.loop = isLoop;
        _sourceEffectChannelSecond.Play();
    }

    // stop effect
    public void StopEFFECT(string nameKey) {
        if(null == _effects) {
            return;
        }

        if(false == _effects.ContainsKey(nameKey)) {
            return;
        }

        if(null == _sourceEffectChannel) {
            return;
        }

        // The stop happens only while this channel is still playing the named clip. A request to
        // stop an older effect therefore does not cut off a newer one that replaced it.
        if(true == _sourceEffectChannel.isPlaying && _sourceEffectChannel.clip == _effects[nameKey]) {
            _sourceEffectChannel.Stop();
        } 
    }

    // mute sound bacground music
    public void MuteSoundBGM(bool isMute) {
        if(null != _sourceBGM) {
            _sourceBGM.mute = isMute;
        }
    }

    // mute sound effect
    public void MuteSoundEffect(bool isMute) {
        // Only the first effect channel is muted; _sourceEffectChannelSecond keeps its own mute
        // state.
        if (null != _sourceEffectChannel) {
            _sourceEffectChannel.mute = isMute;
        }
    }

    public void StopSoundBGM() {
        if(null == _sourceBGM) {
            return;
        }

        _sourceBGM.Stop();
    }

    // load background music and sound effects
    private void loadBGMS() {
        // BGM key string list
        string[] bgmStringList = new string[] {
            "LostHeart_Title",
            "Bgm_Cutscene_2",
            "Bgm_Cutscene_3",
            "LostHeart_Stage01",
            "LostHeart_Stage02"
        };

        // loop all sound files
        for (int i = 0; i < bgmStringList.Length; ++i) {
            // load data from resources
            AudioClip resRef = Resources.Load(string.Format("SOUND/BGM/{0}", bgmStringList[i])) as AudioClip;
            // A name with no matching asset under Resources/SOUND/BGM is skipped silently, and a
            // later PlayBGM with that key does nothing.
            if (null != resRef) {
                // add resource bacground music data
                if (false == _bgms.ContainsKey(bgmStringList[i])) {
                    // The key check keeps Dictionary.Add from throwing when Initialize runs again
                    // for a name that is already stored.
                    _bgms.Add(bgmStringList[i], resRef);
                }
            }
        }

        // EFFECT key string list
        string[] effectStringList = new string[] {
            "sfx_candle_blow_out",
            "sfx_character_damage",
            "sfx_character_dash",
            "sfx_character_die",
            "sfx_character_double_jump",
            "sfx_character_jump",
            "sfx_character_land",
            "sfx_character_missile_cannon",
            "sfx_character_missile_normal",
            "sfx_character_missile_triple",
            "sfx_character_punch",
            "sfx_enemy_fire_curved",
            "sfx_enemy_fire_emanation",
            "sfx_enemy_fire_guided",
            "sfx_enemy_fire_normal",
            "sfx_intro",
            "sfx_monster_boss_die",
            "sfx_monster_damage",
            "sfx_monster_die",
            "ui_botton_play",
            "ui_button_achieve",
            "ui_button_dungeon",
            "ui_button_normal",
            "ui_button_rank",
            "ui_button_shop",
            "ui_button_stone",
            "ui_button_story",
            "ui_buy_success",
            "ui_drag",
            "ui_pannel_slide_chain",
            "ui_pop_up_normal",
            "ui_respawn",
            "ui_stage_clear",
            "ui_stage_continue",
            "ui_stage_fail"
        };

        // loop all sound files
        for(int i = 0; i < effectStringList.Length; ++i) {
            // load data from resources
            AudioClip resRef = Resources.Load(string.Format("SOUND/EFFECT/{0}", effectStringList[i])) as AudioClip;
            // The rule is the same as for music: a missing asset is left out, and later effect
            // calls for that key return without sound.
            if (null != resRef) {
                // add resource sound effect data
                if (false == _effects.ContainsKey(effectStringList[i])) {
                    _effects.Add(effectStringList[i], resRef);
                }
            }
        }
    }
}
