using System;
using UnityEngine;

// Token: 0x020000CC RID: 204
[Serializable]
public class SingleReward : MonoBehaviour
{
    // Token: 0x04000504 RID: 1284
    public RewardedType Type;

    // Token: 0x04000505 RID: 1285
    public int MoneyAmount;

    // Token: 0x04000506 RID: 1286
    public float TimeLenght = 10f;

    // Token: 0x04000507 RID: 1287
    public float RewardedSpeed;

    // Token: 0x04000508 RID: 1288
    public GameObject Model;

    // Token: 0x04000509 RID: 1289
    public string RewardName;

    // Token: 0x0400050A RID: 1290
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
