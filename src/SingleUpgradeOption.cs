/*
 * Runs one buyable upgrade track. It relabels and recolours its buy and rewarded buttons from the
 * wallet balance, and pushes each bought level into the suppliers, the workers and the player.
 * InitializeUpgradeOption must run first, because it fills the private references that the other
 * methods read. Both purchase paths end in ApplyUpgrade, which applies the force at the current
 * index, saves the level count under SaveName and advances the index.
 */
using System;
using System.Security;
using System.Xml.Serialization;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

[Serializable]
public class SingleUpgradeOption {

    public int UpgradeAmount;

    /// <summary>
    /// Indexed by the next level to buy: with three prices, levels 0 to 2 cost Prices[0] to
    /// Prices[2], and index 3 shows MAX LEVEL.
    /// </summary>
    public int[] Prices;

    /// <summary>
    /// Also indexed per level, and its length caps how many levels either BuyUpgrade overload will
    /// apply.
    /// </summary>
    public float[] UpgradeForces;

    public UpgradeType Type;

    public GameObject BuyButton;
    public GameObject RewardedButton;

    public string SaveName;

    public TMP_Text LVLText;

    Supplier[] _suppliers;
    Hands[] _workersHands;
    Worker[] _workers;
    Hands _playerHands;

    TMP_Text _buttonText;
    TMP_Text _rewardedButtonText;
    PlayerMovement _playerMovement;
    Image _buyButtonRenderer;
    Image _rewardedButtonRenderer;

    Color _buyColor;
    Color _grayColor;

    /// <summary>
    /// Holds the number of levels applied so far, which is also the index of the next level; only
    /// ApplyUpgrade advances it.
    /// </summary>
    int _currentUpgradeNum = 0;

    ADSController _adsController;
    int _rewarderDivider = 2;

    public void InitializeUpgradeOption(Supplier[] suppliers,Hands[] workersHands,Worker[] workers,Hands playerHands,
        PlayerMovement playerMovement,Color buyColor,Color grayColor, ADSController adsController) {
        // AddUpgrade is called on each supplier only on the first call, while no suppliers are
        // stored yet; later calls skip it.
        if(_suppliers is null || _suppliers.Length == 0) {
            for(int i = 0; i < suppliers.Length;i++)
                suppliers[i].AddUpgrade(Type,UpgradeAmount);
        }
        // Speed upgrades change hand heights, so the suppliers and the hands that are active right
        // now are recalculated before the references are stored.
        if(Type == UpgradeType.Speeding) {
            for(int i = 0; i < suppliers.Length; i++)
                suppliers[i].UpdateMaxMovementHeight();
            for(int i = 0; i < workersHands.Length; i++) {
                if(workersHands[i].gameObject.activeSelf)
                    workersHands[i].CalculateHandHeight();
            }
            if(playerHands.gameObject.activeSelf)
                playerHands.CalculateHandHeight();
        }
        _suppliers = suppliers;
        _workersHands = workersHands;
        _workers = workers;
        _playerHands = playerHands;
        _playerMovement = playerMovement;
        _buyColor = buyColor;
        _grayColor = grayColor;
        _adsController = adsController;
        _buttonText = BuyButton.GetComponentInChildren<TMP_Text>();
        // The rewarded button is optional: when it is null, its text and image stay unset, and
        // every later use checks RewardedButton first.
        if(RewardedButton != null)
            _rewardedButtonText = RewardedButton.GetComponentInChildren<TMP_Text>();
        _buyButtonRenderer = BuyButton.GetComponent<Image>();

        if(RewardedButton != null)
            _rewardedButtonRenderer = RewardedButton.GetComponent<Image>();

    }

