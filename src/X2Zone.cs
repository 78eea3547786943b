/*
 * Spinning, pulsing pickup zone that offers a doubled soft-currency balance for a rewarded ad.
 * Entering its trigger reads the balance and shows the ad, whose reward adds that amount once, and
 * leaving marks the offer closed. A per-frame check started on entry adds up time spent inside and
 * destroys the zone once it reaches five seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class X2Zone : MonoBehaviour
{
    /// <summary>
    /// Awake stores each instance here, so it refers to the last zone to wake.
    /// </summary>
    public static X2Zone Trailer;

    [SerializeField] private TriggerObject _trigger;
    [SerializeField] private ADSController _adsController;
    [SerializeField] private Wallet _wallet;
    
    private Vector3 _startScale;
    private float _checkTime = 5;
    private float _timer;
    
    private bool _isActive;
    
    private void Awake()
    {
        _trigger.OnTriggerStart += MultiplyMoney;
        _trigger.OnTriggerEnd += CloseOffer;
        _startScale = transform.localScale;
        Trailer = this;
    }

    private void Update()
    {
        transform.GetChild(0).Rotate(0, 2, 0);
        // Scale swings between zero and twice the start scale every 2 s: at Time.time % 2 of 0.5
        // the sine is 1, giving double size, and at 1.5 it is -1, giving zero.
        transform.localScale = _startScale * (1 + Mathf.Sin((Time.time % 2f) * Mathf.PI));
    }

    private void CheckTime()
    {
        StartCoroutine(Check());

        IEnumerator Check()
        {
            while (true)
            {
                yield return new WaitForEndOfFrame();
                
                _timer += Time.deltaTime;

                if (_timer >= _checkTime)
                {
                    HideZone();
                    _timer = 0;
                }

                if (_isActive)
                {
                    break;
                }
            }
        }
    }
    
    protected virtual void MultiplyMoney(Component other)
    {
        var current = PlayerPurchaseManager.GetCurrency(EnumClass.Currency.Soft);
        _wallet.AddMoney(0);
        // The reward callback adds current, removes it, then adds it again, leaving a net gain of
        // the balance read before the ad, so the balance doubles.
        _adsController.ShowAdRewardAction(EnumClass.AdType.MultiplyMoney, () =>
        {
            _wallet.AddMoney(current);
            _wallet.AddMoney(-current);
            _wallet.AddMoney(current);
            
            Debug.Log("Multiply 2");
        });
        
        _isActive = false;
        CheckTime();
    }

    protected virtual void CloseOffer(Component flag)
    {
        _isActive = true;
    }

    private void ShowZone()
    {
    }
    
    public void HideZone()
    {
        Destroy(gameObject);
        
        _isActive = true;
    }
}
