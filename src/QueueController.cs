/// <summary>
/// Keeps waiting customers in a list, with standing points taken from the Inspector.
/// </summary>
public class QueueController : UnityEngine.MonoBehaviour
{
	// Fields
	[UnityEngine.SerializeField]
	private float _spaceBetween; // 0x18
	[UnityEngine.SerializeField]
	private int _maxCapacity; // 0x1C
	/// <summary>
	/// Not serialized, so it restarts at 0 on each load while _maxCapacity keeps its Inspector
	/// value.
	/// </summary>
	private int _currentCapacity; // 0x20
	[UnityEngine.SerializeField]
	private bool _canBeOverflowed; // 0x24
	[UnityEngine.SerializeField]
	private bool _generateQueueOnStart; // 0x25
	[UnityEngine.SerializeField]
	private UnityEngine.Transform _queuePointsParent; // 0x28
	/// <summary>
	/// The array length is fixed in the Inspector. The client list below can grow independently of
	/// it.
	/// </summary>
	[UnityEngine.SerializeField]
	private UnityEngine.Transform[] _points; // 0x30
	/// <summary>
	/// Not serialized, so it is null until created at runtime.
	/// </summary>
	private System.Collections.Generic.List<Customer> _clients; // 0x38

	// Methods

	// RVA: 0x9B5CCC Offset: 0x9B5CCC VA: 0x9B5CCC
	private void Awake() { }

	// RVA: 0x9B5EA4 Offset: 0x9B5EA4 VA: 0x9B5EA4
	public void AddToQueue(Customer human) { }

	// RVA: 0x9B3B34 Offset: 0x9B3B34 VA: 0x9B3B34
	public bool CanHoldMore() { return default; }

	// RVA: 0x9B600C Offset: 0x9B600C VA: 0x9B600C
	public void UpdateQueue() { }

	// RVA: 0x9B606C Offset: 0x9B606C VA: 0x9B606C
	public void SetNewPositionsToClients() { }

	// RVA: 0x9B59A8 Offset: 0x9B59A8 VA: 0x9B59A8
	public bool GetClientInQueue(out Customer human, bool isClientMoving) { human = null; return false; }

	// RVA: 0x9B5A88 Offset: 0x9B5A88 VA: 0x9B5A88
	public void RemoveClientFromQueue(Customer human) { }

	// RVA: 0x9B3924 Offset: 0x9B3924 VA: 0x9B3924
	public int GetClientsAmount() { return 0; }

	/// <summary>
	/// The customer at the head of the queue leaves it.
	/// </summary>
	public void ExitQueue() { RemoveClientFromQueue(_clients[0]); }

	/// <summary>
	/// The waiting customers move on to their places.
	/// </summary>
	public void Continue() { UpdateQueue(); }
}
