/*
 * Keeps the list of packs flying to the player and advances each one a step per physics update;
 * packs join through PickUpByPlayer, leave through StopPickingUp, and reach this object through
 * the static Current, set in Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoneyMovementManager : MonoBehaviour
{

[HideInInspector]    public static MoneyMovementManager Current;
    
    public List<MoneyPack> _moneyPacks;
    private GameObject _moneyPack;

    void Start()
    {
        Current = this;
    }

    void FixedUpdate()
    {
        // Backwards, since a pack that arrives removes itself from the list.
        for (int i = _moneyPacks.Count - 1; i >= 0; i--)
            _moneyPacks[i].MovetoPlayer();
    }

    public void PickUpByPlayer(MoneyPack money)
    {
        _moneyPacks.Add(money);
    }

    public void StopPickingUp(MoneyPack money)
    {
        _moneyPacks.Remove(money);
    }
}
