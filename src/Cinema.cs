/*
 * Runs one cinema room's cycle of seating, film, litter and cleanup. Customers claim chairs
 * through GetFreeSitPlace and are counted by TakePlace. Update starts the FilmGoing coroutine once
 * the seated audience has stopped moving for _waitForSits seconds. The film darkens the room,
 * makes the audience dance and then stand up, and every freed seat leaves litter. Capacity is
 * shared: litter pieces plus taken chairs may not exceed the chair count, so a seat opens again
 * only after its litter is picked up.
 */
using NaughtyAttributes;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public partial class Cinema : MonoBehaviour, IWorkerPlace
{
    public Transform WorkerPlace;
    public Transform[] TrashSpawnPoints;
    /// <summary>
    /// Prefabs for litter; AddTrash picks one at random each time.
    /// </summary>
    public IStack[] TrashPrefabs;
    /// <summary>
    /// Shown on the left side of AmountText, before the current litter count.
    /// </summary>
    public int TrashAmount;
    public Animator TipAnimator;
    public TMP_Text TipText;
    public TMP_Text AmountText;
    public MeshRenderer DarknessRenderer;

    [SerializeField] private float _filmLenght;
    [SerializeField] private float _waitForSits;
    [SerializeField] private GameObject _lightBeam;
    [SerializeField] private float _minDistanceToGoal;
    [SerializeField] private IStack _startStack;

    private Chair[] _chairs;
    private ADSController _adsController;
    private TutorialController _tutorialController;

    private List<IStack> _trashTransforms;
    private List<Customer> _activeClients;

    private bool isFilmRunning = false;

    private Vector3 _lightScale;
    private float _filmStartTime;

    /// <summary>
    /// Litter pieces spawned and not yet picked up; CanTakePlace and SetAmountText add it to
    /// _takenChairs.
    /// </summary>
    [SerializeField] private int _trashAmount = 0;
    private int _takenChairs = 0;
    private bool isWorkerPlaceTaken;
    public bool HasWorker { get { return isWorkerPlaceTaken; } set { isWorkerPlaceTaken = value; } }

    public bool _hasTutorial;
    public TutorialAction[] _tutorialActions;

    [SerializeField] private Material _copyMaterial;

    private Material _material;
    private bool _needToShowTutorial;
    private Color _materialColor;
    private float _sitsTimer;

    private void Awake()
    {
        _chairs = GetComponentsInChildren<Chair>(true);
        _adsController = FindObjectOfType<ADSController>();
        _tutorialController = FindObjectOfType<TutorialController>();

        _trashTransforms = new List<IStack>();
        _materialColor = DarknessRenderer.material.color;
        // Each cinema gets its own copy, so setting _Strength during a film leaves _copyMaterial
        // and other cinemas unchanged.
        _material = new Material(_copyMaterial);
    }

    /// <summary>
    /// The film starts once everyone who took a place sits and _waitForSits has passed with no one else coming.
    /// </summary>
    private void Update()
    {
        // Example: with _waitForSits of 3, the timer is reset on every frame in which any chair
        // owner is moving, and the film starts after 3 seconds with no one moving.
        if (isFilmRunning || _takenChairs == 0 || _chairs.Any(chair => chair.owner != null && chair.owner.isMoving))
            _sitsTimer = _waitForSits;
        else if ((_sitsTimer -= Time.deltaTime) <= 0)
            StartCoroutine(FilmGoing());
    }

    /// <summary>
    /// A chair with no owner, kept for the customer from now on.
    /// </summary>
    public Transform GetFreeSitPlace(Customer customer)
    {
        // First throws when no chair is free, so this needs a free chair to exist.
        var chair = _chairs.First(item => item.owner == null);
        chair.owner = customer;
        return chair.sitPlace;
    }

    public void ShowTip()
    {
        TipAnimator.SetBool("IsVisible", true);
        TipText.text = "Посмотрите фильм и соберите мусор после него";
    }

    public void TakePlace()
    {
        // Only counts the seat; ownership of the chair is set elsewhere, by GetFreeSitPlace or at
        // the end of FilmGoing.
        _takenChairs++;
        SetAmountText();
    }

    public void FreePlace()
    {
        _takenChairs--;
        SetAmountText();
        // Every freed place leaves one piece of litter, which keeps that seat out of CanTakePlace
        // until the litter is picked up.
        AddTrash();
    }

    public void PickUpTrash()
    {
        _trashAmount--;
        // Example: with TrashAmount 5 and two pieces left, this shows "5/2".
        AmountText.text = TrashAmount + "/" + _trashAmount;
    }

    public List<IStack> GetTrash()
    {
        return _trashTransforms;
    }

    public bool HasTrash()
    {
        return _trashTransforms.Count > 0;
    }

    public bool IsFilmRunning()
    {
        return isFilmRunning;
    }

    public float GetMinDistanceToGoal()
    {
        return _minDistanceToGoal;
    }

    /// <summary>
    /// Seconds left of the last film; zero or less once it has ended.
    /// </summary>
    public float GetMinSecondsToTheEnd()
    {
        // Example: a film started at 100 with a length of 30 gives 10 at time 120.
        return _filmStartTime + _filmLenght - Time.time;
    }

    public IStack GetStartStack()
    {
        return _startStack;
    }

    /// <summary>
    /// Leaves one random piece of litter at a random trash point of this cinema.
    /// </summary>
    private void AddTrash()
    {
        _trashAmount++;
        var trash = Instantiate(TrashPrefabs[Random.Range(0, TrashPrefabs.Length)],
            TrashSpawnPoints[Random.Range(0, TrashSpawnPoints.Length)].position, Quaternion.identity, transform);
        trash.HomeCinema = this;
        _trashTransforms.Add(trash);
    }

    public void PassSingleClient(Customer customer)
    {
        customer.AnimationController.PlayDance();
    }

    void SetAmountText()
    {
        // Skips the text while the room is full or a film runs. Example: with 6 chairs, 2 litter
        // pieces and 4 taken chairs, the text is left as it was.
        if (_trashAmount + _takenChairs >= _chairs.Length || isFilmRunning)
            return;

        AmountText.text = TrashAmount + "/" + _trashAmount;
    }

    IEnumerator FilmGoing()
    {
        // Set before the first yield, so on the next frame Update resets the timer instead of
        // starting a second film.
        isFilmRunning = true;
        _filmStartTime = Time.time;
        print($"{name}: the film starts");

        foreach (var item in _chairs)
        {
            item.IsInfinite = true;
        }

        _lightScale = _lightBeam.transform.localScale;
        DarknessRenderer.material = _material;
        DarknessRenderer.material.SetFloat("_Strength", 0);

        // This wait plus the 0.5 seconds below adds up to _filmLenght, which matches
        // GetMinSecondsToTheEnd.
        yield return new WaitForSeconds(_filmLenght - 0.5f);

        DarknessRenderer.material.SetFloat("_Strength", 1);

        // Takes the audience from this cinema's own seating.
        _activeClients = GetComponentInChildren<CinemaPlace>().GetChairCustomers();

        foreach (var item in _activeClients)
        {
            item.AnimationController.PlayDance();
        }

        yield return new WaitForSeconds(0.5f);

        isFilmRunning = false;
        foreach (var item in _chairs)
        {
            item.IsInfinite = false;
        }

        print($"{name}: the film ends");
        // The audience gets up, each leaving litter on the seats.
        foreach (var item in _activeClients)
        {
            // Lowers _takenChairs and spawns litter for each viewer; isFilmRunning is already
            // false, so SetAmountText can refresh.
            FreePlace();
            item.EndFilm();
        }

        _adsController.HasCinemaTableAds();
        SetAmountText();

        // Customers still held by an Usher when the film ends are released and seated on free
        // chairs of this cinema, each taking its place.
        var customers = FindObjectsOfType<Customer>();
        foreach (var customer in customers)
        {
            if (customer.CurrentCommonWorker != null && customer.CurrentCommonWorker is Usher)
            {
                customer.ChangeWorker(null);
                var chair = _chairs.FirstOrDefault(item => item.owner == null);
                // With no free chair, the customer stays released from the Usher but is not
                // seated.
                if (chair == null)
                    continue;
                chair.owner = customer;
                TakePlace();
                customer.SitDown(chair);
                chair.StartPlaying();
            }
        }
    }
    public bool CanTakePlace()
    {
        // Example: 8 chairs with 3 litter pieces and 5 taken chairs gives false.
        return _trashAmount + _takenChairs < _chairs.Length;
    }
}
