/*
 * Fires the animator's EndPlaying trigger when a character stops playing.
 */
using UnityEngine;

public class SinglePlayCharacter : MonoBehaviour
{
    [SerializeField] private Animator _animator;

    public void EndPlaying()
    {
        _animator.SetTrigger("EndPlaying");
    }
}
