using System;
using System.Collections;
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.UI;

public class BuyWithProgress : BuyObject
{
    [SerializeField, Header("BuyObject Progress")]
    private float _waitForBuyTime;
    
    [SerializeField]
    private float _delayBetweenBuys;
    
    [SerializeField]
    private float _delayScaleWithBuy;
    
    [SerializeField]
    private int _startCountForBuy;
    
    [SerializeField, Range(0.01f, 1f)]
    private float _maxCountPercentForBuy;
    
    [SerializeField]
    private Image _progressImage;
    
    [SerializeField]
    private int _currentCost;
    
    protected override void Awake()
    {
        FindComponents();
        // The saved cost restores partial progress; zero means the zone was already bought.
        cost = _save.cost;
        
        if (cost == 0)
        {
            // A bought zone shows its objects and removes itself before base.Awake, so no trigger
            // handlers or save init are set up.
            foreach (GameObject item in _sellingObjects)
            {
                item.SetActive(true);
            }
            
            Destroy(gameObject);
            return;
        }

        base.Awake();
        
        OnLoad();
        
        _needToBuy = true;
    }

    protected void OnLoad()
    {
        UpdateCostText();
    }

    /// <summary>
    /// The base coroutine starts first, so with cost already zero it ends at once and Destroy only
    /// hides the buying objects.
    /// </summary>
    protected override void OnPlayerEnter(Wallet wallet)
    {
        base.OnPlayerEnter(wallet);

        if (cost > 0)
        {
            StartCoroutine(GetMoney(wallet));
        }
        else
        {
            Destroy();
        }
    }

    /// <summary>
    /// The progress image fills over _waitForBuyTime; then each step takes _startCountForBuy more
    /// than the last, up to _maxCountPercentForBuy of the cost on entry, never more than the cost
    /// left or the wallet holds. Steps are _delayBetweenBuys apart, the delay scaled by
    /// _delayScaleWithBuy after each one, and the step that clears the cost completes the purchase.
    /// </summary>
    private IEnumerator GetMoney(Wallet wallet)
    {
        for (var time = 0f; time < _waitForBuyTime; time += Time.deltaTime)
        {
            _progressImage.fillAmount = time / _waitForBuyTime;
            yield return null;
        }

        var maxCount = Math.Max(_startCountForBuy, (int)Math.Ceiling(cost * _maxCountPercentForBuy));
        var delay = _delayBetweenBuys;

        for (var count = _startCountForBuy; cost > 0 && wallet.HasMoney(); count = Math.Min(count + _startCountForBuy, maxCount))
        {
            _currentCost = Math.Min(count, Math.Min(cost, wallet.GetMoneyAmount()));
            wallet.AddMoney(-_currentCost);
            cost -= _currentCost;
            UpdateCostText(cost);
            _save.Save(cost);

            if (cost <= 0)
                BuyIfCan();

            yield return new WaitForSeconds(delay);
            delay *= _delayScaleWithBuy;
        }
    }

    public void UpdateCostText(int count)
    {
        _costText.text = count.ToString();
    }

    protected override void OnPlayerExit()
    {
        base.OnPlayerExit();
        StopAllCoroutines();
    }
}
