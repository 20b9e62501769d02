/*
 * Plays the game's audio: background music that cycles through a playlist, and one-shot effects,
 * with on/off switches kept in PlayerPrefs. Awake registers the instance, starts the current track
 * and replays the saved off settings through the options menu. Update moves to the next track
 * whenever the music source stops while music is on. PlaySound gives each effect its own temporary
 * AudioSource and removes it after the clip ends. The track index and the switches are static, so
 * they carry over to the next scene's manager.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Pairs a clip with the volume it is played at; PlaySound applies this volume.
/// </summary>
[System.Serializable]
public class SoundEffect {

    public AudioClip clip;
    [Range(0f, 1f)]
    public float volume = 1f;
}

public class SoundManager : MonoBehaviour {

    public static SoundManager instance;

    /// <summary>
    /// The music source; each Awake creates a new one on the manager's object.
    /// </summary>
    public static AudioSource ambientSource;
    [Range(0f, 1f)]
    public float tutorialAmbientVolumeMultiplier;

    public OptionsMenuController optionsMenu;

    public SoundEffect[] ambient;
    public SoundEffect btnClick;
    public SoundEffect openBook;
    public SoundEffect bookForward;
    public SoundEffect bookBackward;
    public SoundEffect bookTabClick;
    public SoundEffect bookCardClick;
    public SoundEffect menuSlide;
    public SoundEffect menuSlideUp;
    public SoundEffect deckSlide;
    public SoundEffect stealEffect;
    public SoundEffect duplicateEffect;
    public SoundEffect drawCardEffect;
    public SoundEffect popUpOpen;
    public SoundEffect endTurnClick;
    public SoundEffect yourTurnEffect;
    public SoundEffect explosionEffect;
    public SoundEffect historyClick;
    public SoundEffect cardUseEffect;
    public SoundEffect attackEffect;
    public SoundEffect seeTheFuture;
    public SoundEffect massAttackEffect;
    public SoundEffect returnEffect;
    public SoundEffect trapEffect;
    public SoundEffect skipEffect;
    public SoundEffect burnEffect;
    public SoundEffect copyEffect;
    public SoundEffect winEffect1;
    public SoundEffect winEffect2;
    public SoundEffect dailyBonusClose;
    public SoundEffect dailyBonusBag;
    public SoundEffect chatHeadOpen;
    public SoundEffect defeatedEffect;
    public SoundEffect purchaseComplete;
    public SoundEffect winCoinBagShow;
    public SoundEffect bombCardEffect;
    public SoundEffect playDrawCard;
    public SoundEffect goldSkipEffect;
    public SoundEffect coinCardInHand;
    public SoundEffect defuseCardEffect;
    public SoundEffect bottomButtonEffect;
    public SoundEffect deckPurchase;
    public SoundEffect bookCircleEffect;
    public SoundEffect deckStartHit;
    public SoundEffect shuffleEffect;
    public SoundEffect optionsOpenSound;
    public SoundEffect storeComingSoon;
    public SoundEffect nsfwComingSoon;
    public SoundEffect notEnoughCoins;
    public SoundEffect surrenderQuestion;

    static float timePlaying;
    /// <summary>
    /// Index into ambient of the current track, kept across scene loads.
    /// </summary>
    static int curAmbient;

    void Awake() {
        instance = this;
        ambientSource = gameObject.AddComponent<AudioSource>();
        if (ambient != null) {
            // Level 2 scales the music by tutorialAmbientVolumeMultiplier; every other level uses
            // the track's own volume.
            ambientSource.volume = ambient[curAmbient].volume * (Application.loadedLevel == 2 ? tutorialAmbientVolumeMultiplier : 1f);
            ambientSource.clip = ambient[curAmbient].clip;
            ambientSource.Play();
        }

        if (optionsMenu != null) {
            // A saved 1 means the switch was turned off. A missing key reads as 0. Both switches
            // start on again, whatever the last level left them at.
            musicOn = soundOn = true;
            if (PlayerPrefs.GetInt("soundToggle") == 1) optionsMenu.ToggleSound();
            if (PlayerPrefs.GetInt("musicToggle") == 1) optionsMenu.ToggleMusic();
        }
    }

    /// <summary>
    /// Reapplies the tutorial volume rule for the newly loaded level.
    /// </summary>
    void OnLevelWasLoaded(int level) {
        if (ambientSource != null) {
            ambientSource.volume = ambient[curAmbient].volume * (level == 2 ? tutorialAmbientVolumeMultiplier : 1f);
        }
    }

    void Update() {
        // Paused music also reports not playing, so musicOn must be checked to avoid skipping
        // tracks while muted.
        if(ambientSource != null && !ambientSource.isPlaying && musicOn) {
            Debug.Log("Sound is not playing: " + timePlaying.ToString() + "/" + ambientSource.clip.length.ToString());
            // Advances with wraparound: with three tracks, index 2 moves on to 0.
            curAmbient++;
            if(curAmbient >= ambient.Length) {
                curAmbient = 0;
            }
            ambientSource.volume = ambient[curAmbient].volume * (Application.loadedLevel == 2 ? tutorialAmbientVolumeMultiplier : 1f);
            ambientSource.clip = ambient[curAmbient].clip;
            ambientSource.Play();
        }
    }

    /// <summary>
    /// Returns null when effects are off, otherwise the new AudioSource. The SoundEffect's own
    /// volume is the one applied.
    /// </summary>
    public static AudioSource PlaySound(SoundEffect clip, float volume = 1f, float delay = 0) {
        if (!soundOn) {
            return null;
        }

        AudioSource source = instance.gameObject.AddComponent<AudioSource>();
        instance.StartCoroutine(instance.PlaySoundTimed(source, clip.clip, clip.volume, delay));

        return source;
    }

    /// <summary>
    /// Waits out the delay and plays the clip once. It then waits the clip's length before
    /// destroying the source, so each source is removed once its clip has finished.
    /// </summary>
    IEnumerator PlaySoundTimed(AudioSource source, AudioClip clip, float volume, float delay) {
        if (delay > 0)
            yield return new WaitForSeconds(delay);

        source.PlayOneShot(clip, volume);
        yield return new WaitForSeconds(clip.length);
        Destroy(source);
    }

    /// <summary>
    /// Both switches start on. The toggles flip them and save 0 for on and 1 for off.
    /// </summary>
    static bool musicOn = true;
    static bool soundOn = true;
    public static bool ToggleSound() {
        soundOn = !soundOn;
        PlayerPrefs.SetInt("soundToggle", soundOn ? 0 : 1);
        PlayerPrefs.Save();
        return soundOn;
    }

    public static bool ToggleMusic() {
        musicOn = !musicOn;

        // Pausing rather than stopping lets the track resume where it left off.
        if (musicOn) {
            if (instance.ambient[curAmbient] != null) {
                ambientSource.Play();
            }
        } else {
            ambientSource.Pause();
        }
        PlayerPrefs.SetInt("musicToggle", musicOn ? 0 : 1);
        PlayerPrefs.Save();

        return musicOn;
    }
}
