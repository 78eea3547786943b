using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Derives from INeedTrigger, whose trigger callbacks it overrides, and is also used as an
/// IWorkerPlace.
/// </summary>
public class Supplier : INeedTrigger, IWorkerPlace
{
	[UnityEngine.HeaderAttribute("Supplier")]
	public Transform WorkerPlace;

	[SerializeField]
	private IStack _prefab;

	[SerializeField]
	private ItemsType _suppliesType;

	[SerializeField]
	private float _takeDelay;

	[SerializeField]
	private float _respawnTime;

	[SerializeField]
	private float _timeToRespawn;

	[SpaceAttribute]
	[SerializeField]
	private Transform _suppliesParent;

	[SerializeField]
	private bool _searchOnStart;

	[SerializeField]
	private List<IStack> _supplies;

	[SpaceAttribute]
	[SerializeField]
	private bool _isMaxAtStart;

	[SerializeField]
	private int _countOnStart;

	[SpaceAttribute]
	[SerializeField]
	private ProgressTimer _timer;

	private Action<int> _onSuppliesCountChange;

	/// <summary>
	/// How many workers may queue here; _currentQueueCount is the load Worker sorts suppliers by.
	/// </summary>
	public int countPlace = 1;

	[HideInInspector]
	public int _currentQueueCount;

	/// <summary>
	/// What a worker carries away from this supplier.
	/// </summary>
	public GameObject supplyObject;

	private WorkerQueue _workerQueue;

	private float _maxMovementHeight;

	public WorkerQueue _queue => _workerQueue ??= new WorkerQueue(this, countPlace);

	/// <summary>
	/// The setter is private, so outside code can only read the type set on the serialized field.
	/// </summary>
	public ItemsType suppliesType
	{
		get
		{
			return _suppliesType;
		}
		private set
		{
			_suppliesType = value;
		}
	}

	/// <summary>
	/// Subscriptions go to a private delegate, so only this class can raise it; handlers receive an
	/// int.
	/// </summary>
	public event Action<int> onSuppliesCountChange
	{
		add
		{
			_onSuppliesCountChange += value;
		}
		remove
		{
			_onSuppliesCountChange -= value;
		}
	}

	/// <summary>
	/// The setter is public, so any caller can mark the place as taken or free.
	/// </summary>
	public bool HasWorker
	{
		get
		{
			return _hasWorker;
		}
		set
		{
			_hasWorker = value;
		}
	}

	private Hands _hands;

	private int _maxSupplies;

	private int _currentSupply;

	private Coroutine _countDown;

	private bool _isFull;

	private bool _hasWorker;

	/// <summary>
	/// Hides INeedTrigger's Awake, so the trigger subscription is made here.
	/// </summary>
	protected void Awake()
	{
		SubscribeToTriggers();
		onSuppliesCountChange += CheckIfFull;
		onSuppliesCountChange += UpdateTimer;
	}

	public void TakePlace()
	{
		HasWorker = true;
	}

	public void FreePlace()
	{
		HasWorker = false;
	}

	/// <summary>
	/// Each child of _suppliesParent is a place of the pile; with _searchOnStart the pile's items are already there.
	/// </summary>
	private void Start()
	{
		if (_searchOnStart)
			_supplies = new List<IStack>(_suppliesParent.GetComponentsInChildren<IStack>(true));
		else
			for (int i = 0, places = _suppliesParent.childCount; i < places; i++)
				_supplies.Add(SpawnSupply(_suppliesParent.GetChild(i)));

		_maxSupplies += _supplies.Count;
		_currentSupply = _isMaxAtStart ? _supplies.Count : _countOnStart;
		for (int i = 0; i < _supplies.Count; i++)
		{
			_supplies[i].DisablePickUp();
			_supplies[i].gameObject.SetActive(i < _currentSupply);
		}

		_timer.SetMaxValues(_respawnTime);
		UpdateSuppliesCount();
	}

	/// <summary>
	/// While below the maximum, one supply comes back every _respawnTime; the timer shows the time left.
	/// </summary>
	private void FixedUpdate()
	{
		if (_isFull)
			return;

		_timeToRespawn -= Time.fixedDeltaTime;
		_timer.SetProgress(_timeToRespawn);
		if (_timeToRespawn > 0)
			return;

		_timeToRespawn = _respawnTime;
		AddSupply();
		UpdateSuppliesCount();
	}

	public bool HasSupply()
	{
		return _currentSupply > 0;
	}

