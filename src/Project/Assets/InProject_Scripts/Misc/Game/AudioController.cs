/*
 * Plays the music clip found at the mode's enum index, so _musicByMode must follow MusicMode's
 * order: Menu is element 0.
 */
using UnityEngine;

public class AudioController : MonoBehaviour
{
    public enum MusicMode
    {
        Menu
    }

    [SerializeField] private AudioSource _musicSource;
    [SerializeField] private AudioClip[] _musicByMode;

    public void ChangeMusicMode(MusicMode mode)
    {
        _musicSource.clip = _musicByMode[(int)mode];
        _musicSource.Play();
    }
}
