/// <summary>
/// Keeps an ordered list of customers and a row of standing points, and sends each customer to the
/// point that matches their place in line. The points come from the serialized array or, when
/// _generateQueueOnStart is set, are built in Awake, spaced _spaceBetween apart. Customers past the
/// last point share it. Joining appends a customer and tells them their queue, while removal clears
/// that link and re-packs the rest. CanHoldMore caps the queue at _maxCapacity unless
/// _canBeOverflowed is set.
/// </summary>
public class QueueController : UnityEngine.MonoBehaviour
{
	[UnityEngine.SerializeField]
	private float _spaceBetween;
	[UnityEngine.SerializeField]
	private int _maxCapacity;
	private int _currentCapacity;
	[UnityEngine.SerializeField]
	private bool _canBeOverflowed;
	[UnityEngine.SerializeField]
	private bool _generateQueueOnStart;
	[UnityEngine.SerializeField]
	private UnityEngine.Transform _queuePointsParent;
	[UnityEngine.SerializeField]
	private UnityEngine.Transform[] _points;
	private System.Collections.Generic.List<Customer> _clients;

	private void Awake()
	{
		_clients = new System.Collections.Generic.List<Customer>();
		if (!_generateQueueOnStart)
			return;
		// One point a place, _spaceBetween apart along the parent's forward.
		_points = new UnityEngine.Transform[_maxCapacity];
		for (int i = 0; i < _maxCapacity; i++)
		{
			_points[i] = new UnityEngine.GameObject("QueuePoint" + i).transform;
			_points[i].SetParent(_queuePointsParent);
			// With _spaceBetween 1.5, point 2 sits 3 units ahead of the parent.
			_points[i].position = _queuePointsParent.position + _queuePointsParent.forward * (_spaceBetween * i);
		}
	}

	public void AddToQueue(Customer human)
	{
		_clients.Add(human);
		human.ChangeQueue(this);
		print($"{human.name} joins {name} ({_clients.Count}/{_maxCapacity})");
		// A new client goes to the point at their own index, so the third to join walks to point
		// 2.
		human.GoToPosition(GetPoint(_clients.Count - 1));
	}

	public bool CanHoldMore() { return _canBeOverflowed || _clients.Count < _maxCapacity; }

	/// <summary>
	/// The null test uses Unity's overloaded equality, so destroyed customers are dropped as well.
	/// </summary>
	public void UpdateQueue() { _clients.RemoveAll(client => client == null); SetNewPositionsToClients(); }

	public void SetNewPositionsToClients()
	{
		for (int i = 0; i < _clients.Count; i++)
			_clients[i].GoToPosition(GetPoint(i));
	}

	/// <summary>
	/// Clients past the last point stand on the last one.
	/// </summary>
	private UnityEngine.Vector3 GetPoint(int index) { return _points[System.Math.Min(index, _points.Length - 1)].position; }

	public bool GetClientInQueue(out Customer human, bool isClientMoving)
	{
		// Returns false when the queue is empty and also while the head client's isMoving differs
		// from the flag; counters pass false so a client is served only after arriving.
		human = _clients.Count > 0 ? _clients[0] : null;
		return human != null && human.isMoving == isClientMoving;
	}

	public void RemoveClientFromQueue(Customer human)
	{
		_clients.Remove(human);
		human.ChangeQueue(null);
		UpdateQueue();
	}

	public int GetClientsAmount() { return _clients.Count; }

	/// <summary>
	/// The customer at the head of the queue leaves it.
	/// </summary>
	public void ExitQueue() { RemoveClientFromQueue(_clients[0]); }

	/// <summary>
	/// The waiting customers move on to their places.
	/// </summary>
	public void Continue() { UpdateQueue(); }
}
