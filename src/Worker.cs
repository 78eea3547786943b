/*
 * Drives one staff character as a task loop on the physics step: when idle it picks the most
 * pressing job, walks there with a NavMeshAgent, then works through timed steps until the job
 * ends. Jobs are checked in a fixed order: man the ticket counter, empty the trash bin, fetch
 * cola, fetch popcorn, clean the cinema with the fewest free trash places, else wait. A finished
 * supply fetch turns straight into a counter job with full hands. Queue places reserved when a job
 * starts are released in EndTask, and the same places serve as hand IK targets.
 */
using System;
using NaughtyAttributes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.AI;

public partial class Worker : MonoBehaviour
{
    public WorkerType Type;
    public Transform ParentZone;

    /// <summary>
    /// _hands records whether the worker carries something (_type) and which items it holds; task
    /// setup and task steps read and reset it.
    /// </summary>
    [SerializeField] private Hands _hands;
    [SerializeField] private IKControl _handsIK;
    private Animator _animator;
    private NavMeshAgent _agent;
    /// <summary>
    /// _path keeps the last started path coroutine; walking itself is guarded by isMoving, not by
    /// this field.
    /// </summary>
    private Coroutine _path;

    /// <summary>
    /// Cola and popcorn supply points; UpdateWorkSpots sorts both so that index 0, which the task
    /// checks use, is the least busy.
    /// </summary>
    public List<Supplier> _colaSuppliers;
    public List<Supplier> _popcornSuppliers;

    /// <summary>
    /// The ticket counter is manned directly, while the cola and popcorn counters are where fetched
    /// supplies are taken.
    /// </summary>
    public ClientService _ticketService;
    public ClientService _colaService;
    public ClientService _popcornService;
    /// <summary>
    /// Cinemas whose trash the worker cleans; after sorting, only the entry at index 0 is checked.
    /// </summary>
    public List<Cinema> _cinemaServices;

    /// <summary>
    /// The bin tied to cleaning; its _count drives HasTrashToCollect.
    /// </summary>
    public TrashBin _trashBin;
    /// <summary>
    /// Candidates for GetClosestTrash, which needs at least one entry; UpdateWorkSpots and
    /// SetTrashCollecting each set it to hold just _trashBin.
    /// </summary>
    private List<IStack> _trashToCollect;

    /// <summary>
    /// True while a RoadToTarget coroutine is driving the agent; it makes the extra coroutines that
    /// ExecuteTask starts each step exit at once.
    /// </summary>
    public bool isMoving { get; private set; }
    
    /// <summary>
    /// Caches the components the worker needs; the serialized _handsIK is replaced here by the
    /// IKControl on the same object, so that is the one used.
    /// </summary>
    private void Awake()
    {
        _animator = GetComponent<Animator>();
        _agent = GetComponent<NavMeshAgent>();
        _handsIK = GetComponent<IKControl>();
    }

    /// <summary>
    /// Sorting the work spots before SetActive means the first FixedUpdate already sees the least
    /// loaded entries at index 0.
    /// </summary>
    public void ActivateWorker()
    {
        UpdateWorkSpots();
        gameObject.SetActive(true);
        _isActive = true;
    }

    /// <summary>
    /// Drops the current task and hides the worker; deactivating the GameObject also stops
    /// FixedUpdate and any running path or animation coroutines.
    /// </summary>
    public void DisactivateWorker()
    {
        Debug.Log("Disactivated");
        _isActive = false;
        _currentService = null;
        _currentTrash = null;
        _currentPlace = null;
        _currentTask = WorkerTask.HangAround;
        gameObject.SetActive(false);
    }

    private void InitializeParams()
    {

    }

    /// <summary>
    /// Suppliers are ordered by queue load: fewest occupied places
    /// first, and a full queue counts as countPlace + 10 so it always sorts after any queue with
    /// room.
    /// </summary>
    private void SortListByPlaces(List<Supplier> list)
    {
        // The first pass caches each supplier's load, so the sort below compares numbers taken at
        // this moment rather than live queue state.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i]._queue.HasAvailablePlace())
            {
                list[i]._currentQueueCount = list[i]._queue.GetOccupiedPlacesCount();
            }
            else
            {
                list[i]._currentQueueCount = list[i].countPlace + 10;
            }
        }

