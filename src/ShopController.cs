using UnityEngine;

/// <summary>
/// The hub's shop of games: a finished level unlocks the next game and opens the shop.
/// </summary>
public class ShopController : MonoBehaviour
{
    [SerializeField] private GameObject _shopPanel;

    public void Unlock()
    {
        PlayerPrefs.SetInt($"Game{GameController._gameId + 1}.Unlocked", 1);
        _shopPanel.SetActive(true);
    }
}
