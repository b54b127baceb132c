/*
 * Caches dog sound assets loaded with Resources.LoadAll from folders under "dog sound/", keyed by
 * folder name: the shared "general" folder and one folder per dog animSpeed value. LoadSounds must
 * run for a key before the lookups below use it, because they index the dictionary directly and
 * throw KeyNotFoundException for a key that was never loaded. A single lazily built instance holds
 * the cache until ClearInstance drops it.
 */
using data;
using UnityEngine;
using System.Collections.Generic;

public class DogSoundsManager
{
    public static readonly string SOUNDS_ROOT = "dog sound/";
    public static readonly string SOUNDS_GENERAL = "general";
    
    private GameScene gameScene;
    private static DogSoundsManager instance;

    public Dictionary<string, List<Object>> sounds = new Dictionary<string, List<Object>>();

    private DogSoundsManager()
	{        
        gameScene = GameScene.instance;
    }

    public static DogSoundsManager GetInstance()
    {
        if (instance == null)
        {
            instance = new DogSoundsManager();
        }
        return instance;
    }

    /// <summary>
    /// Each folder is read at most once; later dogs with the same animSpeed reuse the cached list.
    /// </summary>
    public void LoadSounds(DogSound dogSound)
    {
        if (!sounds.ContainsKey(dogSound.dogAI.dogData.animSpeed))
        {
            Object[] animSpeedSounds = Resources.LoadAll(SOUNDS_ROOT + dogSound.dogAI.dogData.animSpeed);
            sounds.Add(dogSound.dogAI.dogData.animSpeed, new List<Object>(animSpeedSounds));
        }

        if (!sounds.ContainsKey(SOUNDS_GENERAL))
        {
            Object[] generalSounds = Resources.LoadAll(SOUNDS_ROOT + SOUNDS_GENERAL);
            sounds.Add(SOUNDS_GENERAL, new List<Object>(generalSounds));
        }
    }

    public int GetSoundNameCount(string type, string name)
    {
        List<Object> list = sounds[type];
        int count = 0;
        // This is a substring match, so "bark" counts both "bark1" and "bark2".
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].name.Contains(name))
            {
                count++;
            }
        }
        return count;
    }

    public AudioClip GetClipByName(string type, string name)
    {       
        AudioClip clip = null;
        List<Object> list = sounds[type];
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].name.Equals(name))
            {
                clip = (AudioClip)list[i];
                break;
            }
        }
        return clip;
    }

    public static void ClearInstance()
    {
        instance = null;
    }
}
