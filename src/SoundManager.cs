/*
 * Plays music and sound effects through AudioSources on one scene instance, which the static
 * methods reach through Instance, so Awake must run before any of them. Music is two crossfaded
 * loops, or three in hardcore mode. Their volumes come from a shared intensity, a fade factor
 * tweened by the fade methods, a fixed ceiling and the user's music setting. Awake stops and
 * unloads the loops of the unused mode. Effects are chosen by EAudioClip and mapped by GetClipId
 * to an index in Sources. UpdateS rebuilds those sources from Clips and logs the matching enum and
 * switch text.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class SoundManager : MonoBehaviour {
    public AudioClip[] Clips;

    public AudioSource[] Sources;
    /// <summary>
    /// Set in Awake and used by every static method, so the last instance to wake is the one they
    /// drive.
    /// </summary>
    static SoundManager Instance;


    public AudioSource IntenseLoop;
    public AudioSource ChillLoop;
    public AudioSource IntenseLoopHC;
    public AudioSource MidLoopHC;
    public AudioSource ChillLoopHC;

    /// <summary>
    /// Ceiling for every music loop, and also the starting volume UpdateS gives each generated
    /// source.
    /// </summary>
    public const float MusicVolume = 0.7f;
    /// <summary>
    /// Static, so a fade carries over between instances until Awake resets it to 1.
    /// </summary>
    static float MusicVolumeFader = 1f;

    /// <summary>
    /// Clamped to 0..1 by SetIntensity: 0 gives all music volume to the chill loop, 1 to the
    /// intense one.
    /// </summary>
    private static float CurrentMusicIntensity;
    public AudioSource[] CoinPay;
    public AudioSource[] CoinPayMore;
    public AudioSource[] CardSelect;

    void Awake() {
        // Both statics are reset here because they outlive the instance that set them.
        CurrentMusicIntensity = 0;
        MusicVolumeFader = 1;
        Instance = this;
        if (GameSettings.HardcoreModeOn) {
            Instance.IntenseLoop.Stop();
            Instance.IntenseLoop.clip.UnloadAudioData();
            Instance.ChillLoop.Stop();
            Instance.ChillLoop.clip.UnloadAudioData();
        } else {
            Instance.IntenseLoopHC.Stop();
            Instance.IntenseLoopHC.clip.UnloadAudioData();
            Instance.ChillLoopHC.Stop();
            Instance.ChillLoopHC.clip.UnloadAudioData();
            Instance.MidLoopHC.Stop();
            Instance.MidLoopHC.clip.UnloadAudioData();
        }
        RefreshMusicLevels();
        RefreshSoundLevels();
    }

    /// <summary>
    /// For example, 1.3 is stored as 1 and -0.2 as 0, and the levels are recomputed at once.
    /// </summary>
    public static void SetIntensity(float i) {
        CurrentMusicIntensity = Mathf.Clamp01(i);
        RefreshMusicLevels();
    }


    public static void RefreshMusicLevels() {
        if (GameSettings.HardcoreModeOn) {
            // With intensity 0.7, fader 1 and music setting 1: intense is 2·0.3·0.7 = 0.42, mid is
            // 0.7·0.7 = 0.49 and chill is 0.3·0.7 = 0.21. The intense factor is 0 at intensity 0.4
            // and 1.2 at intensity 1.
            Instance.IntenseLoopHC.volume = 2f * (CurrentMusicIntensity - 0.4f) * MusicVolume * MusicVolumeFader * GameSettings.MusicVolume;
            Instance.MidLoopHC.volume = CurrentMusicIntensity * MusicVolume * MusicVolumeFader * GameSettings.MusicVolume;
            Instance.ChillLoopHC.volume = (1f - CurrentMusicIntensity) * MusicVolume * MusicVolumeFader * GameSettings.MusicVolume;
            Instance.IntenseLoop.volume = 0;
            Instance.ChillLoop.volume = 0;
        } else {
            // Two-way crossfade: at intensity 0.25, intense gets 0.25·0.7 = 0.175 and chill gets
            // 0.75·0.7 = 0.525. The two sum to the 0.7 ceiling times the fader and the setting,
            // and the other mode's loops are held at 0.
            Instance.IntenseLoop.volume = CurrentMusicIntensity * MusicVolume * MusicVolumeFader * GameSettings.MusicVolume;
            Instance.ChillLoop.volume = (1f - CurrentMusicIntensity) * MusicVolume * MusicVolumeFader * GameSettings.MusicVolume;
            Instance.IntenseLoopHC.volume = 0;
            Instance.ChillLoopHC.volume = 0;
            Instance.MidLoopHC.volume = 0;
        }
    }

    /// <summary>
    /// Base volume of each effect source, captured once so scaling by the sound setting starts from
    /// the authored level instead of compounding.
    /// </summary>
    Dictionary<AudioSource, float> SoundSourceVolumes;

    public void RefreshSoundLevels() {
        // Filled on the first call, or whenever the map is empty, from the sources' current
        // volumes, so it must first run before anything scales them.
        if (SoundSourceVolumes == null || SoundSourceVolumes.Count == 0) {
            SoundSourceVolumes = new Dictionary<AudioSource, float>();
            foreach (var item in Sources) {
                // The two normal-mode loops are left out so this does not overwrite the music
                // level set by RefreshMusicLevels.
                if (item == ChillLoop || item == IntenseLoop) {
                    continue;
                }
                SoundSourceVolumes.Add(item, item.volume);
            }
        }
        foreach (var item in SoundSourceVolumes) {
            // For example, a source authored at 0.7 with sound setting 0.5 plays at 0.35.
            item.Key.volume = item.Value * GameSettings.SoundVolume;
        }
    }

    /// <summary>
    /// Tweens the shared fader to 0 over fadeduration seconds and recomputes levels at each step.
    /// It stays at 0 until something sets it again, such as Awake.
    /// </summary>
    public static void FadeOutMusic(float fadeduration) {
        DOTween.To(() => MusicVolumeFader,
            (float a) => {
                MusicVolumeFader = a;
                RefreshMusicLevels();
            }, 0, fadeduration);
    }

    /// <summary>
    /// oldMusic is read before either tween starts. Music fades to 0 in 0.4 s, holds for duration,
    /// then returns to that value over 1 s. With duration 2 it is silent from 0.4 s to 2.4 s and
    /// fully back at 3.4 s.
    /// </summary>
    public static void FadeOutMusicTemporarily(float duration) {
        var oldMusic = MusicVolumeFader;
        DOTween.To(() => MusicVolumeFader,
            (float a) => {
                MusicVolumeFader = a;
                RefreshMusicLevels();
            }, 0, 0.4f);

        DOTween.To(() => MusicVolumeFader,
            (float a) => {
                MusicVolumeFader = a;
                RefreshMusicLevels();
            }, oldMusic, 1.0f).SetDelay(0.4f + duration);
    }

    public static void Play(EAudioClip clip) {
        Instance.PlayInternal(clip);
    }
    /// <summary>
    /// Groups without a case have a single variant. The int Random.Range excludes its upper bound,
    /// so G_Money_gain picks _01 to _05, such as G_Money_gain_03. The name is then parsed back into
    /// an EAudioClip.
    /// </summary>
    public static void PlayRandom(EAudioClipGroup clipgroup) {
        int howMany = 1;
        switch (clipgroup) {
            case EAudioClipGroup.G_Event_spawn:
                howMany = 4;
                break;
            case EAudioClipGroup.bzz2:
                howMany = 3;
                break;
            case EAudioClipGroup.G_Money_gain:
                howMany = 5;
                break;
            case EAudioClipGroup.G_Money_Spent:
                howMany = 7;
                break;
        }
        var name = clipgroup.ToString() + "_0" + UnityEngine.Random.Range(1, 1 + howMany);
        if (Enum.TryParse(name, out EAudioClip clip)) {
            Instance.PlayInternal(clip);
        } else {
            Debug.LogError("unknown clip " + name);
        }
    }

    private void PlayInternal(EAudioClip clip) {
        Sources[GetClipId(clip)].Play();
    }

    /// <summary>
    /// Indices follow the order of Clips at the time UpdateS built Sources; a clip with no case
    /// gets -1.
    /// </summary>
    int GetClipId(EAudioClip clip) {

        switch (clip) {
            case EAudioClip.bzz2_01: return 0;
            case EAudioClip.bzz2_02: return 1;
            case EAudioClip.bzz2_03: return 2;
            case EAudioClip.G_Card_burn_out: return 3;
            case EAudioClip.G_Card_burning_Loop: return 4;
            case EAudioClip.G_Card_pop_in: return 5;
            case EAudioClip.G_Ecosystem_Upgrade_Special: return 6;
            case EAudioClip.G_Ecosystem_Upgrade: return 7;
            case EAudioClip.G_Emmisions_limit: return 8;
            case EAudioClip.G_Emmisions_lower: return 9;
            case EAudioClip.G_Event_Alert_Loop: return 10;
            case EAudioClip.G_Event_Fail: return 11;
            case EAudioClip.G_Event_Mitigate_01: return 12;
            case EAudioClip.G_Event_spawn_01: return 13;
            case EAudioClip.G_Event_spawn_02: return 14;
            case EAudioClip.G_Event_spawn_03: return 15;
            case EAudioClip.G_Event_spawn_04: return 16;
            case EAudioClip.G_event_spawn_worst: return 17;
            case EAudioClip.G_Increase_Zone: return 18;
            case EAudioClip.G_Industry_Upgrade_Special: return 19;
            case EAudioClip.G_Industry_Upgrate: return 20;
            case EAudioClip.G_LOOSE: return 21;
            case EAudioClip.G_Money_gain_01: return 22;
            case EAudioClip.G_Money_gain_02: return 23;
            case EAudioClip.G_Money_gain_03: return 24;
            case EAudioClip.G_Money_gain_04: return 25;
            case EAudioClip.G_Money_gain_05: return 26;
            case EAudioClip.G_Money_Spent_01: return 27;
            case EAudioClip.G_Money_Spent_02: return 28;
            case EAudioClip.G_Money_Spent_03: return 29;
            case EAudioClip.G_Money_Spent_04: return 30;
            case EAudioClip.G_Money_Spent_05: return 31;
            case EAudioClip.G_Money_Spent_06: return 32;
            case EAudioClip.G_Money_Spent_07: return 33;
            case EAudioClip.G_People_Upgrade_Special: return 34;
            case EAudioClip.G_People_Upgrade: return 35;
            case EAudioClip.G_Science_Upgrade_Special: return 36;
            case EAudioClip.G_Science_Upgrade: return 37;
            case EAudioClip.G_WIN: return 38;
            case EAudioClip.I_Denied: return 39;
            case EAudioClip.I_Select_field_or_card: return 40;
            case EAudioClip.I_Select_time_FF: return 41;
            case EAudioClip.I_Select_time_Play_from_FF: return 42;
            case EAudioClip.I_Select_time_Play_from_stop: return 43;
            case EAudioClip.I_Select_time_Stop: return 44;
            case EAudioClip.I_Select_time: return 45;
            case EAudioClip.I_Select: return 46;
            case EAudioClip.M_Amb_Loop: return 47;
            case EAudioClip.M_beat_intense_Loop: return 48;
        }
        return -1;
    }

    /// <summary>
    /// An amount below CoinPay.Length plays that exact source, so amount 2 plays CoinPay[2]. Larger
    /// amounts play a random CoinPayMore source.
    /// </summary>
    public static void PlayCoinSpent(int amount) {
        if (amount < Instance.CoinPay.Length) {
            Instance.CoinPay[amount].Play();
        } else {
            Instance.CoinPayMore[UnityEngine.Random.Range(0, Instance.CoinPayMore.Length)].Play();
        }
    }

    /// <summary>
    /// The int overload of Random.Range excludes the upper bound, so the index stays within
    /// 0..Length-1.
    /// </summary>
    public static void PlayCardSelect() {
        Instance.CardSelect[UnityEngine.Random.Range(0, Instance.CardSelect.Length)].Play();
    }


    /// <summary>
    /// Editor-time rebuild, run from the component's context menu.
    /// </summary>
    [ContextMenu("update s")]
    public void UpdateS() {
        // At most 50 existing children are destroyed before the new ones are made.
        var max = 50;
        while (transform.childCount > 0 && max-- > 0) {
            DestroyImmediate(transform.GetChild(0).gameObject);
        }


        StringBuilder enumsb = new StringBuilder();
        enumsb.AppendLine("public enum EAudioClip{ //AUTO-GENERATED");

        StringBuilder casesb = new StringBuilder();
        casesb.AppendLine("switch (clip){");

        var list = new List<AudioSource>();
        int i = 0;
        foreach (var item in Clips) {
            var go = new GameObject("clip " + item.name);
            go.transform.parent = transform;
            var x = go.AddComponent<AudioSource>();
            x.playOnAwake = false;
            x.volume = MusicVolume;
            x.clip = item;
            // Spaces and dashes become underscores, so "G Money-gain 01" turns into the name
            // G_Money_gain_01.
            var n = item.name.Replace(" ", "_").Replace("-", "_");
            enumsb.Append(n + ",");

            casesb.AppendLine("case  EAudioClip." + n + ": return " + i + ";");
            list.Add(x);
            i++;
        }

        // Sources is replaced in Clips order, which is the index each logged case returns.
        Sources = list.ToArray();

        enumsb.AppendLine("");
        enumsb.AppendLine("}");
        casesb.AppendLine("");
        casesb.AppendLine("}");

        // Both texts are built in the same loop, so enum names and case indices line up with
        // Sources.
        Debug.Log(enumsb);
        Debug.Log(casesb);
    }

}
