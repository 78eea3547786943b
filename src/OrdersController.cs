using System.Collections.Generic;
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
	}

	private void Awake()
	{
	}

	private void Start()
	{
	}

	public void RequestOrder(Sprite sprite)
	{
	}

	public void RemoveOrder()
	{
		_wantedOrders.Remove(_currentOrder);
		_currentOrder = null;
	}

	public void CompleteCurrentOrder()
	{
	}

	public void GoToTicketsService()
	{
	}

	public void GetNextOrder()
	{
	}

	public void GoToCinemaService()
	{
	}

	public void SelectServiceAfterFilm()
	{
	}

	public void GoToExit()
	{
	}
}
