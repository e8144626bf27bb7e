/*
 * Plays the referenced AudioSource, when one is assigned, each time OnPhaseChanged is invoked.
 */
using UnityEngine;

public class Bell : MonoBehaviour
{
    [SerializeField] private AudioSource _audioRef;



    public void OnPhaseChanged()
    {
        if (_audioRef != null)
        {
            _audioRef.Play();
        }
    }
    public void ShowUI()
    {

    }
}
