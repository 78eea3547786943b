/*
 * A purchasable zone. While an object with a Wallet stays in its trigger, money is taken in steps
 * until the cost reaches zero. The zone then unlocks a worker, an arcade room or a set of objects.
 * TriggerEnter starts BuyWithDelay, which calls Buy every 2.5 seconds, and TriggerExit stops it.
 * Buy lowers and saves the cost and, at zero, calls BuyIfCan, which tweens the UI away, calls
 * Unlock, destroys the hiding objects and raises OnBuy. Because the remaining cost lives in
 * SaveInPrefs, a reload resumes where it stopped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// SaveInPrefs is required because Awake calls _save.InitSave() and every Buy step calls _save.Save, so
/// a missing component would fail on first use.
/// </summary>
[RequireComponent(typeof(SaveInPrefs))]
public class BuyObject : MonoBehaviour
{
    /// <summary>
    /// Taken in Awake from this object's TriggerObject; its start and end events drive the buying
    /// coroutine.
    /// </summary>
    public TriggerObject _trigger { get; private set; }

    protected SaveInPrefs _save;

    [SerializeField] 
    private TriggerObject _linkedTrigger;
    
    [SerializeField, Header("BuyObject")] 
    private bool ForWorker; 
    
    [SerializeField] 
    private Worker BuyWorker; 
    
    [SerializeField] 
    private bool ForArcade;
    
    [SerializeField] 
    private SingleArcadeRoom ArcadeRoom;
    
    [SerializeField] 
    protected List<GameObject> _sellingObjects = new();
    
    [SerializeField] 
    protected List<GameObject> _hidingObjects = new();
    
    [SerializeField] 
    protected TMP_Text _costText;
    
    [SerializeField] 
    protected TMP_Text _descriptionText;
    
    [SerializeField] 
    protected Slider _slider;

    /// <summary>
    /// Remaining price: it starts at _baseCost, is replaced by the saved value on load, drops with
    /// each Buy step and is forced to 0 by BuyIfCan.
    /// </summary>
    public int cost { get; protected set; } 
    
    [SerializeField] 
    public string Description;
    
    [SerializeField] 
    private int _baseCost;

    // The purchase's scale-away time for the canvas and the zone's object.
    [SerializeField] 
    public float enableDuration;

    [SerializeField] 
    public GameObject canvasScaler;

    [SerializeField] 
    public GameObject _gameObject;

    public event Action<BuyObject> OnBuy = obj => { };

    private ProgressionController _progresssionController;
    private PlayerMovement _playerMovement;
    private UpgradeController _upgradeController;
    
    protected Wallet wallet;
    
    protected Coroutine _buying;
    
    protected float _timer;
    
    protected int _scalingId = 0;

    protected bool _needToBuy = false;

    public bool _isBought = false;

    /// <summary>
    /// True only when the loaded cost was 0; it makes Unlock skip the progression calls.
    /// </summary>
    private bool _loaded;

    protected virtual void Awake()
    {
        FindComponents();
        _needToBuy = true;

        if (GetComponent<TriggerObject>().Type == TriggerObject.TriggerType.Fixed)
        {
            _trigger = GetComponent<TriggerObject>();
        }
        else
        {
            // For non-Fixed triggers, the parent and every sibling take this object's layer before
            // the trigger is read.
            int layer = gameObject.layer;

            transform.parent.gameObject.layer = layer;

            foreach (Transform child in transform.parent)
            {
                child.gameObject.layer = layer;
            }

            _trigger = GetComponent<TriggerObject>();
        }
        
        foreach (GameObject item in _sellingObjects)
        {
            item.SetActive(false);
        }
        
        OnBuy += s => _save.SaveActivate();

        _trigger.OnTriggerStart += TriggerEnter;
        _trigger.OnTriggerEnd += TriggerExit;

        _progresssionController = ProgressionController.Instance;
        _playerMovement = PlayerMovement._instance;
        _upgradeController = UpgradeController._instance;
        
        // A saved zone resumes its cost; one saved at 0 is bought again at once, its step already counted.
        _save.OnLoad += () => { cost = _save.cost; _loaded = cost <= 0; if (_loaded) { enableDuration = 0; BuyIfCan(); } };
        // The OnLoad handler is attached first so it is already in place if InitSave raises
        // OnLoad.
        _save.InitSave();
        UpdateCostText();
    }

    private void Update()
    {
        // _timer grows until Unlock clears _needToBuy, and each Buy step resets it to 0.
        if (_needToBuy)
        {
            _timer += Time.deltaTime;
        }
    }

    protected void FindComponents()
    {
        if (!_save)
        {
            _save = GetComponent<SaveInPrefs>();
            // The guard means only the first call sets cost. A subclass that calls this and then
            // sets cost before base.Awake keeps its value.
            cost = _baseCost;
        }
    }

    protected virtual void OnDestroy()
    {
        if (_trigger != null)
        {
            _trigger.OnTriggerStart -= TriggerEnter;
            _trigger.OnTriggerEnd -= TriggerExit;
        }
        
        // Replacing OnBuy with an empty handler drops every subscriber.
        OnBuy = obj => {};
    }

    protected virtual void TriggerEnter(Component other)
    {
        if (other.TryGetComponent(out Wallet wallet))
        {
            OnPlayerEnter(wallet);
        }
    }

    protected virtual void OnPlayerEnter(Wallet wallet)
    {
        this.wallet = wallet;
        _buying = StartCoroutine(BuyWithDelay(2.5f));
    }

    protected virtual void TriggerExit(Component other)
    {
        OnPlayerExit();
    }

    protected virtual void OnPlayerExit()
    {
        StopCoroutine(_buying);
    }

    public virtual IEnumerator BuyWithDelay(float delay)
    {
        // Uses the wallet stored by OnPlayerEnter and calls Buy after each delay until the money
        // or the cost runs out.
        while (wallet.HasMoney() && cost > 0)
        {
            yield return new WaitForSeconds(delay);
            Buy();
        }
    }

    public virtual void Unlock()
    {
        DisActivateBuyingOption();
        _needToBuy = false;

        // ForWorker is checked before ForArcade, so a zone with both set only hands over the
        // worker.
        if (ForWorker)
        {
            // The Queue on UpgradeController's QueueObject gets this worker, which is linked back
            // to this zone and switched on.
            _upgradeController.QueueObject.GetComponent<Queue>().Worker = BuyWorker;
            BuyWorker._buyObject = this;
            BuyWorker._start = true;
            BuyWorker.gameObject.SetActive(true);
        }
        else if (ForArcade)
        {
            if (!_loaded)
                _progresssionController.DisplayBuyOptions();
            ArcadeRoom.arcadeControl.Activity(true);
        }
        else
        {
            if (!_loaded)
                _progresssionController.ObjectBought();
            foreach (GameObject obj in _sellingObjects)
            {
                obj.SetActive(true);
            }
        }
    }

    public virtual void Buy()
    {
        // A step runs only when the wallet can afford the whole remaining cost, even though it
        // takes just part of it.
        if (wallet.CanAfford(cost))
        {
            // Steps shrink with the cost. 100 pays 50, leaving 50; 50 pays 25, leaving 25; 25 pays
            // 8, leaving 17; 17 pays 5, leaving 12; 12 is paid in full. A cost of exactly 15 falls
            // here, so the third branch covers 16 to 49.
            if (cost <= 15)
            {
                wallet.Buy(cost);
                cost = 0;
            }
            else if (cost >= 50)
            {
                wallet.Buy(cost/2);
                cost -= cost/2;
            }
            else if (cost >= 15)
            {
                wallet.Buy(cost/3);
                cost -= cost/3;
            }
            _timer = 0f;

            UpdateSellingObjectState();
            UpdateCostText();
            // Saving after every step lets a reload resume partway.
            _save.Save(cost);

            if (cost <= 0)
            {
                BuyIfCan();
            }
        }
    }

    /// <summary>
    /// Completes the purchase unless it is bought already: the canvas and the zone's object scale
    /// away over enableDuration.
    /// </summary>
    public void BuyIfCan()
    {
        if (_isBought)
            return;

        cost = 0;
        canvasScaler.transform.DOScale(Vector3.zero, enableDuration);
        _gameObject.transform.DOScale(Vector3.zero, enableDuration);
        Unlock();
        BuyWithAnimation();
        OnBuy?.Invoke(this);

        _isBought = true;
    }

    protected void BuyWithAnimation()
    {
        foreach (GameObject item in _hidingObjects)
        {
            Destroy(item);
        }
    }

    public bool IsBought()
    {
        return _isBought;
    }

    private void DisActivateBuyingOption()
    {
        foreach (GameObject item in _hidingObjects)
        {
            item.SetActive(false);
        }
    }

    /// <summary>
    /// Takes no arguments, so it only hides _hidingObjects rather than calling
    /// UnityEngine.Object.Destroy.
    /// </summary>
    protected void Destroy()
    {
        DisActivateBuyingOption();
    }
    
    public void UpdateCostText()
    {
        if (_costText)
        {
            _costText.text = cost.ToString();
        }
    }

    public void UpdateSellingObjectState()
    {
        // Buy calls this right after resetting _timer to 0.
        if (_slider)
        {
            _slider.gameObject.SetActive(_timer > 0f);
        }
    }

    public void ActivateSellingObjects(bool state)
    {
        foreach (GameObject obj in _sellingObjects)
        {
            obj.SetActive(state);
        }
    }
}
