using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class OrdersController : MonoBehaviour
{
	/// <summary>
	/// The full set of orders; _wantedOrders below is a separate serialized list.
	/// </summary>
	[SerializeField]
	private Order[] _orders;

	[SerializeField]
	private OrderSign _sign;

	[SerializeField]
	private bool _showSign;

	[SerializeField]
	private List<Order> _wantedOrders;

	private Order _currentOrder;

	private Customer _currentCustomer;

	private CinemaMap _map;

	private int _ordersCount;

	[SerializeField]
	private ClientService _service;

	[SerializeField]
	private Cinema _cinema;

	/// <summary>
	/// Takes the customer and map that the movement methods below work with.
	/// </summary>
	public void SetData(Customer customer, CinemaMap map)
	{
		_currentCustomer = customer;
		_map = map;
	}

	/// <summary>
	/// Each visit wants the full set of orders, in turn.
	/// </summary>
	private void Awake()
	{
		_wantedOrders = new List<Order>(_orders);
	}

	private void Start()
	{
		GoToTicketsService();
	}

	public void RequestOrder(Sprite sprite)
	{
		if (_showSign)
			_sign.SetSprite(sprite);
	}

	public void RemoveOrder()
	{
		_wantedOrders.Remove(_currentOrder);
		_currentOrder = null;
	}

	public void CompleteCurrentOrder()
	{
		RemoveOrder();
		GetNextOrder();
	}

	/// <summary>
	/// A customer with no room in any ticket queue leaves.
	/// </summary>
	public void GoToTicketsService()
	{
		var queue = _map.GetEmptyTicketsService();
		if (queue == null)
		{
			GoToExit();
			return;
		}

		_currentCustomer.OnServe += CompleteCurrentOrder;
		queue.AddToQueue(_currentCustomer);
		RequestOrder(_map.tiketsSprite);
	}

	/// <summary>
	/// Orders that can't be served now are given up; with none left the customer leaves.
	/// </summary>
	public void GetNextOrder()
	{
		while (_wantedOrders.Count > 0 && !_map.CanServe(_wantedOrders[0].type))
			_wantedOrders.RemoveAt(0);
		if (_wantedOrders.Count == 0)
		{
			GoToExit();
			return;
		}

		_currentOrder = _wantedOrders[0];
		RequestOrder(_currentOrder.orderSprite);
		switch (_currentOrder.type)
		{
			case ServeType.Cinema:
				GoToCinemaService();
				break;
			case ServeType.Cafe:
				_map.GetClosestEmptyCafe(_currentCustomer).PassSingleClient(_currentCustomer);
				break;
			case ServeType.Arcade:
				_map.GetClosestEmptyArcade(_currentCustomer).PassSingleClient(_currentCustomer);
				break;
			default:
				_service = _map.GetClosestService(_currentOrder.type, _currentCustomer);
				_currentCustomer.OnServe += CompleteCurrentOrder;
				_service.queue.AddToQueue(_currentCustomer);
				break;
		}
	}

	public void GoToCinemaService()
	{
		_cinema = _map.GetClosestEmptyCinema(_currentCustomer);
		_cinema.TakePlace();
		_currentCustomer.GoToPositionAndSit(_cinema.GetFreeSitPlace(_currentCustomer), _cinema);
	}

	/// <summary>
	/// After the film the customer walks again, on to its next order or out.
	/// </summary>
	public void SelectServiceAfterFilm()
	{
		_currentCustomer.ActivateNavMeshAgent(true);
		CompleteCurrentOrder();
	}

	/// <summary>
	/// The customer walks to the exit and is removed there.
	/// </summary>
	public void GoToExit()
	{
		_currentCustomer.GoToPosition(_map.exit.position);
		_currentCustomer.StartCoroutine(Leaving());
	}

	private System.Collections.IEnumerator Leaving()
	{
		yield return null;
		while (_currentCustomer.isMoving)
			yield return null;
		print($"{_currentCustomer.name} left");
		Destroy(_currentCustomer.gameObject);
		// The round is over once its last customer has gone: the spawner starts the next.
		if (FindObjectsOfType<Customer>().All(customer => customer == _currentCustomer))
			FindObjectOfType<ClientsSpawner>().Spawn();
	}
}
