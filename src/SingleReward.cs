using System;
using UnityEngine;

[Serializable]
public class SingleReward : MonoBehaviour
{
    public RewardedType Type;

    public int MoneyAmount;

    public float TimeLenght = 10f;

    public float RewardedSpeed;

    public GameObject Model;

    public string RewardName;

    public Sprite RewardItemSprite;

    public Transform PointTransform;

    /// <summary>
    /// Grants the reward: its money goes to the wallet, and a speed reward rides for TimeLenght.
    /// </summary>
    public void AcceptItem()
    {
        if (MoneyAmount > 0)
            FindObjectOfType<Wallet>().AddMoney(MoneyAmount);

        if (RewardedSpeed > 0)
            PlayerMovement._instance.StartRewardedMovement(TimeLenght, this);
    }
}
