/// <summary>
/// The player's balance in each currency; soft currency is the player's wallet.
/// </summary>
public static class PlayerPurchaseManager
{
    public static int GetCurrency(EnumClass.Currency currency)
    {
        return GameController.GetPlayerWallet().GetMoneyAmount();
    }
}
