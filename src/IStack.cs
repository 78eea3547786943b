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
    }

    public virtual void OnTake() {
    }
    
    public virtual void Disable() {
    }

    public void EnablePickUp() {
    }

    public void DisablePickUp() {
    }

    public bool CanPickUp() {
        return false;
    }

    /// <summary>
    /// Timed overload of DisablePickUp, separate from the parameterless one.
    /// </summary>
    public void DisablePickUp(float duration) {
    }

    private IEnumerator DisabledCorutine(float duration) {
        yield break;
    }

    public void CancelAllTweens() {
    }

    public void Disappear() {
    }

    public void RotateModel() {
    }

    public void TransformToTrash(Cinema cinema) {
    }

    /// <summary>
    /// Tutorial overload: carries the actions for the bin, upgrade and trash pickup steps along
    /// with the controller that runs them.
    /// </summary>
    public void TransformToTrash(Cinema cinema, TutorialAction TrashBinAction, TutorialAction UpgradeAction, TutorialAction TrashPickUpAction, TutorialController tutorialController) {
    }

    private void Destroy() {
    }
}
