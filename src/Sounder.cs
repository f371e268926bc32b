/*
 * Keeps a fixed pool of child AudioSources and plays named clips from StaticData.Audio on them, so
 * StaticData.Audio must be loaded before Play or IsPlaying, and an unknown name throws
 * KeyNotFoundException. Play takes the first idle source and, when every source is busy, cuts off
 * a random one. Instance points at the last Sounder to wake.
 */
using UnityEngine;

public class Sounder : MonoBehaviour
{
    public static Sounder Instance;

    AudioSource[] sources;

    public int SourcesCount = 5;

    void Awake()
    {
        Instance = this;

        Refresh();
    }

    [ContextMenu("Refresh")]
    public void Refresh()
    {
        // Children are rebuilt only when their count differs from SourcesCount; a matching count
        // reuses the AudioSources already under this object.
        if (transform.childCount != SourcesCount)
        {
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                DestroyImmediate(transform.GetChild(i).gameObject);
            }

            sources = new AudioSource[SourcesCount];

            for (int i = 0; i < SourcesCount; i++)
            {
                GameObject go = new GameObject("Source" + (i + 1));
                go.transform.parent = transform;
                go.transform.localPosition = Vector3.zero;

                sources[i] = go.AddComponent<AudioSource>();

                sources[i].playOnAwake = false;
                sources[i].loop = false;
            }
        }
        else
        {
            sources = GetComponentsInChildren<AudioSource>();
        }
    }

    public void Play(string name)
    {
        Play(name, 1f);
    }

    public void Play(string name, float volume)
    {
        AudioClip clip = StaticData.Audio[name];

        for (int i = 0; i < sources.Length; i++)
        {
            if (!sources[i].isPlaying)
            {
                sources[i].clip = clip;
                sources[i].volume = volume;

                sources[i].Play();

                return;
            }
        }

        // All sources busy: a random slot from 0 to SourcesCount − 1 is interrupted and reused.
        AudioSource source = sources[Random.Range(0, SourcesCount)];
        source.clip = clip;
        source.volume = volume;

        source.Play();
    }

    public bool IsPlaying(string name)
    {
        AudioClip clip = StaticData.Audio[name];

        for (int i = 0; i < sources.Length; i++)
        {
            // Matching is by clip reference, so any source still playing that clip counts.
            if (sources[i].clip == clip && sources[i].isPlaying)
            {
                return true;
            }
        }

        return false;
    }

    public void PlayButtonSound()
    {
        Play("BtnDown");
    }

}