    public void UpdateRenderers(Wallet wallet) {
        // The comparison is strict, so a wallet holding exactly the price takes the LIMITED
        // branch. Past the last level the buttons show MAX.
        bool max = _currentUpgradeNum >= Prices.Length;
        if(max || Prices[_currentUpgradeNum] < wallet.GetMoneyAmount()) {
            _buttonText.text = max ? "MAX LEVEL" : "OPEN";
            LVLText.color = _buyColor;
            _buyButtonRenderer.color = _buyColor;
            if(_buttonText.text != "MAX LEVEL" && RewardedButton != null) {
                _rewardedButtonText.text = "OPEN";
                _rewardedButtonRenderer.gameObject.SetActive(true);
                _rewardedButtonRenderer.color = _buyColor;
            } else if(_buttonText.text == "MAX LEVEL" && RewardedButton != null) {
                _rewardedButtonText.text = "MAX";
                _rewardedButtonRenderer.gameObject.SetActive(false);
                _rewardedButtonRenderer.color = _grayColor;
            }
        } else {
            _buttonText.text = "LIMITED";
            LVLText.color = _grayColor;
            _buyButtonRenderer.color = _grayColor;
            if(_buttonText.text != "MAX LEVEL" && RewardedButton != null) {
                _rewardedButtonText.text = "LIMITED";
                _rewardedButtonRenderer.color = _grayColor;
            }
        }
    }

    public void BuyUpgrade(Wallet wallet,ADSController adsController) {
        if(_currentUpgradeNum >= UpgradeForces.Length) 
            return;
        
        if(adsController != null) {
            // The upgrade runs only inside the ad callback and only when ok is true. The wallet is
            // charged Prices[0] for the first level and nothing for later levels.
            adsController.ShowRewardedAD(delegate (bool ok) {
            if(ok) { 
                if(_currentUpgradeNum == 0)
                    wallet.AddMoney(-Prices[0]);
                ApplyUpgrade();
            }
        });
        } else
            ApplyUpgrade();
    }

    public void BuyUpgrade(Wallet wallet) {
        if(_currentUpgradeNum >= UpgradeForces.Length || _currentUpgradeNum >= Prices.Length)
            return;
        // This check uses >=, unlike the label check, so with a price of 100 a balance of exactly
        // 100 buys the level.
        if(wallet.GetMoneyAmount() >= Prices[_currentUpgradeNum]) {
            wallet.AddMoney(-Prices[_currentUpgradeNum]);
            ApplyUpgrade();
        }
        // After the last force is applied, the rewarded button is set to MAX before
        // UpdateRenderers refreshes both buttons.
        if(_currentUpgradeNum == UpgradeForces.Length && RewardedButton != null) {
            _rewardedButtonText.text = "MAX";
            _rewardedButtonRenderer.color = _grayColor;
        }
        UpdateRenderers(wallet);
    }

    public void ApplyUpgrade() {
        for(int i = 0; i < _suppliers.Length;i++)
            _suppliers[i].UpgradeForce(UpgradeForces[_currentUpgradeNum], Type);

        // The loop runs over the hands array but indexes _workers with the same i, so _workers
        // needs at least as many entries as _workersHands. Holding and Selling forward the force
        // to the workers, while Speeding only recalculates hand heights.
        for(int i = 0; i < _workersHands.Length;i++) {
                switch(Type) {
                    case UpgradeType.Holding: 
                        _workers[i].Upgrade(UpgradeForces[_currentUpgradeNum], Type);
                        break;
                    case UpgradeType.Speeding:
                        _workersHands[i].CalculateHandHeight();
                        break;
                    case UpgradeType.Selling:
                        _workers[i].Upgrade(UpgradeForces[_currentUpgradeNum], Type);
                        break;
            }
        }
        switch(Type) {
            case UpgradeType.Holding:
                _playerMovement.Upgrade(UpgradeForces[_currentUpgradeNum],Type);
                break;
            case UpgradeType.Speeding:
                _playerHands.CalculateHandHeight();
                break;
            case UpgradeType.Selling:
                _playerMovement.Upgrade(UpgradeForces[_currentUpgradeNum],Type);
                break;
        }
        // Saves the index plus one: buying level index 2 stores 3, and the label reads LVL 3.
        PlayerPrefs.SetInt(SaveName,_currentUpgradeNum + 1);
        LVLText.text = $"LVL {_currentUpgradeNum + 1}";
        LVLText.color = _grayColor;

        _currentUpgradeNum++;
        // Each applied level, including levels replayed at startup, requests an interstitial ad
        // when a controller was given.
        if(_adsController != null) {
            _adsController.ShowInterstitialAD(null);
        }
    }
}
