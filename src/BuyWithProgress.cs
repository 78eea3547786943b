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

    private IEnumerator GetMoney(Wallet wallet)
    {
        yield break;
    }

    public void UpdateCostText(int count)
    {
    }

    protected override void OnPlayerExit()
    {
        base.OnPlayerExit();
    }
}
