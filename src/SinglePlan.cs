using System;
using UnityEngine;

[Serializable]
public class SinglePlan : MonoBehaviour
{
    public BuyObject[] Plan;
}
