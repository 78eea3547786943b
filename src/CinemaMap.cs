using System.Linq;

/// <summary>
/// Registry of the ticket queues, service counters, halls, cafés and arcade rooms in one scene.
/// These arrays are the only place collections this class holds.
/// </summary>
public class CinemaMap : UnityEngine.MonoBehaviour
{
	// Fields
	[UnityEngine.SerializeField]
	private QueueController[] _tickets; // 0x18
	public UnityEngine.Sprite tiketsSprite; // 0x20
	/// <summary>
	/// The arrays are filled in the Inspector and kept private, so other classes reach places only
	/// through this class's methods.
	/// </summary>
	[UnityEngine.SerializeField]
	private ClientService[] _orders; // 0x28
	[UnityEngine.SerializeField]
	private Cinema[] _cinemas; // 0x30
	[UnityEngine.SerializeField]
	private SingleCafe[] _cafes; // 0x38
	[UnityEngine.SerializeField]
	private SingleArcadeRoom[] _arcades; // 0x40
	/// <summary>
	/// This holds only a reference to a scene-owned Transform. If that object is destroyed, Unity's
	/// equality check makes this compare equal to null.
	/// </summary>
	public UnityEngine.Transform exit; // 0x48
	/// <summary>
	/// Static, so every CinemaMap component shares this one slot, and callers can read it without
	/// holding a scene reference.
	/// </summary>
	public static CinemaMap instance; // 0x0
	/// <summary>
	/// Not serialized, so it is null after load until this class assigns it.
	/// </summary>
	private Customer[] _clients; // 0x50
	public System.Collections.Generic.List<UnityEngine.Transform> ClientSlots;

	// Methods

	// RVA: 0x9B3694 Offset: 0x9B3694 VA: 0x9B3694
	private void Awake() { instance = this; }

	// RVA: 0x9B36EC Offset: 0x9B36EC VA: 0x9B36EC
	public int GetSeatsAmount() { return _cinemas.Sum(cinema => cinema.GetComponentsInChildren<Chair>().Length); }

	// RVA: 0x9B37C8 Offset: 0x9B37C8 VA: 0x9B37C8
	public int GetEmptySeatsAmount() { return _cinemas.Sum(cinema => cinema.CountAvailablePlaceForTrash); }

	// RVA: 0x9B38F8 Offset: 0x9B38F8 VA: 0x9B38F8
	public int GetClientsWaitingForTickets() { return _tickets.Sum(ticket => ticket.GetClientsAmount()); }

	// RVA: 0x9B396C Offset: 0x9B396C VA: 0x9B396C
	public QueueController GetEmptyTicketsService() { return _tickets.FirstOrDefault(ticket => ticket.CanHoldMore()); }

	// RVA: 0x9B3B88 Offset: 0x9B3B88 VA: 0x9B3B88
	public bool IsThereEmptyTickets() { return GetEmptyTicketsService() != null; }

	// RVA: 0x9B3C1C Offset: 0x9B3C1C VA: 0x9B3C1C
	public bool IsThereEmptyOrderService() { return _orders.Any(service => service.queue.CanHoldMore()); }

	// RVA: 0x9B3CB8 Offset: 0x9B3CB8 VA: 0x9B3CB8
	public bool IsThereBusyOrderService(ServeType type) { return GetBusyService(type) != null; }

	// RVA: 0x9B3D6C Offset: 0x9B3D6C VA: 0x9B3D6C
	public bool IsThereEmptyOrderService(ServeType type) { return GetService(type) != null; }

	// RVA: 0x9B3E20 Offset: 0x9B3E20 VA: 0x9B3E20
	/// <summary>
	/// Whether a customer can be served this type now: a hall, café or arcade with room, or a counter in the level
	/// with room in its queue, where the customer waits to be served.
	/// </summary>
	public bool CanServe(ServeType type)
	{
		switch (type)
		{
			case ServeType.Cinema: return isThereEmptyCinemas();
			case ServeType.Cafe: return isThereEmptyCafe();
			case ServeType.Arcade: return isThereEmptyArcade();
			default: return IsThereEmptyOrderService(type);
		}
	}

	// RVA: 0x9B3ED8 Offset: 0x9B3ED8 VA: 0x9B3ED8
	public bool isThereEmptyCinemas() { return GetEmptyCinema() != null; }

	// RVA: 0x9B3F6C Offset: 0x9B3F6C VA: 0x9B3F6C
	public bool isThereEmptyCafe() { return _cafes.Any(cafe => cafe.gameObject.activeInHierarchy && cafe.CanTakePlace()); }

