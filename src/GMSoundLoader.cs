/*
 * Holds a serialized list of audio clips and a name lookup built from it. LoadData appends clips,
 * Init rebuilds the lookup and GetClip reads it, so Init must run after loading for new clips to
 * be found.
 */
using UnityEngine;
using System.Collections.Generic;

public class GMSoundLoader : ScriptableObject
{
    public List<AudioClip> dataList = new List<AudioClip>();
    private Dictionary<string, AudioClip> dic = new Dictionary<string, AudioClip>();

    public void Clear()
    {
        // Clears only the list; the lookup keeps its old entries until the next Init.
        dataList.Clear();
    }

    public void Init()
    {
        dic.Clear();
        for (int i = 0; i < dataList.Count; i++)
        {
            // Dictionary.Add throws if two clips share a name.
            dic.Add(dataList[i].name, dataList[i]);
        }
    }

    public void LoadData(AudioClip[] clips)
    {
        for (int i = 0; i < clips.Length; i++)
        {
            dataList.Add(clips[i]);
        }
    }

    public AudioClip GetClip(string fileName)
    {
        AudioClip clip = null;
        if (dic.TryGetValue(fileName, out clip))
            return clip;

        return null;
    }
}
