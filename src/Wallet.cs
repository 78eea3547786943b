/*
 * Keeps the player's money balance, stored under "Money" in SaveInPrefs and loaded in Awake, or
 * set to _startMoney when nothing is saved. AddMoney makes most balance changes: it raises the
 * events, saves, and refreshes the text. Buy spends money by passing AddMoney a negative amount.
 * While the multiplier is on, Update adds half the balance every second. SetInfinite writes the
 * balance directly, so it raises no events and saves nothing.
 */
using System;
using UnityEngine;
using TMPro;

[RequireComponent(typeof(SaveInPrefs))]
public class Wallet : MonoBehaviour
{
    public GameObject X2Text;
    [HideInInspector] public bool IsMultipling = false;
    [SerializeField] private TMP_Text _moneyText;
    [SerializeField] private int _startMoney;
    private int _moneyValue;

    public event Action<int> OnMoneyChange;
    public event Action<int> OnMoneyAdd;
    public event Action<int> OnMoneySpend;

    private SaveInPrefs _save;
    private TMP_Text _x2Text;

    private float _timer;

    private void Awake()
    {
        _save = GetComponent<SaveInPrefs>();
        if (_save.GetData("Money") == null)
        {
            _moneyValue = _startMoney;
            _save.SetData("Money", _moneyValue);
        }
        else
        {
            _moneyValue = (int)_save.GetData("Money");
        }
        _moneyText.text = _moneyValue.ToString();
        if (X2Text != null)
        {
            _x2Text = X2Text.GetComponent<TMP_Text>();
            // Hides the x2 label at once; StartMultiplier fades it in.
            _x2Text.CrossFadeAlpha(0, 0f, false);
        }
    }

    private void Update()
    {
        if (IsMultipling)
        {
            _timer += Time.deltaTime;
            if (_timer >= 1)
            {
                // Integer division: a balance of 300 adds 150 each second, and a balance of 1 adds
                // nothing.
                AddMoney(_moneyValue / 2);
                _timer = 0;
            }
        }
    }

    public void AddMoney(int count)
    {
        _moneyValue += count;
        // Checked on every call, including purchases that leave more than 100.
        if (_moneyValue > 100)
            _save.SetAchievement("RichHand");

        // OnMoneyChange gets the new balance, and OnMoneyAdd gets the change, which is negative
        // for purchases.
        if (OnMoneyChange != null)
            OnMoneyChange(_moneyValue);

        if (OnMoneyAdd != null)
            OnMoneyAdd(count);

        _save.SetData("Money", _moneyValue);

        _save.WriteAllData();

        _moneyText.text = _moneyValue.ToString();
    }

    public void AddMoney(float count)
    {
        // Math.Round uses banker's rounding by default: 2.5 becomes 2 and 3.5 becomes 4.
        AddMoney((int)Math.Round(count));
    }

    public bool Buy(int price)
    {
        if (_moneyValue >= price)
        {
            AddMoney(-price);
            return true;
        }

        // Raised only when the purchase fails, with the price that could not be paid.
        OnMoneySpend?.Invoke(price);

        return false;
    }

    public bool HasMoney()
    {
        return _moneyValue > 0;
    }

    public bool CanAfford(int count)
    {
        return _moneyValue >= count;
    }

    public void UpdateTextValue()
    {
        _moneyText.text = _moneyValue.ToString();
    }

    public void SetInfinite()
    {
        // Bypasses AddMoney, so the value is neither saved nor announced.
        _moneyValue = 1000000;
        UpdateTextValue();
    }

    public void StartMultiplier()
    {
        // Needs X2Text, since Awake sets _x2Text only when X2Text is assigned.
        _x2Text.CrossFadeAlpha(1, 0.5f, false);
        IsMultipling = true;
    }
    public void EndMultiplier()
    {
        _x2Text.CrossFadeAlpha(0, 0.5f, false);
        IsMultipling = false;
    }

    public int GetMoneyAmount()
    {
        return _moneyValue;
    }
}
