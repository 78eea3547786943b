using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Shows that a customer waits for attention; if the wait outlasts the patience, the customer gets angry.
/// </summary>
public class AttentionComponent : MonoBehaviour
{
    [SerializeField] private GameObject _attentionSign;
    [SerializeField] private float _patience;

    public event Action AngryEvent;

    public void Attention(bool isActive)
    {
        _attentionSign.SetActive(isActive);
        StopAllCoroutines();
        if (isActive)
            StartCoroutine(WaitForAnger());
    }

    private IEnumerator WaitForAnger()
    {
        yield return new WaitForSeconds(_patience);
        _attentionSign.SetActive(false);
        AngryEvent?.Invoke();
    }
}
