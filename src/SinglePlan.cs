using System;
using UnityEngine;

// Token: 0x020000C9 RID: 201
[Serializable]
public class SinglePlan : MonoBehaviour
{
    // Token: 0x040004FB RID: 1275
    public BuyObject[] Plan;
}
