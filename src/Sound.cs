/*
 * Provides one shared sound player. The first instance builds name-to-clip lookups for effects and
 * music and creates a looping child music source that starts at volume 0. Static Play fires
 * one-shot effects by clip name. PlayMusic, StopMusic and FadeVolume control the music source
 * through one shared fade coroutine, and each stops the previous fade before starting its own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Sound : MonoBehaviour
{
    public static Sound instance;

    public AudioClip[] sounds;
    public AudioClip[] music;
    public float maxMusicVolume = 1;

    Dictionary<string, AudioClip> dictSounds = new Dictionary<string, AudioClip>();
    Dictionary<string, AudioClip> dictMusic = new Dictionary<string, AudioClip>();

    public AudioSource sourceMusic { get; private set; }
    static Coroutine coFade;

    void Awake()
    {
        if (!instance)
            instance = this;

        // Dictionary.Add throws on a repeated name, so clip names must be unique within each
        // array.
        foreach (AudioClip clip in sounds)
            dictSounds.Add(clip.name, clip);

        foreach (AudioClip clip in music)
            dictMusic.Add(clip.name, clip);

        InitMusicSource();
    }

    void InitMusicSource()
    {
        if (sourceMusic != null)
            return;

        GameObject go = new GameObject("sourceMusic");
        go.transform.SetParent(transform);
        sourceMusic = go.AddComponent<AudioSource>();
        sourceMusic.transform.SetParent(transform);
        sourceMusic.loop = true;
        sourceMusic.volume = 0;
    }

    public static void Play(string clipName)
    {
        if (!instance.dictSounds.ContainsKey(clipName))
        {
            Debug.LogError("Missing sound: " + clipName);
            return;
        }

        // Each effect plays as a temporary source at the world origin.
        AudioSource.PlayClipAtPoint(instance.dictSounds[clipName], Vector3.zero);
    }

    public void PlaySound(string clipName)
    {
        Play(clipName);
    }

    public static void PlayMusic(string musicClipName, bool fadeIn = false, float maxVolume = 1)
    {
        if (!instance)
            return;

        instance.maxMusicVolume = maxVolume;

        // Volume is set only when the music is silent, so changing tracks while music plays keeps
        // the current level.
        if (instance.sourceMusic.volume == 0)
        {
            if (fadeIn)
            {
                if (coFade != null)
                    instance.StopCoroutine(coFade);

                coFade = instance.StartCoroutine(CR_Fade(instance.sourceMusic, maxVolume, 2));
            }
            else
                instance.sourceMusic.volume = maxVolume;
        }

        // An unknown track name throws KeyNotFoundException here, whereas Play only logs a missing
        // name.
        instance.sourceMusic.clip = instance.dictMusic[musicClipName];
        instance.sourceMusic.Play();
    }

    public static void StopMusic(bool fadeOut = false, float duration = 1f)
    {
        if (!instance)
            return;

        if (fadeOut)
        {
            if (coFade != null)
                instance.StopCoroutine(coFade);

            coFade = instance.StartCoroutine(CR_Fade(instance.sourceMusic, 0, duration));
        }
        else
            instance.sourceMusic.Stop();
    }

    public static void FadeVolume(float volume, float duration = 0.5f)
    {
        if (!instance)
            return;

        if (coFade != null)
            instance.StopCoroutine(coFade);

        coFade = instance.StartCoroutine(CR_Fade(instance.sourceMusic, volume, duration));
    }

    static IEnumerator CR_Fade(AudioSource source, float endVolume, float duration = 2f)
    {
        float t = 0;
        // A stopped source fades from 0. Each step is clamped to maxMusicVolume and uses unscaled
        // time, so fades run while paused. Fading 0 to 1 over 2 s gives 0.5 after 1 s.
        float startVolume = source.isPlaying ? source.volume : 0;

        while (t < duration)
        {
            float val = Mathf.Lerp(startVolume, endVolume, t / duration);
            val = Mathf.Clamp(val, 0, instance.maxMusicVolume);
            source.volume = val;
            t += Time.unscaledDeltaTime;
            yield return null;
        }
        source.volume = endVolume;
    }
}