        // Exchange sort in place: each outer pass moves the smallest remaining load to position i.
        // Loads 14, 2, 0 (the first queue full with countPlace 4) become 2, 14, 0, then 0, 14, 2,
        // then 0, 2, 14.
        for (int i = 0; i < list.Count; i++)
        {
            for (int j = i + 1; j < list.Count; j++)
            {
                if (list[i]._currentQueueCount > list[j]._currentQueueCount)
                {
                    Supplier tempGO = list[i];
                    list[i] = list[j];
                    list[j] = tempGO;
                }
            }
        }
    }

    /// <summary>
    /// Orders cinemas by free trash places, fewest first, with the same exchange sort, reading the
    /// value from the cinema on each comparison: free places 3, 1, 2 end up 1, 2, 3.
    /// </summary>
    private void SortListByPlaces(List<Cinema> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            for (int j = i + 1; j < list.Count; j++)
            {
                if (list[i].CountAvailablePlaceForTrash > list[j].CountAvailablePlaceForTrash)
                {
                    Cinema tempGO = list[i];
                    list[i] = list[j];
                    list[j] = tempGO;
                }
            }
        }
    }

    /// <summary>
    /// The lists are sorted only here, so index 0 stays the chosen entry until the next call even
    /// if loads change meanwhile; the call also resets _trashToCollect to the one bin.
    /// </summary>
    public void UpdateWorkSpots()
    {
        SortListByPlaces(_colaSuppliers);
        SortListByPlaces(_popcornSuppliers);
        SortListByPlaces(_cinemaServices);
        _trashToCollect = new List<IStack> { _trashBin };
    }

    /// <summary>
    /// One task tick per physics step: with no task NewGetTask picks one, otherwise ExecuteTask
    /// advances it; nothing runs while inactive.
    /// </summary>
    private void FixedUpdate()
    {
        if (_isActive == false)
            return;

        if (_hasTask == false)
        {
            NewGetTask();
        }
        else
        {
            ExecuteTask();
        }
    }

    /// <summary>
    /// _trash is the cinema trash taken in SetCinemaTask; its last entry becomes _currentTrash.
    /// </summary>
    List<IStack> _trash;
    Vector3 _startWaitPosition;
    Quaternion _startWaitRotation;
    /// <summary>
    /// _currentWaitPosition is the point the HangAround task walks to.
    /// </summary>
    Vector3 _currentWaitPosition;

    /// <summary>
    /// Takes the first job that applies, so a ticket client waiting at an unmanned counter always
    /// wins over trash or supplies; with no job the worker waits and the checks run again next
    /// step.
    /// </summary>
    private void NewGetTask()
    {
        if (HasTicketPlace())
        {
            SetGiveTask(_ticketService, WorkerTask.TicketService);
            return;
        }

        if (HasTrashToCollect())
        {
            // _trashToCollect holds the bins the carried trash may go to (UpdateWorkSpots sets it).
            SetTrashCollecting(GetClosestTrash().HomeCinema);
            return;
        }

        if (HasColaPlace())
        {
            SetGetColaTask(_colaSuppliers[0]);
            return;
        }

        if (HasPopcornPlace())
        {
            SetGetPopcornTask(_popcornSuppliers[0]);
            return;
        }

        if (HasCinemaPlace())
        {
            SetCinemaTask(_cinemaServices[0], WorkerTask.TrashService);
            return;
        }

        SetWaitTask();
    }

    /// <summary>
    /// _currentService is the counter this worker holds a place at; EndTask frees that place and
    /// clears the field.
    /// </summary>
    [SerializeField] private ClientService _currentService;
    private Supplier _currentSupplier;
    private TrashBin _currentTrashBin;
    private IStack _currentTrash;
    private Cinema _currentCinema;

    /// <summary>
    /// _timer is a countdown in seconds shared by the in-place steps of every task: below zero
    /// means the current wait is over, and a step that needs more time pushes it back up.
    /// </summary>
    [SerializeField] private WorkerTask _currentTask;
    private float _timer;

    /// <summary>
    /// _hasTask selects picking or executing in FixedUpdate; _inPlace is set by RoadToTarget on
    /// arrival and cleared whenever the worker must walk again.
    /// </summary>
    private bool _hasTask;
    private bool _inPlace;
    private bool _isActive;

    /// <summary>
    /// Places reserved for this worker; UpdateIkState uses them as hand IK targets and their count
    /// turns the IK on or off.
    /// </summary>
    List<IWorkerPlace> _currentPlace = new List<IWorkerPlace>();

    private bool HasTicketPlace()
    {
        return NeedsServing(_ticketService);
    }

    /// <summary>
    /// A counter calls for someone while its clients wait with nobody serving them and room to go on.
    /// </summary>
    private static bool NeedsServing(ClientService service)
    {
        return service.HasWorker == false && service.HasClient() && service.AreQueuesFull() == false;
    }

    /// <summary>
    /// After UpdateWorkSpots both trash checks test the cinema with the fewest free trash places:
    /// a hall with litter, no film running and no worker in it is to be cleaned, with room in the hands.
    /// </summary>
    private bool HasCinemaPlace()
    {
        return _cinemaServices[0].HasWorker == false && _cinemaServices[0].HasTrash() && !_cinemaServices[0].IsFilmRunning() && _hands.CanTakeItems();
    }

    private bool HasTrashToCollect()
    {
        // Emptying the bin is chosen only when it holds something and the cinema at index 0 has at
        // least as many free trash places as the bin has items: a bin of 3 needs 3 or more there.
        return _trashBin._count > 0 && _cinemaServices[0].CountAvailablePlaceForTrash >= _trashBin._count;
    }

    private bool HasColaPlace()
    {
        // The supplier at index 0 must have queue room, the cola counter must need serving and the
        // worker must be able to bring cola; the popcorn check below has the same shape.
        return _colaSuppliers[0]._queue.HasAvailablePlace() && NeedsServing(_colaService) && CanBring(ItemsType.Cola);
    }

    private bool HasPopcornPlace()
    {
        return _popcornSuppliers[0]._queue.HasAvailablePlace() && NeedsServing(_popcornService) && CanBring(ItemsType.Popcorn);
    }

    /// <summary>
    /// A supply can be brought while the hands have room for it or hold it on top, where the counter takes it from.
    /// </summary>
    private bool CanBring(ItemsType type)
    {
        return _hands.CanTakeItems() || _hands.GetItem(type, out _);
    }

    /// <summary>
    /// Reserves a place at the counter and aims the hands at it; the hands are marked empty, so the
    /// full-hands exit check in TicketService does not apply to a ticket job.
    /// </summary>
    private void SetGiveTask(ClientService service, WorkerTask task)
    {
        _currentService = service;
        _currentPlace = service.ReservePlace(this);
        UpdateIkState(_currentPlace.Count);
        _hasTask = true;
        _hands._type = HandsType.Empty;
        UpdateHandsView(null);
        _currentTask = task;
    }

    /// <summary>
    /// Starts emptying the bin: the bin becomes both the walking target and the only collection
    /// candidate, and _currentCinema is set to the home cinema of the chosen stack.
    /// </summary>
    private void SetTrashCollecting(Cinema service)
    {
        _currentCinema = service;
        _currentTrashBin = _trashBin;
        _currentTrash = null;
        _trashToCollect = new List<IStack> { _currentTrashBin };
        _hasTask = true;
        _hands._type = HandsType.Empty;
        UpdateHandsView(null);
        _currentTask = WorkerTask.TrashCollected;
    }


    /// <summary>
    /// If GetTrashForCurrentCinema returns null the method leaves before setting _hasTask, so the
    /// next step picks a task again; otherwise it reserves cinema places for the trash.
    /// </summary>
    private void SetCinemaTask(Cinema service, WorkerTask task)
    {
        _currentCinema = service;
        _trash = GetTrashForCurrentCinema();
        if (_trash == null)
            return;

        _currentPlace = _currentCinema.ReservePlace(this, _trash);
        _currentTrashBin = _trashBin;
        _currentTrash = _trash[_trash.Count - 1];

        UpdateIkState(_currentPlace.Count);
        _hands._type = HandsType.Empty;
        UpdateHandsView(null);
        _currentTask = task;

        _hasTask = true;
    }

    /// <summary>
    /// Reserves a place in the supplier's queue and aims the hands there; the hands end empty with
    /// nothing shown until the pickup completes in ExecuteTask.
    /// </summary>
    private void SetGetPopcornTask(Supplier supplier)
    {
        _currentSupplier = supplier;
        _currentPlace = supplier.ReservePlace(this);
        UpdateIkState(_currentPlace.Count);
        UpdateHandsView(_currentSupplier.supplyObject);
        _hasTask = true;
        _hands._type = HandsType.Empty;
        UpdateHandsView(null);
        _currentTask = WorkerTask.PopcornSupplier;
    }

    /// <summary>
    /// Same setup as the popcorn fetch, for a cola supplier.
    /// </summary>
    private void SetGetColaTask(Supplier supplier)
    {
        _currentSupplier = supplier;
        _currentPlace = supplier.ReservePlace(this);
        UpdateIkState(_currentPlace.Count);
        UpdateHandsView(_currentSupplier.supplyObject);
        _hasTask = true;
        _hands._type = HandsType.Empty;
        UpdateHandsView(null);
        _currentTask = WorkerTask.ColaSupplier;
    }

    /// <summary>
    /// Switches to cleaning with whatever is already in _currentPlace; unlike SetCinemaTask it
    /// reserves nothing.
    /// </summary>
    private void SetThrowTrashTask()
    {
        _hasTask = true;
        _hands._type = HandsType.Empty;
        UpdateIkState(_currentPlace.Count);
        UpdateHandsView(null);
        _currentTask = WorkerTask.TrashService;
    }

    /// <summary>
    /// Clearing _hasTask makes the next FixedUpdate call NewGetTask again, so a waiting worker
    /// rechecks every job each step.
    /// </summary>
    private void SetWaitTask()
    {
        _hasTask = false;
        UpdateIkState(0);
        UpdateHandsView(null);
        _currentTask = WorkerTask.HangAround;
    }

    /// <summary>
    /// Picks the candidate nearest the agent by squared distance, which ranks the same as true
    /// distance without a square root; on ties the earlier entry is kept. It also sets
    /// _currentTrashBin.
    /// </summary>
    private IStack GetClosestTrash()
    {
        int index = 0;
        float distance = (_agent.transform.position - _trashToCollect[0].transform.position).sqrMagnitude;
        for (int i = 0; i < _trashToCollect.Count; i++)
        {
            if ((_agent.transform.position - _trashToCollect[i].transform.position).sqrMagnitude < distance)
            {
                distance = (_agent.transform.position - _trashToCollect[i].transform.position).sqrMagnitude;
                index = i;
            }
        }

        _currentTrashBin = _trashBin;
        return _trashToCollect[index];
    }



    /// <summary>
    /// Every task walks first: while _inPlace is false it starts RoadToTarget. Once there, _timer
    /// paces the work, and when the step's condition fails _timer becomes 0.1 and _inPlace is
    /// cleared so the worker walks again.
    /// </summary>
    private void ExecuteTask()
    {


        switch (_currentTask)
        {
            case WorkerTask.PopcornSupplier:
                if (_inPlace == false)
                {
                    // This starts a new coroutine every step while not in place; RoadToTarget
                    // exits at once while isMoving is true.
                    _path = StartCoroutine(RoadToTarget(_currentSupplier.WorkerPlace));
                }
                else
                {
                    // While the hands stay Empty, each time _timer drops below zero it is raised
                    // by 0.2 s and another pickup animation starts. At a 0.02 s step it goes 0,
                    // -0.02, then 0.18 with an animation and counts down again; the pickup below
                    // completes only on a step where it is still below zero after this check.
                    if (_timer < 0 && _hands._type == HandsType.Empty)
                    {
                        _timer += 0.2f;
                        AudioManager.Current.EnableTakePackageSFX();
                        StartCoroutine(GetPopcornAnimation(_currentPlace.Count));
                    }

                    // The pickup counts only while the supplier's queue reports 1 for this worker;
                    // otherwise the worker walks back to the supplier's WorkerPlace.
                    if (_currentSupplier._queue.GetClientsCount(this) == 1)
                    {
                        if (_timer < 0)
                        {
                            UpdateHandsView(_currentSupplier.supplyObject);
                            _hands._type = HandsType.Full;
                            // EndTask has to run before TakeToCounter: it frees the supplier queue
                            // place, frees and clears _currentService and clears _inPlace, so
                            // calling it afterwards would release the counter place just reserved.
                            EndTask();
                            // After a supplier pickup the task turns into TicketService with full
                            // hands: the worker takes the supplies to the popcorn counter.
                            TakeToCounter(_popcornService);
                            _timer = 0;
                            return;
                        }

                        _timer -= Time.deltaTime;
                    }
                    else
                    {
                        _timer = 0.1f;
                        _inPlace = false;
                    }
                }
                break;

            case WorkerTask.ColaSupplier:
                if (_inPlace == false)
                {
                    _path = StartCoroutine(RoadToTarget(_currentSupplier.WorkerPlace));
                }
                else
                {
                    // Same pickup pacing as the popcorn supplier; here the supplies go to the cola
                    // counter.
                    if (_timer < 0 && _hands._type == HandsType.Empty)
                    {
                        _timer += 0.2f;
                        AudioManager.Current.EnableTakePackageSFX();
                        StartCoroutine(GetPopcornAnimation(_currentPlace.Count));
                    }

                    if (_currentSupplier._queue.GetClientsCount(this) == 1)
                    {
                        if (_timer < 0)
                        {
                            UpdateHandsView(_currentSupplier.supplyObject);
                            _hands._type = HandsType.Full;
                            EndTask();
                            TakeToCounter(_colaService);
                            _timer = 0;
                            return;
                        }

                        _timer -= Time.deltaTime;
                    }
                    else
                    {
                        _timer = 0.1f;
                        _inPlace = false;
                    }
                }

                break;

            case WorkerTask.TicketService:
                if (_inPlace == false)
                {
                    _path = StartCoroutine(RoadToTarget(_currentService.transform));
                }
                else
                {
                    // The worker stays while it serves: the counter is manned, a client waits with room to go on
                    // and, with supplies brought, the counter's are left on top of the hands.
                    if (_currentService.HasWorker == false || _currentService.HasClient() == false || _currentService.AreQueuesFull()
                        || _hands._type == HandsType.Full && !_hands.GetItem(_currentService == _colaService ? ItemsType.Cola : ItemsType.Popcorn, out _))
                    {
                        // Leaving needs the exit condition to hold until _timer runs out: after a
                        // serving step set it to 0.1, at a 0.02 s step that takes about six steps
                        // in a row.
                        if (_timer < 0)
                        {
                            // The held state and its view are cleared before the task ends, so
                            // supplies still held are not carried into the next task.
                            _hands._type = HandsType.Empty;
                            UpdateHandsView(null);
                            EndTask();
                            return;
                        }

                        _timer -= Time.deltaTime;
                    }
                    else
                    {
                        _timer = 0.1f;
                        _inPlace = false;
                    }
                }

                break;

            case WorkerTask.TrashService:
                if (_inPlace == false)
                {
                    _path = StartCoroutine(RoadToTarget(_currentCinema.transform));
                }
                else
                {
                    // Same 0.2 s pacing as the supplier pickup, here playing the trash sound and
                    // the throw-away animation while the hands are Empty.
                    if (_timer < 0 && _hands._type == HandsType.Empty)
                    {
                        _timer += 0.2f;
                        AudioManager.Current.EnableTrashSFX();
                        StartCoroutine(ThrowAwayTrashAnimation(_currentPlace.Count));
                    }

                    if (_currentCinema._queue.GetClientsCount(this) == 1)
                    {
                        if (_timer < 0)
                        {
                            // The places are read again from the cinema queue so the hand IK
                            // follows its current places.
                            _currentPlace = _currentCinema._queue.GetPlaces();
                            UpdateIkState(_currentPlace.Count);
                            _hands._type = HandsType.Empty;
                            UpdateHandsView(null);
                            // The task ends, releasing the bin, only once _currentTrash is null;
                            // otherwise the worker walks to the cinema again and repeats the step.
                            if (_currentTrash == null)
                            {
                                _currentTrashBin._isUsed = false;
                                EndTask();
                            }
                            else
                            {
                                _inPlace = false;
                            }

                            _timer = 0;

                            return;
                        }

                        _timer -= Time.deltaTime;
                    }
                    else
                    {
                        _timer = 0.1f;
                        _inPlace = false;
                    }
                }

                break;

            case WorkerTask.TrashCollected:
                if (_inPlace == false)
                {
                    _path = StartCoroutine(RoadToTarget(_currentTrashBin.WorkerPlace));
                }
                else
                {
                    // The throw animation runs only while the hands are Full, with the count from
                    // GetCurrentPaperTrash, paced by the same 0.2 s step.
                    if (_timer < 0 && _hands._type == HandsType.Full)
                    {
                        _timer += 0.2f;
                        AudioManager.Current.EnableGetTrashSFX();
                        StartCoroutine(ThrowPaperTrashAnimation(GetCurrentPaperTrash()));
                    }

                    // Once no paper trash remains and _timer has run out, the bin is cleared, IK
                    // is turned off, the reserved places are dropped and the task ends.
                    if (GetCurrentPaperTrash() == 0)
                    {
                        if (_timer < 0)
                        {
                            ClearTrashBin();
                            UpdateIkState(0);
                            UpdateHandsView(null);
                            _currentPlace.Clear();
                            _timer = 0;

                            EndTask();

                            return;
                        }

                        _timer -= Time.deltaTime;
                    }
                    else
                    {
                        // Still holding trash: the worker stays while the bin throws it away.
                        _timer = 0.1f;
                        _inPlace = false;
                    }
                }

                break;

            case WorkerTask.HangAround:
                // Waiting walks to _currentWaitPosition; on arrival _inPlace is cleared, so the
                // destination is set again on a later step.
                if (_inPlace == false)
                {
                    _path = StartCoroutine(RoadToTarget(_currentWaitPosition));
                }
                else
                {
                    {
                        _inPlace = false;
                    }
                }
                break;
        }
    
    }

    /// <summary>
    /// Turns a finished fetch into a counter job: it reserves a counter place while the hands stay
    /// Full, so TicketService keeps the worker there while the counter's item is on top.
    /// </summary>
    private void TakeToCounter(ClientService counter)
    {
        _currentService = counter;
        _currentPlace = counter.ReservePlace(this);
        _hasTask = true;
        _currentTask = WorkerTask.TicketService;
    }

    /// <summary>
    /// Releases this worker's places at whichever supplier, cinema and counter are still referenced
    /// and clears the per-task fields and _inPlace, so the next task starts with a walk.
    /// </summary>
    private void EndTask()
    {
        _hasTask = false;
        _path = null;
        _currentSupplier?._queue.Free(this);
        _currentCinema?._queue.Free(this);
        _currentService?.FreePlace();
        _currentService = null;
        _inPlace = false;
        _currentSupplier = null;
        _currentTrashBin = null;
        _currentTrash = null;
        IkCanRotated(false);
    }

    /// <summary>
    /// Only count decides on or off; the targets always come from _currentPlace, so that field must
    /// be set before a call with a nonzero count.
    /// </summary>
    private void UpdateIkState(int count)
    {
        if (count == 0)
        {
            _handsIK.SetWeight(0);
            _handsIK.enabled = false;

            return;
        }

        _handsIK.enabled = true;
        _handsIK.SetPositions(_currentPlace);
        _handsIK.SetWeight(1);
    }

    /// <summary>
    /// The isMoving guard lets only one walk run, so repeated starts from ExecuteTask end at once.
    /// It yields a frame after setting the destination before reading remainingDistance, then waits
    /// until within 0.35 units and sets _inPlace.
    /// </summary>
    private IEnumerator RoadToTarget(Transform target)
    {
        if (isMoving == true)
            yield break;

        isMoving = true;

        IkCanRotated(true);
        _agent.destination = target.position;
        yield return null;
        while (_agent.remainingDistance > 0.35f)
        {
            yield return null;
        }

        IkCanRotated(false);
        _path = null;
        isMoving = false;
        _inPlace = true;
    }

    /// <summary>
    /// Same walk toward a fixed point instead of a Transform; HangAround uses it.
    /// </summary>
    private IEnumerator RoadToTarget(Vector3 target)
    {
        if (isMoving == true)
            yield break;

        isMoving = true;

        IkCanRotated(true);
        _agent.destination = target;

        yield return null;
        while (_agent.remainingDistance > 0.35f)
        {
            yield return null;
        }

        IkCanRotated(false);
        _path = null;
        isMoving = false;
        _inPlace = true;
    }

    public void PushButtonAnimation()
    {
    }

    public void JumpAnimation()
    {
    }

    /// <summary>
    /// Sets the NavMeshAgent speed used by all later walks.
    /// </summary>
    public void ChangeSpeed(float speed)
    {
        _agent.speed = speed;
    }
}
