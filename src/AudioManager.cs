using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [HideInInspector] public static AudioManager Current;

    [SerializeField] private AudioSource _audioSource;
    [SerializeField] private AudioClip _bopClip;
    [SerializeField] private bool _hasSounds;

    private void Awake()
    {
        // The first instance wins. Later ones stay alive but never become Current.
        if (Current == null)
            Current = this;
    }

    public void MakeBopSound()
    {
        // With _hasSounds off, no sound plays.
        if (_hasSounds)
            PlaySound();
    }

    private void PlaySound()
    {
        _audioSource.PlayOneShot(_bopClip);
    }
}
