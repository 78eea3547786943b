using UnityEngine;

/// <summary>
/// The scene's hub: hands out the player, the wallet and the controllers the level asks for.
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController Current;

    /// <summary>
    /// Id of the running game, so each game keeps its own money.
    /// </summary>
    public static int _gameId;

    [SerializeField] private int _id;
    [SerializeField] private Player _player;

    [field: SerializeField] public TutorialController TutorialController { get; private set; }
    [field: SerializeField] public TipController TipController { get; private set; }
    [field: SerializeField] public UIController UIController { get; private set; }
    [field: SerializeField] public ShopController ShopController { get; private set; }
    public AppsFlyerWrapper AppsFlyerWrapper { get; } = new AppsFlyerWrapper();

    private void Awake()
    {
        Current = this;
        _gameId = _id;
    }

    public static Wallet GetPlayerWallet()
    {
        return Current._player.wallet;
    }

    public Player GetPlayer()
    {
        return _player;
    }

    /// <summary>
    /// The player's wallet, or else the first wallet in the scene.
    /// </summary>
    public Wallet Wallet(bool ofPlayer)
    {
        return ofPlayer ? _player.wallet : FindObjectOfType<Wallet>();
    }
}
