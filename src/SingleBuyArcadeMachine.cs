/*
 * Replaces the paced purchase with an immediate one. Entering the trigger shows the selling
 * objects, stops the timer and switches the arcade room on, without calling Buy, so no money is
 * taken and cost stays as it is.
 */
using System.Collections;
using UnityEngine;

public class SingleBuyArcadeMachine : BuyObject
{
    [SerializeField] private SingleArcadeRoom ArcadeRoom;

    public override IEnumerator BuyWithDelay(float delay)
    {
        foreach (GameObject item in _sellingObjects)
        {
            item.SetActive(false);
        }
        
        _needToBuy = false;

        foreach (GameObject item in _sellingObjects)
        {
            item.SetActive(true);
        }

        ArcadeRoom.arcadeControl.Activity(true);
        
        yield break;
    }
}
