/// <summary>
/// Serves the customers queued in its QueueController one at a time while a worker or the player
/// stands at the counter. Every half second Update runs CheckQueues, which refreshes the ticket
/// "free/total" text and shows the sign and tip when clients wait with nobody serving. While the
/// counter is staffed and a client is waiting, Update counts down _serveDelay before calling
/// ServeClient. A serve is skipped while the next stop (_nextQueue) has no room, and it may take an
/// item of the serve resource from the server's Hands. The player is found through the HandsTrigger
/// callbacks set in Start, and workers arrive through ReservePlace.
/// </summary>
public class ClientService : UnityEngine.MonoBehaviour, IWorkerPlace
{
	public UnityEngine.Transform WorkerPlace;
	public OrderSign Sign;
	public UnityEngine.Sprite ServiceSprite;
	public UnityEngine.Animator TipAnimator;
	public TMPro.TMP_Text TicketsText;
	[UnityEngine.SerializeField]
	private VisualScale _visual;
	[UnityEngine.SerializeField]
	private QueueController _queue;
	[UnityEngine.SerializeField]
	private ServeType _serveType;
	[UnityEngine.SerializeField]
	private HandsTrigger _trigger;
	[UnityEngine.SerializeField]
	private bool _needResourcesToServe;
	[UnityEngine.SerializeField]
	private IStack _serveResource;
	[UnityEngine.SerializeField]
	private float _serveDelay;
	[UnityEngine.SerializeField]
	private UnityEngine.Transform _moneySpawnPoint;
	private float _itsTimeToServe;
	private MoneySpawnController _moneySpawnController;
	private CinemaMap _map;
	private Hands _hands;
	private Player _player;
	private Worker _worker;
	private TipController _tipController;
	/// <summary>
	/// This starts at 0, so the first Update runs CheckQueues at once.
	/// </summary>
	private float _quesTimer;
	private bool _ServeActive;
	private bool _queuesAreFull;
	private bool _tipMade;
	/// <summary>
	/// True while the player is in the trigger; it decides whose Hands supply the serve resource.
	/// </summary>
	private bool _isPlayer;
	private bool _signShown;
	[UnityEngine.SerializeField]
	private ServeType _nextQueue;
	private bool _hasWorker;

	public QueueController queue { get { return _queue; } private set { _queue = value; } }
	public ServeType serveType { get { return _serveType; } private set { _serveType = value; } }
	/// <summary>
	/// True when either a worker or the player holds the counter.
	/// </summary>
	public bool HasWorker { get { return _hasWorker; } set { _hasWorker = value; } }

	private void Start()
	{
		_map = CinemaMap.instance;
		_moneySpawnController = GetComponent<MoneySpawnController>();
		_moneySpawnController.Init();
		_moneySpawnController.SetNewGoal(_moneySpawnPoint);
		_trigger.Init(OnPlayerEnter, OnPlayerExit);
		_itsTimeToServe = _serveDelay;
		Sign.gameObject.SetActive(false);
	}

	public void TakePlace() { HasWorker = true; }

	/// <summary>
	/// A worker leaving doesn't end the player's hold.
	/// </summary>
	public void FreePlace() { HasWorker = _isPlayer; }

	/// <summary>
	/// Records the worker and marks the counter taken; the returned list holds only this place.
	/// </summary>
	public System.Collections.Generic.List<IWorkerPlace> ReservePlace(Worker worker) { _worker = worker; TakePlace(); return new System.Collections.Generic.List<IWorkerPlace> { this }; }

	private void Update()
	{
		_quesTimer -= UnityEngine.Time.deltaTime;
		if (_quesTimer <= 0)
		{
			// Checks the queues every half second instead of every frame.
			_quesTimer = 0.5f;
			CheckQueues();
		}

		// The first client is served _serveDelay after someone stands here, then one every _serveDelay.
		_ServeActive = HasWorker && HasClient();
		if (!_ServeActive)
			return;
		_itsTimeToServe -= UnityEngine.Time.deltaTime;
		if (_itsTimeToServe > 0)
			return;
		_itsTimeToServe = _serveDelay;
		ServeClient();
	}

	public void ShowTip()
	{
		// Shown once while clients wait with no one here; CheckQueues hides it when someone serves.
		if (_tipMade)
			return;
		_tipMade = true;
		TipAnimator.SetBool("IsVisible", true);
	}

	private void ShowSign()
	{
		if (_signShown)
			return;
		_signShown = true;
		Sign.Enable();
		Sign.SetSprite(ServiceSprite);
	}

	public void HideSign()
	{
		if (!_signShown)
			return;
		_signShown = false;
		Sign.Disable();
	}

	public bool HasClient() { return _queue.GetClientInQueue(out _, false); }

	/// <summary>
	/// Whether the place the served clients go on to (_nextQueue) has no room.
	/// </summary>
	public bool AreQueuesFull() { return !_map.CanServe(_nextQueue) && !_map.IsThereEmptyOrderService(_nextQueue); }

	public void ServeClient()
	{
		// The timer was already reset, so a blocked serve is retried one full delay later: with a
		// 2 s delay and the next stop full, the next try comes 2 s on.
		if (AreQueuesFull() || !_queue.GetClientInQueue(out var client, false))
			return;
		if (_needResourcesToServe)
		{
			// When the player is not here, the worker stored by ReservePlace supplies the item.
			var hands = _isPlayer ? _hands : _worker.GetComponent<Hands>();
			// With no matching item, nothing is served and the client stays at the head of the
			// queue.
			if (!hands.GetItem(_serveResource.type, out var item))
				return;
			hands.RemoveItem(item);
			item.Disappear();
		}

		// Removing the client also re-packs the queue, so the others move up before Served runs.
		_queue.RemoveClientFromQueue(client);
		_visual.ScaleUp();
		_moneySpawnController.ThrowMoney(1);
		print($"{name} served {client.name}");
		client.Served();
	}

	private void OnPlayerEnter(UnityEngine.Component flag)
	{
		// Only objects with a Player component count, and TryGetComponent overwrites _player.
		if (!flag.TryGetComponent(out _player))
			return;
		_isPlayer = true;
		_hands = _player.GetComponent<Hands>();
		TakePlace();
	}

	private void OnPlayerExit(UnityEngine.Component other)
	{
		if (!other.TryGetComponent(out _player))
			return;
		// _isPlayer is cleared first, so FreePlace then drops the hold.
		_isPlayer = false;
		FreePlace();
	}

	private void CheckQueues()
	{
		// Cached so the sign decision below uses the same answer.
		_queuesAreFull = AreQueuesFull();
		if (_serveType == ServeType.Ticket)
			ShowSeatsAmount();
		// The sign calls for someone to serve while a client waits with room to go on.
		if (HasClient() && !HasWorker && !_queuesAreFull)
		{
			ShowSign();
			ShowTip();
		}
		else
		{
			HideSign();
			// Cleared so ShowTip can show the tip again the next time clients wait unattended.
			_tipMade = false;
			TipAnimator.SetBool("IsVisible", false);
		}
	}

	/// <summary>
	/// For example, 12 free of 40 seats reads "12/40".
	/// </summary>
	private void ShowSeatsAmount() { TicketsText.text = _map.GetEmptySeatsAmount() + "/" + _map.GetSeatsAmount(); }
}
