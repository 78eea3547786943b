/*
 * Shows and hides an object with DOTween scale animations: Enable activates it and grows it to
 * unit scale, while Disable shrinks it to zero and deactivates it through the overridable
 * DisableAction only once that tween completes.
 */
using DG.Tweening;
using UnityEngine;

public class Sign : MonoBehaviour {
    [Header("Sign")]
    [SerializeField] private float _enableDuration = 0.5f;
    public float _duration => _enableDuration;
    private int _enablingID;
    [SerializeField] private float _disableDuration = 0.5f;
    private int _disablingID;
    public bool hideOnStart;
    private Vector3 _startScale;

    protected void Awake() {
        if (hideOnStart)
            Disable();
        _startScale = transform.localScale;
    }

    public virtual void Enable() {
        gameObject.SetActive(true);
        // A shrink still running would deactivate the sign once it completes.
        transform.DOKill();
        // Enable always grows to unit scale, not to the scale recorded in Awake.
        var e = transform.DOScale(Vector3.one, _enableDuration).SetId(_disablingID);
        _enablingID = e.intId;
    }

    public virtual void Disable() {
        var e = transform.DOScale(Vector3.zero, _disableDuration).SetId(_enablingID);
        e.onComplete += DisableAction;
        _disablingID = e.intId;
    }

    public virtual void DisableAction() {
        gameObject.SetActive(false);
    }
}
