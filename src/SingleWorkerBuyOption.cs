/*
 * Handles one buyable worker: its buttons show OPEN or LIMITED depending on the balance, and
 * buying activates WorkerObject and stores 1 under SaveName in PlayerPrefs.
 * InitializeWorkerBuyOption must run before the other methods, since they use the text, image and
 * ad references it stores.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class SingleWorkerBuyOption {

    public GameObject WorkerObject;

    public int Price;

    public GameObject BuyButton;
    public GameObject RewardedBuyButton;

    public string SaveName;

    TMP_Text _buttonText;
    TMP_Text _rewardedButtonText;
    Image _buyButtonRenderer;
    Image _rewardedButtonRenderer;
    ADSController _adsController;

    Color _buyColor;
    Color _grayColor;

    int _rewarderDivider = 2;

    public void InitializeWorkerBuyOption(ADSController adsController,Color buyColor,Color grayColor) {
        _buttonText = BuyButton.GetComponentInChildren<TMP_Text>();
        if(RewardedBuyButton != null)
            _rewardedButtonText = RewardedBuyButton.GetComponentInChildren<TMP_Text>();
        _buyButtonRenderer = BuyButton.GetComponent<Image>();
        if(RewardedBuyButton != null)
            _rewardedButtonRenderer = RewardedBuyButton.GetComponent<Image>();
        _adsController = adsController;
        _buyColor = buyColor;
        _grayColor = grayColor;
    }

    public void UpdateRenderers(Wallet wallet) {
        // The comparison is strict: with a Price of 50, a balance of exactly 50 shows LIMITED.
        if(Price < wallet.GetMoneyAmount()) {
            _buttonText.text = "OPEN";
            _buyButtonRenderer.color = _buyColor;
            if(RewardedBuyButton != null) {
                _rewardedButtonText.text = "OPEN";
                _rewardedButtonRenderer.color = _buyColor;
            }
        } else {
            _buttonText.text = "LIMITED";
            _buyButtonRenderer.color = _grayColor;
            if(RewardedBuyButton != null) {
                _rewardedButtonText.text = "LIMITED";
                _rewardedButtonRenderer.color = _grayColor;
            }
        }
    }

    public void BuyWorker(Wallet wallet,ADSController adsController) {
        if(adsController != null) {
            // The purchase runs only in the ad callback when ok is true. The price is charged only
            // while BuyButton is active, and the interstitial uses the stored controller rather
            // than the parameter.
            adsController.ShowRewardedAD(delegate (bool ok) {
            if(ok) {
                if(BuyButton.activeSelf)
                    wallet.AddMoney(-Price);
                WorkerObject.SetActive(true);
                PlayerPrefs.SetInt(SaveName, 1);
                _adsController.ShowInterstitialAD(null);
            }
        });
        } else {
            // Without an ad controller, the price is deducted with no balance check.
            wallet.AddMoney(-Price);
            WorkerObject.SetActive(true);
            PlayerPrefs.SetInt(SaveName, 1);
        }
    }
    public void BuyWorker(Wallet wallet) {
        // Needs a non-null controller from InitializeWorkerBuyOption, because the interstitial
        // call has no null check.
        if(wallet.GetMoneyAmount() >= Price) {
            wallet.AddMoney(-Price);
            WorkerObject.SetActive(true);
            PlayerPrefs.SetInt(SaveName,1);
            _adsController.ShowInterstitialAD(null);
        }
    }
}