	// RVA: 0x9B4000 Offset: 0x9B4000 VA: 0x9B4000
	public bool isThereEmptyArcade() { return _arcades.Any(arcade => arcade.arcadeControl.gameObject.activeInHierarchy && arcade.CanTakePlace()); }

	// RVA: 0x9B4094 Offset: 0x9B4094 VA: 0x9B4094
	public bool isThereBusyOrderService(ServeType type) { return IsThereBusyOrderService(type); }

	// RVA: 0x9B4148 Offset: 0x9B4148 VA: 0x9B4148
	public Cinema GetClosestEmptyCinema(Customer customer) { return Closest(_cinemas.Where(IsEmpty), customer); }

	// RVA: 0x9B4314 Offset: 0x9B4314 VA: 0x9B4314
	public SingleCafe GetClosestEmptyCafe(Customer customer) { return Closest(_cafes.Where(cafe => cafe.gameObject.activeInHierarchy && cafe.CanTakePlace()), customer); }

	// RVA: 0x9B44E0 Offset: 0x9B44E0 VA: 0x9B44E0
	public SingleArcadeRoom GetClosestEmptyArcade(Customer customer) { return Closest(_arcades.Where(arcade => arcade.arcadeControl.gameObject.activeInHierarchy && arcade.CanTakePlace()), customer); }

	// RVA: 0x9B46AC Offset: 0x9B46AC VA: 0x9B46AC
	public ClientService GetService(ServeType type) { return _orders.FirstOrDefault(service => CanTake(service, type)); }

	// RVA: 0x9B4718 Offset: 0x9B4718 VA: 0x9B4718
	public Cinema GetEmptyCinema() { return _cinemas.FirstOrDefault(IsEmpty); }

	// RVA: 0x9B48C4 Offset: 0x9B48C4 VA: 0x9B48C4
	public ClientService GetBusyService(ServeType type) { return _orders.FirstOrDefault(service => service.serveType == type && service.HasClient()); }

	// RVA: 0x9B4998 Offset: 0x9B4998 VA: 0x9B4998
	public ClientService GetClosestService(ServeType type, Customer customer) { return Closest(_orders.Where(service => CanTake(service, type)), customer); }

	// RVA: 0x9B4B8C Offset: 0x9B4B8C VA: 0x9B4B8C
	public bool isThereTrashCinemas() { return GetTrashyCinema() != null; }

	// RVA: 0x9B4C20 Offset: 0x9B4C20 VA: 0x9B4C20
	public bool isThereBusyCinemas() { return GetBusyCinema() != null; }

	// RVA: 0x9B4CBC Offset: 0x9B4CBC VA: 0x9B4CBC
	public Cinema GetTrashyCinema() { return _cinemas.FirstOrDefault(cinema => cinema.HasTrash()); }

	// RVA: 0x9B4D4C Offset: 0x9B4D4C VA: 0x9B4D4C
	public Cinema GetBusyCinema() { return _cinemas.FirstOrDefault(cinema => cinema.IsFilmRunning()); }

	// RVA: 0x9B4E50 Offset: 0x9B4E50 VA: 0x9B4E50
	public bool HasCinemaToClean() { return _cinemas.Any(cinema => cinema.HasTrash() && !cinema.IsFilmRunning()); }

	// RVA: 0x9B4EEC Offset: 0x9B4EEC VA: 0x9B4EEC
	public QueueController GetBusyTicket() { return _tickets.FirstOrDefault(ticket => ticket.GetClientsAmount() > 0); }

	/// <summary>
	/// A hall takes customers while no film runs and a chair is free of customers and litter.
	/// </summary>
	private static bool IsEmpty(Cinema cinema) { return cinema.gameObject.activeInHierarchy && !cinema.IsFilmRunning() && cinema.CanTakePlace(); }

	/// <summary>
	/// A counter of this type in the level with room in its queue.
	/// </summary>
	private static bool CanTake(ClientService service, ServeType type) { return service.serveType == type && service.gameObject.activeInHierarchy && service.queue.CanHoldMore(); }

	private static T Closest<T>(System.Collections.Generic.IEnumerable<T> places, Customer customer) where T : UnityEngine.Component
	{
		return places.OrderBy(place => UnityEngine.Vector3.Distance(place.transform.position, customer.transform.position)).FirstOrDefault();
	}

	/// <summary>
	/// The navmesh point nearest to a seat, found within the same 2 units that seating samples.
	/// </summary>
	public UnityEngine.Vector3 GetTheNearestSitPointInNavigate(out UnityEngine.AI.NavMeshHit hit, UnityEngine.Vector3 sitPoint)
	{
		UnityEngine.AI.NavMesh.SamplePosition(sitPoint, out hit, 2f, UnityEngine.AI.NavMesh.AllAreas);
		return hit.position;
	}
}
