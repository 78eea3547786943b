/*
 * Serves as a scene-wide lookup, reached through the static instance set in Awake, over serialized
 * lists of ticket queues, order counters, cinema halls, cafés and arcades, answering where a
 * customer can go next and what needs staff. "Empty" queries keep places that are active in the
 * hierarchy and have room, "busy" queries keep places with clients or a running film, and Closest
 * ranks a filtered set by distance to a customer. CanServe sends halls, cafés and arcades to their
 * own room checks and every other ServeType to order counters. ClientService reads instance in
 * Start, after Awake has set it.
 */
using System.Linq;

public class CinemaMap : UnityEngine.MonoBehaviour
{
	[UnityEngine.SerializeField]
	private QueueController[] _tickets;
	public UnityEngine.Sprite tiketsSprite;
	[UnityEngine.SerializeField]
	private ClientService[] _orders;
	[UnityEngine.SerializeField]
	private Cinema[] _cinemas;
	[UnityEngine.SerializeField]
	private SingleCafe[] _cafes;
	[UnityEngine.SerializeField]
	private SingleArcadeRoom[] _arcades;
	public UnityEngine.Transform exit;
	/// <summary>
	/// Set in Awake; if there are several CinemaMap objects, the last one to wake is kept.
	/// </summary>
	public static CinemaMap instance;
	private Customer[] _clients;
	public System.Collections.Generic.List<UnityEngine.Transform> ClientSlots;

	private void Awake() { instance = this; }

	/// <summary>
	/// Total seats is every Chair component under each hall, summed. ShowSeatsAmount shows it after
	/// the free count as "free/total".
	/// </summary>
	public int GetSeatsAmount() { return _cinemas.Sum(cinema => cinema.GetComponentsInChildren<Chair>().Length); }

	/// <summary>
	/// The free count is each hall's CountAvailablePlaceForTrash, summed over all halls.
	/// </summary>
	public int GetEmptySeatsAmount() { return _cinemas.Sum(cinema => cinema.CountAvailablePlaceForTrash); }

	public int GetClientsWaitingForTickets() { return _tickets.Sum(ticket => ticket.GetClientsAmount()); }

	/// <summary>
	/// Takes the first ticket queue with room in array order, not the nearest one, and returns null
	/// when every queue is full. Whether the queue is active is not checked.
	/// </summary>
	public QueueController GetEmptyTicketsService() { return _tickets.FirstOrDefault(ticket => ticket.CanHoldMore()); }

	public bool IsThereEmptyTickets() { return GetEmptyTicketsService() != null; }

	/// <summary>
	/// This overload ignores the counter type and whether the counter is active; any queue with
	/// room is enough.
	/// </summary>
	public bool IsThereEmptyOrderService() { return _orders.Any(service => service.queue.CanHoldMore()); }

	public bool IsThereBusyOrderService(ServeType type) { return GetBusyService(type) != null; }

	public bool IsThereEmptyOrderService(ServeType type) { return GetService(type) != null; }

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
			// Every other type, tickets included, is served at a counter.
			default: return IsThereEmptyOrderService(type);
		}
	}

	public bool isThereEmptyCinemas() { return GetEmptyCinema() != null; }

	/// <summary>
	/// A café is checked through its own GameObject, while an arcade is checked through its
	/// arcadeControl's GameObject.
	/// </summary>
	public bool isThereEmptyCafe() { return _cafes.Any(cafe => cafe.gameObject.activeInHierarchy && cafe.CanTakePlace()); }

	public bool isThereEmptyArcade() { return _arcades.Any(arcade => arcade.arcadeControl.gameObject.activeInHierarchy && arcade.CanTakePlace()); }

	public bool isThereBusyOrderService(ServeType type) { return IsThereBusyOrderService(type); }

	/// <summary>
	/// OrderBy is stable, so halls at equal distance keep their array order.
	/// </summary>
	public Cinema GetClosestEmptyCinema(Customer customer) { return Closest(_cinemas.Where(IsEmpty), customer); }

	public SingleCafe GetClosestEmptyCafe(Customer customer) { return Closest(_cafes.Where(cafe => cafe.gameObject.activeInHierarchy && cafe.CanTakePlace()), customer); }

	public SingleArcadeRoom GetClosestEmptyArcade(Customer customer) { return Closest(_arcades.Where(arcade => arcade.arcadeControl.gameObject.activeInHierarchy && arcade.CanTakePlace()), customer); }

	public ClientService GetService(ServeType type) { return _orders.FirstOrDefault(service => CanTake(service, type)); }

	public Cinema GetEmptyCinema() { return _cinemas.FirstOrDefault(IsEmpty); }

	public ClientService GetBusyService(ServeType type) { return _orders.FirstOrDefault(service => service.serveType == type && service.HasClient()); }

	public ClientService GetClosestService(ServeType type, Customer customer) { return Closest(_orders.Where(service => CanTake(service, type)), customer); }

	public bool isThereTrashCinemas() { return GetTrashyCinema() != null; }

	public bool isThereBusyCinemas() { return GetBusyCinema() != null; }

	public Cinema GetTrashyCinema() { return _cinemas.FirstOrDefault(cinema => cinema.HasTrash()); }

	public Cinema GetBusyCinema() { return _cinemas.FirstOrDefault(cinema => cinema.IsFilmRunning()); }

	/// <summary>
	/// Unlike GetTrashyCinema, this skips halls whose film is running, so only halls that can be
	/// cleaned now count.
	/// </summary>
	public bool HasCinemaToClean() { return _cinemas.Any(cinema => cinema.HasTrash() && !cinema.IsFilmRunning()); }

	public QueueController GetBusyTicket() { return _tickets.FirstOrDefault(ticket => ticket.GetClientsAmount() > 0); }

	/// <summary>
	/// A hall takes customers while no film runs and a chair is free of customers and litter.
	/// </summary>
	private static bool IsEmpty(Cinema cinema) { return cinema.gameObject.activeInHierarchy && !cinema.IsFilmRunning() && cinema.CanTakePlace(); }

	/// <summary>
	/// A counter of this type in the level with room in its queue.
	/// </summary>
	private static bool CanTake(ClientService service, ServeType type) { return service.serveType == type && service.gameObject.activeInHierarchy && service.queue.CanHoldMore(); }

	/// <summary>
	/// Returns null (default) when no place qualifies. Distance is straight-line, not a navmesh
	/// path: with places 3 and 5 units away, the one at 3 is returned.
	/// </summary>
	private static T Closest<T>(System.Collections.Generic.IEnumerable<T> places, Customer customer) where T : UnityEngine.Component
	{
		return places.OrderBy(place => UnityEngine.Vector3.Distance(place.transform.position, customer.transform.position)).FirstOrDefault();
	}

	/// <summary>
	/// The navmesh point nearest to a seat, found within the same 2 units that seating samples.
	/// </summary>
	public UnityEngine.Vector3 GetTheNearestSitPointInNavigate(out UnityEngine.AI.NavMeshHit hit, UnityEngine.Vector3 sitPoint)
	{
		// The bool result of SamplePosition is not checked, so hit.position is returned either
		// way; hit is passed out so the caller can inspect it.
		UnityEngine.AI.NavMesh.SamplePosition(sitPoint, out hit, 2f, UnityEngine.AI.NavMesh.AllAreas);
		return hit.position;
	}
}
