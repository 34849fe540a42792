/*
 * Shares loaded AudioClips by resource path and keeps a reference count for each path. query
 * returns a cached clip and counts the extra user, or loads the clip through AssetPrefabMan with
 * both sound banks and starts its count at 1. release lowers the count of every entry that holds
 * the clip, and releaseUnsed drops an entry whose count has reached 0.
 */
using UnityEngine;
using System.Collections.Generic;

internal class SoundClipInfo
{
    AudioClip audioClip;
    int refCounter;

    public SoundClipInfo(AudioClip _audioClip)
    {
        refCounter = 1;
        audioClip = _audioClip;
    }

    public bool check(AudioClip ac)
    {
        return audioClip == ac;
    }

    public AudioClip getAudioClip()
    {
        return audioClip;
    }

    public AudioClip incRefCounter()
    {
        refCounter++;
        return audioClip;
    }

    public void decRefCounter()
    {
        refCounter--;
    }

    public int getRefCounter()
    {
        return refCounter;
    }

    public void release()
    {
        audioClip = null;
    }
}

public class ShareSoundClip
{
    public static ShareSoundClip theOne = new ShareSoundClip();

    Dictionary<string, SoundClipInfo> dAudioClip = new Dictionary<string, SoundClipInfo>();

    public AudioClip query(string resourcePathName)
    {
        SoundClipInfo info = null;
        if (dAudioClip.TryGetValue(resourcePathName, out info))
        {
            return info.incRefCounter();
        }

        AudioClip ac = AssetPrefabMan.loadAudioClip(new AssetPrefabMan.BANK[] { AssetPrefabMan.BANK.SOUND_FULL, AssetPrefabMan.BANK.SOUND_MINI }, resourcePathName);
        if (ac != null)
        {
            info = new SoundClipInfo(ac);
            dAudioClip.Add(resourcePathName, info);
            return ac;
        }

        // A failed load caches nothing, so the next query for the same path tries to load it
        // again.
        return null;
    }

    public void release(AudioClip ac)
    {
        foreach (KeyValuePair<string, SoundClipInfo> pair in dAudioClip)
        {
            if (pair.Value.check(ac))
            {
                pair.Value.decRefCounter();
            }
        }
    }

    /// <summary>
    /// Removes at most one zero-count entry per call and returns right after Remove, so the loop
    /// never continues over a changed dictionary; call it repeatedly to drop several entries.
    /// </summary>
    public void releaseUnsed()
    {
        foreach (KeyValuePair<string, SoundClipInfo> pair in dAudioClip)
        {
            if (pair.Value.getRefCounter() == 0)
            {
                pair.Value.release();
                dAudioClip.Remove(pair.Key);
                return;
            }
        }
    }
}
