/*
 * Plays short sound effects through one AudioSource, found by other scripts through the static
 * Current. Every public method checks _hasSounds first, so clearing it silences all of them;
 * PlayOneShot lets clips overlap.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [HideInInspector] public static AudioManager Current;

    [SerializeField] private AudioSource _audioSource;
    [SerializeField] private AudioClip _bopClip;
    [SerializeField] private bool _hasSounds;
    [SerializeField] private AudioClip _takePackageClip;
    [SerializeField] private AudioClip _trashClip;
    [SerializeField] private AudioClip _getTrashClip;

    private void Awake()
    {
        // The first instance to wake keeps Current; later ones leave it unchanged.
        if (Current == null)
            Current = this;
    }

    public void MakeBopSound()
    {
        if (_hasSounds)
            PlaySound();
    }

    private void PlaySound()
    {
        _audioSource.PlayOneShot(_bopClip);
    }

    public void EnableTakePackageSFX() => PlayClip(_takePackageClip);

    public void EnableTrashSFX() => PlayClip(_trashClip);

    public void EnableGetTrashSFX() => PlayClip(_getTrashClip);

    private void PlayClip(AudioClip clip)
    {
        if (_hasSounds)
            _audioSource.PlayOneShot(clip);
    }
}
