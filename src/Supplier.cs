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

	protected void Awake()
	{
	}

	public void TakePlace()
	{
	}

	public void FreePlace()
	{
	}

	private void Start()
	{
	}

	private void FixedUpdate()
	{
	}

	public bool HasSupply()
	{
		return default(bool);
	}

	private void CheckIfFull(int currentCount)
	{
	}

	public override void OnTriggerStaying(Component flag)
	{
	}

	public override void OnTriggerStart(Component flag)
	{
	}

	public override void OnTriggerEnd(Component flag)
	{
	}

	/// <summary>
	/// This returns an IEnumerator, so it runs as a coroutine rather than as a plain call.
	/// </summary>
	public IEnumerator TakeSupplies(Hands hands)
	{
		return null;
	}

	private IStack SpawnSupply(Transform point)
	{
		return null;
	}

	public void UpdateSuppliesCount()
	{
	}

	private void AddSupply()
	{
	}

	private IStack PutAwaySupply()
	{
		return null;
	}

	private IStack GetCurrentSupply()
	{
		return null;
	}

	/// <summary>
	/// Check the returned bool before using the out value.
	/// </summary>
	public bool GetLastSupplyPosition(out Transform transform)
	{
		transform = null;
		return default(bool);
	}

	public bool HasItem<T>(T example) where T : IStack
	{
		return default(bool);
	}

	private void UpdateTimer(int currentCount)
	{
	}

	public void ChangeRespawnTime(float respawnTime)
	{
		_respawnTime = respawnTime;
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
