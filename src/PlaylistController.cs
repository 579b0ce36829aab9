/*
 * Plays music clips from Resources in random order, one after another, without end.
 */
using System;
using UnityEngine;

public class PlaylistController : MonoBehaviour
{
    private AudioClip[] playlist;
    private AudioSource audioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        playlist = LoadPlaylist("Music/wav");
        StartSong();
    }

    private AudioClip[] LoadPlaylist(string path)
    {
        // Loads every AudioClip under Resources/Music/wav.
        return Resources.LoadAll<AudioClip>(path);
    }

    void StartSong()
    {
        // The int Range excludes its top value, so any clip can be chosen; the playlist must hold
        // at least one clip.
        AudioClip song = playlist[UnityEngine.Random.Range(0, playlist.Length)];
        audioSource.clip = song;
        audioSource.Play();
        // StartSong schedules itself for when the clip ends, so a new random song follows.
        Invoke("StartSong", song.length);
    }
}
