/*
 * A table where the player's carried food is given to a seated customer. RequestAnOrder stores the
 * customer and item type. Entering the trigger records the player and their hands. Whichever of
 * order and arrival happens second calls ServeClient.
 */
using TMPro;
using UnityEngine;

public class SingleClientTable : MonoBehaviour
{
    public HandsTrigger Trigger;

    public Transform OrderPlace;

    public bool isBusy;

    private Hands _hands;

    private Player _player;

    private Worker _worker;

    private Customer _customer;

    private ItemsType _orderType;

    private bool _isPlayer;

    private bool _tipMade;

    private bool _hasAnOrder;

    private void Start()
    {
        // Starts with the table's own Hands; entering the trigger replaces it with the player's.
        _hands = GetComponent<Hands>();

        Trigger.Init(OnPlayerEnter, OnPlayerExit);
    }

    public void RequestAnOrder(Customer customer, ItemsType orderType)
    {
        _customer = customer;

        _orderType = orderType;

        _hasAnOrder = true;
        print($"{customer.name} sits at {name}, orders {orderType}");

        // If the player is already standing here, the order is served at once.
        if (_isPlayer)
        {
            _player.ShowFloatingImage(_orderType);
            ServeClient();
        }
    }

    private void OnPlayerEnter(Component flag)
    {
        _player = flag.GetComponent<Player>();

        _hands = flag.GetComponent<Hands>();

        _isPlayer = true;

        // An order placed while the player was away is served on arrival.
        if (_hasAnOrder)
        {
            _player.ShowFloatingImage(_orderType);
            ServeClient();
        }
    }

    private void OnPlayerExit(Component other)
    {
        // Ignores an exit with no recorded player.
        if (_player == null) return;

        _player.HideFloatImage();

        _player = null;

        _isPlayer = false;
    }

    /// <summary>
    /// Hands the ordered food from the player's hands onto the table to the customer; without it in
    /// hand nothing happens.
    /// </summary>
    public void ServeClient()
    {
        if (!_hands.GetItem(_orderType, out var food)) return;

        // The order flag is cleared before the food moves, so a later arrival cannot serve it
        // again.
        _hasAnOrder = false;

        _hands.RemoveItem(food);

        _player.HideFloatImage();

        food.SetParent(OrderPlace);

        // The food moves to the table's order spot in OrderPlace's local space, then goes to the
        // customer.
        food.SMove(Vector3.zero);

        _customer.TakeFoodOrder(food);
    }
}
