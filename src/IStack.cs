using System.Collections;
using DG.Tweening;
using UnityEngine;

public class IStack : MonoBehaviour
{
    [SerializeField] private Collider _collider;
    [SerializeField] private Transform _modelTransform;
    public bool pivotInCenter;
    public bool pickedUp;
    public bool IsTutorialObject;
    /// <summary>
    /// Extra spacing added when stacked; 0 keeps the default spacing.
    /// </summary>
    public float stackOffset = 0;
    public ParticleSystem SparkleParticle;
    private TutorialAction _nextAction;
    [SerializeField] private Animator _animator;
    [HideInInspector] public Cinema HomeCinema;
    private TutorialController _tutorialController;

    /// <summary>
    /// Serialized through the backing field so it can be set in the Inspector but stays read-only
    /// to other code.
    /// </summary>
    [field: SerializeField] public ItemsType type { get; private set; }

    /// <summary>
    /// How many items this stack holds, e.g. the servings of an order or the pieces of trash.
    /// </summary>
    [SerializeField] private int _itemsAmount;

    public int GetAmountOfItems() => _itemsAmount;

    public void AddItem() => _itemsAmount++;

    private void Awake() {
    }

    public void SetParent(Transform parent) {
        transform.SetParent(parent);
    }

    /// <summary>
    /// Slides to a position given in the parent's space.
    /// </summary>
    public void SMove(Vector3 localPosition) {
        transform.DOMove(transform.parent.TransformPoint(localPosition), 0.2f);
    }

    public virtual void OnFromSupplytake() {
        pickedUp = true;
        DisablePickUp();
    }

    /// <summary>
    /// Picked up loose; trash leaves its cinema's count.
    /// </summary>
    public virtual void OnTake() {
        OnFromSupplytake();
        if (HomeCinema != null && HomeCinema.GetTrash().Remove(this))
            HomeCinema.PickUpTrash();
        NextTutorialStep();
    }
    
    public virtual void Disable() {
        gameObject.SetActive(false);
    }

    public void EnablePickUp() {
        _collider.enabled = true;
    }

    public void DisablePickUp() {
        _collider.enabled = false;
    }

    public bool CanPickUp() {
        return pickedUp == false && _collider.enabled;
    }

    /// <summary>
    /// A loose item goes into the player's hands that touch it.
    /// </summary>
    private void OnTriggerEnter(Collider other) {
        if (CanPickUp() && other.TryGetComponent(out Hands hands) && hands.IsPlayerHands && hands.TakeItem(this))
            OnTake();
    }

    /// <summary>
    /// Timed overload of DisablePickUp, separate from the parameterless one.
    /// </summary>
    public void DisablePickUp(float duration) {
        StartCoroutine(DisabledCorutine(duration));
    }

    private IEnumerator DisabledCorutine(float duration) {
        DisablePickUp();
        yield return new WaitForSeconds(duration);
        EnablePickUp();
    }

    public void CancelAllTweens() {
        transform.DOKill();
    }

    public void Disappear() {
        CancelAllTweens();
        NextTutorialStep();
        transform.DOScale(Vector3.zero, 0.2f).OnComplete(Destroy);
    }

    public void RotateModel() {
        _modelTransform.localRotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
    }

    /// <summary>
    /// Put down in the cinema as its trash, to be picked up again.
    /// </summary>
    public void TransformToTrash(Cinema cinema) {
        HomeCinema = cinema;
        type = ItemsType.Trash;
        pickedUp = false;
        SetParent(cinema.transform);
        EnablePickUp();
    }

    /// <summary>
    /// Tutorial overload: carries the actions for the bin, upgrade and trash pickup steps along
    /// with the controller that runs them.
    /// </summary>
    public void TransformToTrash(Cinema cinema, TutorialAction TrashBinAction, TutorialAction UpgradeAction, TutorialAction TrashPickUpAction, TutorialController tutorialController) {
        _nextAction = TrashPickUpAction;
        _tutorialController = tutorialController;
        TransformToTrash(cinema);
    }

    /// <summary>
    /// Tutorial trash finishes the tutorial's current step when picked up and when thrown away.
    /// </summary>
    private void NextTutorialStep() {
        if (_nextAction != null)
            _tutorialController.ForceNewAction();
    }

    private void Destroy() {
        Destroy(gameObject);
    }
}
