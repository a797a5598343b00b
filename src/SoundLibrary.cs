/*
 * Plays child AudioSources by their GameObject names. InitSounds fills two tables from the
 * children, and UpdateVolume turns the stored player volume levels into a base volume for each
 * sound, which PlaySound, FadeSound and the cross-fade calls scale playback by. Sources in the
 * middle of a fade are kept in fadeList so UpdateVolume leaves their live volume to the fade.
 * CurrentBGM is static and holds the last music name given to CrossFadeMusic.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundLibrary : MonoBehaviour
{
    Dictionary<string, AudioSource> audioTable;
    Dictionary<string, float> volumeTable;

    List<string> fadeList = new List<string>();

    AudioSource currentVoice;

    public static string CurrentBGM;

    // Use this for initialization
    void Awake()
    {
        CurrentBGM = string.Empty;
        InitSounds();
    }

    public void InitSounds()
    {
        audioTable = new Dictionary<string, AudioSource>();
        volumeTable = new Dictionary<string, float>();

        AudioSource[] sources = gameObject.GetComponentsInChildren<AudioSource>();

        foreach (AudioSource src in sources)
        {
            // Two children with the same name make Add throw.
            audioTable.Add(src.gameObject.name, src);
            volumeTable.Add(src.gameObject.name, 0.5f);
        }

        UpdateVolume();
    }

    public void MuteSound(bool isMute)
    {
        Vector3 pos = Vector3.zero;

        // Muting moves each source to 5000 on every axis instead of stopping it; unmuting puts it
        // at its parent's local origin, not back where it began.
        if (isMute)
            pos = new Vector3(5000, 5000, 5000);


        foreach (string key in audioTable.Keys)
        {
            audioTable[key].transform.localPosition = pos;
        }
    }

    public void UpdateVolume()
    {
        // Levels default to 3 and are floored at 0.
        int bgVol = Mathf.Max(0, PlayerPrefs.GetInt("bgVolume", 3));
        int mainVol = Mathf.Max(0, PlayerPrefs.GetInt("mainVolume", 3));
        int sfVol = Mathf.Max(0, PlayerPrefs.GetInt("sfVolume", 3));
        int voiceVol = Mathf.Max(0, PlayerPrefs.GetInt("voiceVolume", 3));

        // A copy of the keys is iterated because assigning through the indexer while enumerating
        // the dictionary can throw.
        List<string> key = new List<string>(volumeTable.Keys);

        foreach (string s in key)
        {
            float vol = 0.25f;
            AudioSource src = audioTable[s];

            // Worked with all levels at 3: looping sources get 0.075 × 3 × 3 = 0.675, while names
            // starting with "vc" and all other sounds get 0.1 × 3 × 3 = 0.9.
            if (src.loop)
                vol = 0.075f * mainVol * bgVol;
            else if (s.StartsWith("vc"))
                vol = 0.1f * mainVol * voiceVol;
            else
                vol = 0.1f * mainVol * sfVol;

            volumeTable[s] = vol;

            if (!fadeList.Contains(s))
            {
                audioTable[s].volume = vol;
            }
        }

    }

    public void SetPlayTime(Hashtable param)
    {
        // Concatenating with an empty string turns a null key into "".
        string key = param["key"] + string.Empty;
        // The value must be a boxed float; a boxed double or int makes the cast throw.
        float time = (float)param["time"];

        if (audioTable.ContainsKey(key))
        {
            audioTable[key].time = time;
        }
    }

    public bool IsVoicePlaying()
    {
        return currentVoice != null && currentVoice.isPlaying;
    }

    public void StopCurrentVoice()
    {
        if (IsVoicePlaying())
            currentVoice.Stop();
        currentVoice = null;
    }

    public void PlaySound(string key)
    {

        if (audioTable.ContainsKey(key))
        {
            if (key.StartsWith("vc"))
            {
                // The voice is remembered so that IsVoicePlaying and StopCurrentVoice act on the
                // most recent one; any earlier voice keeps playing.
                currentVoice = audioTable[key];
                if (currentVoice != null)
                {
                    currentVoice.volume = volumeTable[key];
                    currentVoice.Play();
                }
            }
            else
            {
                audioTable[key].volume = volumeTable[key];
                audioTable[key].Play();
            }
        }
        else
        {
            console.warning("No Sound : " + key);
        }

    }



    public void StopSound(string key)
    {
        if (audioTable.ContainsKey(key))
        {
            audioTable[key].Stop();
        }
    }

    public IEnumerator FadeSound(string[] param)
    {
        // param holds the key, start factor, target factor and speed, all as strings.
        string key = param[0];

        if (audioTable.ContainsKey(key))
        {
            float start = float.Parse(param[1]);
            float target = float.Parse(param[2]);
            float speed = float.Parse(param[3]);

            // Only fade-ins start playback.
            if (!audioTable[key].isPlaying && target > 0)
                audioTable[key].Play();

            // fadeList is a list, so overlapping fades of one key each add and remove their own
            // entry.
            fadeList.Add(key);

            float timer = 0;
            while (timer < 1)
            {
                // speed counts fades per second: 1 takes about one second and 2 takes half a
                // second, and Mathf.Lerp clamps the last step at the target.
                timer += Time.deltaTime * speed;
                // Reading the base volume each frame lets a volume change take effect mid-fade.
                audioTable[key].volume = Mathf.Lerp(start * volumeTable[key], target * volumeTable[key], timer);
                yield return 0;
            }

            // A fade to exactly 0 stops the source.
            if (target == 0)
                audioTable[key].Stop();


            fadeList.Remove(key);
        }
        else
        {
            console.warning("No Sound : " + key);
        }
    }

    public void CrossFade(Hashtable param)
    {
        string current = param["current"] + string.Empty;
        // This value becomes FadeSound's speed, so a fade lasts about its reciprocal in seconds;
        // 0.75 gives about 1.33 s.
        string duration = utils.GetFloat(param["duration"], 0.75f) + string.Empty;

        if (!string.IsNullOrEmpty(current))
        {
            string[] p = new string[4]{current, "1", "0", duration};
            StartCoroutine(FadeSound(p));
        }

        string next = param["next"] + string.Empty;
        if (!string.IsNullOrEmpty(next))
        {
            string[] p = new string[4]{next, "0", "1", duration};
            StartCoroutine(FadeSound(p));
        }
    }

    public void CrossFadeMusic(string next)
    {
        Hashtable h = new Hashtable();
        h["current"] = CurrentBGM;
        h["next"] = next;

        // CurrentBGM is updated before fading, so the first call, made while CurrentBGM is empty,
        // only fades in.
        CurrentBGM = next;
        CrossFade(h);
    }

}
