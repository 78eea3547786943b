/*
 * Runs one customer's visit to the café, arcade or cinema: it walks a NavMeshAgent in a coroutine
 * kept in _path, sits in chairs, eats or plays or watches, pays through a MoneySpawnController and
 * leaves trash. The public GoToPosition and GoToPositionAndSit methods set the shared fields
 * (_cafe, _arcade, _cinema, _takenChair, _takenPlace, _currentServeType) and then start a walk.
 * The walk coroutines read those fields on arrival to choose what comes next: sitting, ordering,
 * playing, taking a ticket or dropping trash. StandUp undoes a sit and frees the chair. Tutorial
 * customers also report progress to a TutorialController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;

public partial class Customer : MonoBehaviour
{
    [SerializeField] private Animator _animator;
    [SerializeField] private NavMeshAgent _agent;
    [SerializeField] private OrdersController _ordersController;
    [SerializeField] private CinemaMap _map;
    
    [SerializeField] private IKControl _iKControl;
    [SerializeField] private Transform _colaPlace;
    [SerializeField] private Transform _leftHandPlace;
    [SerializeField] private Transform _popcornPlace;
    [SerializeField] private Transform _rightHandPlace;
    /// <summary>
    /// When true, the customer registers with the TutorialController on enable, is never turned
    /// away angry in GoToPosition, and marks its cinema trash with the tutorial actions.
    /// </summary>
    [SerializeField] private bool IsTutorialCharacter = false;
    [SerializeField] private TutorialAction TrashPickUpAction;
    [SerializeField] private TutorialAction TrashbinAction;
    [SerializeField] private TutorialAction UpgradeAction;
    [SerializeField] private TutorialController TutorController;

    /// <summary>
    /// The queue the customer is in. Every walk clears it on arrival, and ChangeQueue(null) clears
    /// it without telling the queue.
    /// </summary>
    private QueueController _currentQueue;
    /// <summary>
    /// The walk coroutine now running. Starting a new walk stops this one first, so only one drives
    /// the agent at a time.
    /// </summary>
    private Coroutine _path;
    /// <summary>
    /// Picks what a walk does on arrival: Ticket grants the ticket, Trash drops an item into a
    /// trash stack, Cinema keeps the seat's attention icon off.
    /// </summary>
    private ServeType _currentServeType = ServeType.OrderServe;
    /// <summary>
    /// Arrival radius for the Transform walks. GoToPositionAndSit for a cinema overwrites it with
    /// the cinema's value.
    /// </summary>
    private float _minDistanceToGoal = 0.3f;
    /// <summary>
    /// When set on a non-tutorial customer, GoToPosition for a play place refuses the place instead
    /// of walking to it.
    /// </summary>
    private bool _canGetAngry = false;

    /// <summary>
    /// Listeners fire once at the next Served call and are then dropped.
    /// </summary>
    public event Action OnServe;

    private bool _isSitting;
    private Vector3 _sitDownPosition;
    private bool _hasTicket;
    public bool isMoving { get; private set; }
    
    private MoneySpawnController _moneySpawnController;
    /// <summary>
    /// The trash stacks of the current arcade, rebuilt on each arcade assignment and searched by
    /// food type.
    /// </summary>
    private List<IStack> _trash;
    private Cinema _cinema;
    private SingleCafe _cafe;
    private SingleArcadeRoom _arcade;
    private Chair _takenChair;
    private SinglePlayPlace _takenPlace;
    /// <summary>
    /// The order or stack being consumed. It is null between orders, and money amounts are read
    /// from it.
    /// </summary>
    private IStack _food;
    private bool _filmEnded = false;


    private void Awake()
    {
        // The money controller must be on the same GameObject.
        _moneySpawnController = GetComponent<MoneySpawnController>();
        _trash = new List<IStack>();
    }

    public bool HasTicket()
    {
        return _hasTicket;
    }
    
    private void OnEnable()
    {
        // Looked up by tag on every enable, so an object tagged CinemaMap must exist in the scene.
        SetCinemaMap(GameObject.FindGameObjectWithTag("CinemaMap").GetComponent<CinemaMap>());
        // Reset on each enable, so a re-enabled customer starts standing and with no film ended.
        _isSitting = false;
        _filmEnded = false;

        if (IsTutorialCharacter)
        {
            TutorController = FindObjectOfType<TutorialController>();
            TutorController.AddCharacter(this);
        }
    }

    private void Start()
    {
        // Unity runs OnEnable before Start, so AddCharacter always comes before CharacterArrived.
        if (IsTutorialCharacter)
            TutorController.CharacterArrived();
    }

    private bool NeedToThrowMoney()
    {
        // True only for a stack of exactly 5 items. _food must be set.
        return _food.GetAmountOfItems() == 5;
    }

    public void GoToPositionAndSit(Chair chair, SingleCafe cafe)
    {
        _food = null;
        _cafe = cafe;
        _currentServeType = ServeType.OrderServe;
        _moneySpawnController.Init();
        // The walk a film's end started is stopped, so it can't stand the customer up on the way.
        if (_path != null) StopCoroutine(_path);
        // StartCoroutine runs the walk up to its first yield at once. Every path through
        // RoadToTargetWithSit yields before it reads _takenChair, so setting the chair on the next
        // line is still in time.
        _path = StartCoroutine(RoadToTargetWithSit(chair.sitPlace));
        _takenChair = chair;
    }

    public void TakeFoodOrder(IStack order)
    {
        _moneySpawnController.Init();
        // Pays at its table; one that stood up angry pays where it stands.
        _moneySpawnController.SetNewGoal(_takenChair != null ? _takenChair.moneyPoint : transform);
        _animator.SetTrigger("Mix");
        _food = order;

        // The order is removed and the order bubble's parent object is hidden while the customer
        // eats.
        _ordersController.RemoveOrder();
        _ordersController.transform.parent.gameObject.SetActive(false);
        StartCoroutine(Timer(() =>
        {
            // Read before FinishEat, because FinishEat sets _food to null.
            var amount = _food.GetAmountOfItems();
            FinishEat();
            _moneySpawnController.ThrowMoney(amount);
            StandUp();

            GetComponent<AttentionComponent>().Attention(false);
            // After paying and standing up, the customer heads for the exit.
            _ordersController.GoToExit();
        }));
    }

    private void FinishEat()
    {
        _animator.SetTrigger("Serve");
        _animator.SetBool("SitDown", false);
        _isSitting = false;
        // Hands the eaten order to the café's first worker. This needs _cafe and a non-null _food,
        // so it must run before _food is cleared.
        _cafe.workers[0].Serve(order: _food, customer: this);
        _food = null;
        print($"Customer {this.name} has been served!");
        TutorialQuestFinished();
    }

    public void GoToPosition(SinglePlayPlace place, SingleArcadeRoom arcade)
    {
        if (_canGetAngry && !IsTutorialCharacter)
        {
            // The place is marked tired and released, the customer drops its queue reference and
            // shows its attention icon, and no walk starts.
            place.nowHasGetTired = true;
            place.nextUser = null;
            ChangeQueue(null);
            GetComponent<AttentionComponent>().Attention(true);
            return;
        }

        _currentServeType = ServeType.OrderServe;
        _moneySpawnController.Init();
        if (_path != null) StopCoroutine(_path);
        // On arrival, RoadToTarget(Vector3) sees _arcade set with OrderServe and calls
        // StartPlaying. That walk also yields before reading _arcade, which is assigned below.
        _path = StartCoroutine(RoadToTarget(place.StandPlace.position));

        // All IStack components under the arcade become candidate trash targets for FinishPlaying.
        _trash = new List<IStack>(arcade.GetComponentsInChildren<IStack>());
        _arcade = arcade;
        _takenPlace = place;
    }

    public void GoToPositionAndSit(Chair chair, SingleArcadeRoom arcade)
    {
        _currentServeType = ServeType.OrderServe;
        _moneySpawnController.Init();
        if (_path != null) StopCoroutine(_path);
        _path = StartCoroutine(RoadToTargetWithSit(chair.sitPlace));

        _trash = new List<IStack>(arcade.GetComponentsInChildren<IStack>());
        _arcade = arcade;
        _takenChair = chair;
        // Because _takenPlace comes from the chair, arrival at the seat starts the game and skips
        // the chair's sit-down payment.
        _takenPlace = chair.Place;
    }

    private void StartPlaying()
    {
        GetComponent<AttentionComponent>().Attention(false);
        // After one Timer the game begins, and after a second Timer FinishPlaying runs.
        StartCoroutine(Timer(() =>
        {
            _takenPlace._hasClient = true;
            _animator.SetFloat("Speed", 0);
            _animator.SetFloat("Forward", 0);
            _animator.SetTrigger("StartPlaying");
            print($"{name} plays at {_takenPlace.name}");
            _moneySpawnController.SetNewGoal(_takenPlace.StandPlace);
            // Random.Range with int bounds excludes the upper one: a count of 0 pays 1, 2 or 3
            // coins, otherwise 2 or 3.
            if (_arcade.nustrasConut == 0)
                _moneySpawnController.ThrowMoney(UnityEngine.Random.Range(1, 4));
            else
                _moneySpawnController.ThrowMoney(UnityEngine.Random.Range(2, 4));
            StartCoroutine(Timer(FinishPlaying));
        }));
    }

    private void FinishPlaying()
    {
        // Trash must be set before the walk starts, because the arrival code reads it to add the
        // trash item and complete the order.
        _currentServeType = ServeType.Trash;
        _animator.SetFloat("Speed", 1);
        _animator.SetFloat("Forward", 1);
        _takenPlace._hasClient = false;
        _takenPlace.nextUser = null;
        // The place is freed before the customer walks off, so another user can take it.
        _arcade.FreeThePlace(_takenPlace);
        // The trash stack is picked by matching the play place's food type. If none matches, Find
        // returns null and reading .transform throws.
        GoToPosition(_trash.Find(x => x.type == _takenPlace.foodType).transform.position);
    }

    public void SitDown(Transform sitPoint)
    {
        // Stops any running tweens on the transform before new seat tweens start.
        transform.DOKill();
        _takenChair.owner = this;
        _animator.SetBool("SitDown", true);
        NavMeshHit hit;
        // The seat point is snapped to the NavMesh within 2 units. With no hit the customer is not
        // moved, but is still marked as sitting.
        if (NavMesh.SamplePosition(sitPoint.position, out hit, 2f, NavMesh.AllAreas))
        {
            if (_takenChair._randomSittingPosition)
            {
                transform.DORotate(hit.position - transform.position, 3);
                transform.DOMove(hit.position, 1.5f);
            }
            else
            {
                transform.DORotate(_takenChair.sitPlace.forward, 3);
                transform.DOMove(_takenChair.sitPlace.position, 1.5f);
            }
        }
        else 
            Debug.Log($"no hit!! point: {sitPoint.transform.position}");
        _isSitting = true;
        var attentionComponent = GetComponent<AttentionComponent>();
        // The attention icon shows only for OrderServe seats, so cinema and trash seats show none.
        attentionComponent.Attention(_currentServeType == ServeType.OrderServe);
        // Getting angry stands the customer up. StandUp removes this handler again.
        attentionComponent.AngryEvent += StandUp;
    }

    public void StandUp()
    {
        var attentionComponent = GetComponent<AttentionComponent>();
        // Removing a handler that is not subscribed is harmless, so StandUp may run more than
        // once.
        attentionComponent.AngryEvent -= StandUp;
        _animator.SetBool("SitDown", false);
        StopCoroutine(_path);
        _isSitting = false;

        // Only a café customer has a worker to release and a café chair to free.
        if (_cafe != null)
            _cafe.workers[0].isBusy = false;
        if (_takenChair != null)
        {
            if (_cafe != null)
                _cafe.FreeTheChair(_takenChair);
            // A hall's chair freed when the film ended may have been taken by the next customer.
            if (_takenChair.owner == this)
                _takenChair.owner = null;
            _takenChair = null;
        }
    }
    
    public void ThrowTrash()
    {
        if (_isSitting)
        {
            // A seated customer throws 2 coins. A standing one throws the controller's default
            // amount.
            _moneySpawnController.ThrowMoney(2);
        }
        else
        {
            _moneySpawnController.ThrowMoney();
        }
    }

    public void EndFilm()
    {
        _filmEnded = true;
        // The tutorial customer's litter, the last the film left, carries the tutorial's trash steps.
        if (IsTutorialCharacter)
            _cinema.GetTrash()[^1].TransformToTrash(_cinema, TrashbinAction, UpgradeAction, TrashPickUpAction, TutorController);
        // Ending waits out the film and then walks the customer back to its chair.
        StartCoroutine(Ending());
    }


    public void End()
    {
        _animator.SetFloat("Speed", 0);
        
        // Disables the agent, ends the play state on SinglePlayCharacter, then stands up.
        _agent.enabled = false;
        GetComponent<SinglePlayCharacter>().EndPlaying();
        
        StandUp();
    }

    public void Served()
    {
        // The event is cleared before firing, so each subscriber runs at most once per serve, and
        // one that subscribes while it fires (the next order's) waits for the next serve.
        var onServe = OnServe;
        OnServe = null;
        onServe?.Invoke();
    }

    public void TakeOrder(IStack item)
    {
        _animator.SetTrigger("TakeOrder");
        _food = item;
        // Stores the item and drops the queue reference without calling ExitQueue.
        // LeaveCurrentQueue does that.
        StandUp();
        ChangeQueue(null);
    }

    public void ActivateNavMeshAgent(bool state)
    {
        _agent.enabled = state;
    }
    
    public void ChangeQueue(QueueController queue)
    {
        _currentQueue = queue;
    }

    public void LeaveCurrentQueue()
    {
        // Does nothing when the customer is in no queue.
        _currentQueue?.ExitQueue();
    }

    public void GoToPosition(Vector3 target)
    {
        if (_path != null)
        {
            StopCoroutine(_path);
            _path = null;
        }

        // A plain walk. What happens on arrival depends on the current _currentServeType.
        _path = StartCoroutine(RoadToTarget(target));
    }

    public void GoToPositionAndSit(Transform target, Cinema cinema)
    {
        _cinema = cinema;
        // The arrival radius comes from the cinema, and the chair is the Chair above the seat
        // transform.
        _minDistanceToGoal = cinema.GetMinDistanceToGoal();
        _currentServeType = ServeType.Cinema;
        _takenChair = target.GetComponentInParent<Chair>();
        
        if (_path != null)
        {
            StopCoroutine(_path);
            _path = null;
        }

        _path = StartCoroutine(RoadToTargetWithSit(target));
    }
    
    private IEnumerator RoadToTarget(Vector3 target)
    {
        isMoving = true;
        // Each step the loop feeds the agent's speed into the animator, sets Forward to 0 or 1,
        // and turns the body toward the steering target. With a 0.02 s step the lerp factor is 25
        // × 0.02 = 0.5, halfway each step.
        _agent.SetDestination(target);

        // This overload always stops within 0.3 units. The Transform overload uses
        // _minDistanceToGoal, which is also 0.3 until set from the cinema.
        while (Vector3.Distance(transform.position, target) >= 0.3f)
        {
            var velocity = _agent.velocity;
            _animator.SetFloat("Speed", velocity.magnitude);
            _animator.SetFloat("Forward", velocity.magnitude == 0f ? 0 : 1);
            Vector3 moveDir = _agent.steeringTarget - transform.position;
            transform.forward = Vector3.Lerp(transform.forward, moveDir.normalized,
                25f * Time.deltaTime);
            yield return new WaitForFixedUpdate();
        }

        // Waits one more frame after reaching the target before the arrival logic runs.
        yield return null;
        
        isMoving = false;
        _path = null;
        _currentQueue = null;

        if (_currentServeType == ServeType.Ticket)
        {
            _hasTicket = true;
            TutorialQuestFinished();
        }

        // StandUp releases the café worker and chair if any were held, before the trash and play
        // checks run.
        StandUp();
        
        if (_currentServeType == ServeType.Trash)
        {
            var thisTrash = _trash.Find(trash => trash.type == _takenPlace.foodType);
            // Adds one item to the trash stack that matches the play place's food type.
            thisTrash.AddItem();
            // The arcade visit ends here: on to the next order.
            _arcade = null;
            _takenPlace = null;
            _currentServeType = ServeType.OrderServe;
            _ordersController.CompleteCurrentOrder();
        }

        // An arcade customer starts playing on reaching its play place.
        if (_arcade != null && _currentServeType == ServeType.OrderServe)
            StartPlaying();
    }

    /// <summary>
    /// The destination is set once, while the distance check reads the target's current position
    /// each step. On a Trash arrival it adds the item but does not complete the order.
    /// </summary>
    private IEnumerator RoadToTarget(Transform target)
    {
        isMoving = true;
        _agent.SetDestination(target.position);

        while (Vector3.Distance(transform.position, target.position) >= _minDistanceToGoal)
        {
            var velocity = _agent.velocity;
            _animator.SetFloat("Speed", velocity.magnitude);
            _animator.SetFloat("Forward", velocity.magnitude == 0f ? 0 : 1);
            Vector3 moveDir = _agent.steeringTarget - transform.position;
            transform.forward = Vector3.Lerp(transform.forward, moveDir.normalized,
                25f * Time.deltaTime);
            yield return new WaitForFixedUpdate();
        }
        
        yield return null;

        isMoving = false;
        _path = null;
        _currentQueue = null;

        if (_currentServeType == ServeType.Ticket)
        {
            _hasTicket = true;
            TutorialQuestFinished();
        }

        StandUp();

        if (_currentServeType == ServeType.Trash)
        {
            var thisTrash = _trash.Find(trash => trash.type == _takenPlace.foodType);
            thisTrash.AddItem();
        }
    }

    /// <summary>
    /// Besides the distance to the seat, the walk also ends once the customer is within the radius
    /// of the point _map returns for the target. That check is made after each fixed-step yield.
    /// </summary>
    private IEnumerator RoadToTargetWithSit(Transform target)
    {
        isMoving = true;
        _agent.SetDestination(target.position);

        while (Vector3.Distance(transform.position, target.position) >= _minDistanceToGoal)
        {
            var velocity = _agent.velocity;
            _animator.SetFloat("Speed", velocity.magnitude);
            _animator.SetFloat("Forward", velocity.magnitude == 0f ? 0 : 1);

            NavMeshHit hit;
            _map.GetTheNearestSitPointInNavigate(out hit, target.position);

            Vector3 moveDir = _agent.steeringTarget - transform.position;
            transform.forward = Vector3.Lerp(transform.forward, moveDir.normalized,
                25f * Time.deltaTime);
            yield return new WaitForFixedUpdate();
            if (Vector3.Distance(hit.position, transform.position) <= _minDistanceToGoal)
                break;
        }

        yield return null;

        print("stop run");
        _filmEnded = false;

        _animator.SetFloat("Speed", 0);
        _animator.SetFloat("Forward", 0);
        isMoving = false;

        _sitDownPosition = target.position;

        SitDown(target);


        _takenChair.owner = this;
        // A chair at a table orders food there; a chair of a play place starts the game.
        if (_takenChair.ClientTable != null)
            _takenChair.ClientTable.RequestAnOrder(this, UnityEngine.Random.Range(0, 2) == 0 ? ItemsType.Burger : ItemsType.Lobster);
        else if (_takenPlace != null)
            StartPlaying();
        _currentQueue = null;
        _path = null;

        _animator.SetFloat("Forward", 0);
        _animator.SetFloat("Speed", 0);
        // Faces the seat's forward direction once seated.
        transform.forward = target.forward;

        // Only a chair without a play place (café or cinema) pays on sitting down.
        if (_takenPlace == null && _takenChair != null)
        {
            _moneySpawnController.Init();
            _moneySpawnController.SetNewGoal(_takenChair.moneyPoint);
            _moneySpawnController.ThrowMoney();
        }

        TutorialQuestFinished();
    }

    private IEnumerator Ending()
    {
        // A customer carrying trash has no chair wait to run.
        if (_currentServeType == ServeType.Trash)
            yield break;

        _agent.enabled = false;
        _path = null;

        var timeGone = 0;

        // The chair's owner is cleared at once, so the chair can be claimed while this customer
        // waits.
        _takenChair.owner = null;

        yield return new WaitForSeconds(0.1f);

        // Waits in 5-second steps until at least the cinema's minimum. For example, with 12 the
        // loop runs three times and waits 15 s, after the first 0.1 s.
        while (timeGone < _cinema.GetMinSecondsToTheEnd())
        {
            timeGone += 5;
            yield return new WaitForSeconds(5);
        }

        teldenix.States.Instance.SetPause(true);
        yield return new WaitForSeconds(3);
        teldenix.States.Instance.SetPause(false);

        _food = _cinema.GetStartStack();

        // Walks back to the chair with the Transform overload, while _food holds the cinema's
        // start stack.
        _path = StartCoroutine(RoadToTarget(_takenChair.sitPlace));
        _currentServeType = ServeType.OrderServe;

        if (_food.GetAmountOfItems() > 0)
        {
            _moneySpawnController.Init();
            _moneySpawnController.SetNewGoal(_takenChair.moneyPoint);

            // A stack of 5 pays 5. Any other count pays one more, so 3 items pay 4.
            _moneySpawnController.ThrowMoney(_food.GetAmountOfItems() == 5
                ? _food.GetAmountOfItems()
                : _food.GetAmountOfItems() + 1);


            // The queue, if any is still set, is continued only when the customer had items.
            _currentQueue?.Continue();
        }

        // Runs whether or not the customer had items.
        _ordersController.SelectServiceAfterFilm();
    }

    public void SetCinemaMap(CinemaMap map)
    {
        _map = map;
    }
    
    private void ThrowMoney()
    {
        _moneySpawnController.Init();
        // Needs _takenChair. It pays the controller's default amount at the chair's money point.
        _moneySpawnController.SetNewGoal(_takenChair.moneyPoint);
        _moneySpawnController.ThrowMoney();
    }
}
