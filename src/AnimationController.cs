/*
 * Lets callers fire the Dance or Strike trigger on its serialized animator.
 */
using UnityEngine;

public class AnimationController : MonoBehaviour
{
    [SerializeField] private Animator _animator;

    public void PlayDance()
    {
        _animator.SetTrigger("Dance");
    }

    public void PlayStrike()
    {
        _animator.SetTrigger("Strike");
    }
}
