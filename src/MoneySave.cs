/*
 * Saves and loads the wallet's money count for the current game id through SaveAndLoad; LoadMoney
 * reports success.
 */
using UnityEngine;

[RequireComponent(typeof(Wallet))]
public class MoneySave : MonoBehaviour
{
    public void SaveMoney(int moneyCount)
    {
        SaveAndLoad.SaveMoneyCount(moneyCount,GameController._gameId);
    }

    public bool LoadMoney(out int amount)
    {
        return SaveAndLoad.LoadMoneyCount(GameController._gameId,out amount);
    }
    
}
