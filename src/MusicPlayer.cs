/*
 * Each frame, reads the "mute" preference. If unmuted, it spawns a persistent music object unless
 * one tagged "MM" exists; if muted, it destroys the object named "music".
 */
using System;
using UnityEngine;

[Serializable]
public partial class MusicPlayer : MonoBehaviour
{
    public Transform musicPrefab;
    private Transform musicManager;

    public virtual void Start()
    {
    }

    public virtual void startmusic()
    {
        if (!GameObject.FindGameObjectWithTag("MM"))
        {
            musicManager = (Transform)Instantiate(musicPrefab, this.transform.position, Quaternion.identity);
            musicManager.name = musicPrefab.name;
            DontDestroyOnLoad(musicManager);
        }
    }

    public virtual void stopmusic()
    {
        Destroy(GameObject.Find("music"), 0);
    }

    public virtual void Update()
    {
        if (PlayerPrefs.GetInt("mute", 0) == 0)
        {
            startmusic();
        }
        else
        {
            stopmusic();
        }
    }
}