	private void CheckIfFull(int currentCount)
	{
		_isFull = currentCount >= _maxSupplies;
		if (_isFull)
			_timeToRespawn = _respawnTime;
	}

	/// <summary>
	/// Takes up again once supplies have come back or the hands have room.
	/// </summary>
	public override void OnTriggerStaying(Component flag)
	{
		if (_countDown == null && _hands != null && HasSupply() && _hands.CanTakeItems())
			_countDown = StartCoroutine(TakeSupplies(_hands));
	}

	public override void OnTriggerStart(Component flag)
	{
		// A worker takes supplies only at the pile it was sent to, not passing by.
		if (flag.TryGetComponent(out Hands hands) == false || flag.TryGetComponent(out Worker worker) && _queue.GetClientsCount(worker) == 0)
			return;

		_hands = hands;
		_countDown = StartCoroutine(TakeSupplies(hands));
	}

	public override void OnTriggerEnd(Component flag)
	{
		if (flag.TryGetComponent(out Hands hands) == false || hands != _hands)
			return;

		StopCoroutine(_countDown);
		_countDown = null;
		_hands = null;
	}

	/// <summary>
	/// This returns an IEnumerator, so it runs as a coroutine rather than as a plain call.
	/// </summary>
	public IEnumerator TakeSupplies(Hands hands)
	{
		while (HasSupply() && hands.CanTakeItems())
		{
			var supply = SpawnSupply(PutAwaySupply().transform);
			hands.TakeItem(supply);
			supply.OnFromSupplytake();
			UpdateSuppliesCount();
			yield return new WaitForSeconds(_takeDelay);
		}

		_countDown = null;
	}

	private IStack SpawnSupply(Transform point)
	{
		return Instantiate(_prefab, point.position, point.rotation, _suppliesParent);
	}

	public void UpdateSuppliesCount()
	{
		_onSuppliesCountChange?.Invoke(_currentSupply);
	}

	/// <summary>
	/// Past the pile's places (room made by upgrades) a supply is spawned on the top one.
	/// </summary>
	private void AddSupply()
	{
		if (_currentSupply == _supplies.Count)
			_supplies.Add(SpawnSupply(GetCurrentSupply().transform));
		_supplies[_currentSupply].DisablePickUp();
		_supplies[_currentSupply].gameObject.SetActive(true);
		_currentSupply++;
	}

	/// <summary>
	/// Hides the top supply of the pile; a copy spawned at its place goes to the hands.
	/// </summary>
	private IStack PutAwaySupply()
	{
		var supply = GetCurrentSupply();
		supply.gameObject.SetActive(false);
		_currentSupply--;
		return supply;
	}

	private IStack GetCurrentSupply()
	{
		return _supplies[_currentSupply - 1];
	}

	/// <summary>
	/// Check the returned bool before using the out value.
	/// </summary>
	public bool GetLastSupplyPosition(out Transform transform)
	{
		transform = HasSupply() ? GetCurrentSupply().transform : null;
		return HasSupply();
	}

	public bool HasItem<T>(T example) where T : IStack
	{
		return example.type == _suppliesType && HasSupply();
	}

	/// <summary>
	/// The timer shows while the pile waits for supplies and hides once it is full.
	/// </summary>
	private void UpdateTimer(int currentCount)
	{
		if (_isFull)
			_timer.Disable();
		else
			_timer.Enable();
	}

	public void ChangeRespawnTime(float respawnTime)
	{
		_respawnTime = respawnTime;
		_timer.SetMaxValues(respawnTime);
	}

	public List<IWorkerPlace> ReservePlace(Worker worker)
	{
		return _queue.Reserve(worker, 1);
	}

	/// <summary>
	/// Registered once per upgrade line: a Speeding line of amount levels makes room for amount more supplies.
	/// </summary>
	public void AddUpgrade(UpgradeType type, int amount)
	{
		if (type == UpgradeType.Speeding)
			_maxSupplies += amount;
		UpdateSuppliesCount();
	}

	/// <summary>
	/// Each Speeding level makes supplies respawn force times faster.
	/// </summary>
	public void UpgradeForce(float force, UpgradeType type)
	{
		if (type == UpgradeType.Speeding)
			ChangeRespawnTime(_respawnTime / force);
	}

	/// <summary>
	/// Supplies fly up to the top of a full pile.
	/// </summary>
	public void UpdateMaxMovementHeight()
	{
		_maxMovementHeight = _suppliesParent.position.y + _maxSupplies * _prefab.stackOffset;
	}
}
