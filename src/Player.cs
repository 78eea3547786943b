/*
 * Ties the player's parts together. The hand stack's item count switches the hand IK, and the
 * ordered item's sprite floats over the player. Animation triggers fire on request, and trigger
 * colliders start or stop building interactions and switch the camera's room view.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    [SerializeField] private Hands _hands;
    [SerializeField] private IKControl _handsIK;
    [SerializeField] private OrderSign _floatingImage;
    [SerializeField] private Sprite[] _itemsSprites;
    public Transform _character;
    
    private Rigidbody _rigidbody;
    private Animator _animator;
    private ADSController _adsController;
    private CameraFollow _cameraController;
    private TipController _tipController;

    [field: SerializeField] public Wallet wallet { get; private set; }
    [field: SerializeField] public PlayerMovement movement { get; private set; }

    public PlayerMovement GettingMotion() => movement;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
        _animator = GetComponentInChildren<Animator>();
        _adsController = FindObjectOfType<ADSController>();
        _cameraController = FindObjectOfType<CameraFollow>();
        _tipController = FindObjectOfType<TipController>();
        // Hands raise this event with the count after the pending change. IK therefore turns on
        // while the first item is being taken and turns off once the last item is removed.
        _hands.onItemsCountChange += UpdateIkState;
    }
    
    private void UpdateIkState(int count)
    {
        _handsIK.ikActive = count > 0;
    }

    /// <summary>
    /// Shows the ordered item over the player; the sprites follow the ItemsType order.
    /// </summary>
    public void ShowFloatingImage(ItemsType type)
    {
        _floatingImage.Enable();
        // The enum value is used as the array index, so _itemsSprites needs an entry for every
        // value up to type.
        _floatingImage.SetSprite(_itemsSprites[(int)type]);
    }

    public void HideFloatImage()
    {
        _floatingImage.Disable();
    }

    public void PushButtonAnimation()
    {
        _animator.SetTrigger("PushButton");
    }

    public void JumpAnimation()
    {
        _animator.SetTrigger("Jump");
    }

    private void OnTriggerEnter(Collider other)
    {
        // The building check and the room check are independent, so one collider can do both.
        if (other.gameObject.TryGetComponent<Building>(out var construction))
        {
            construction.Interact(this);
        }

        // A room's trigger turns the camera to that room's view.
        if (other.TryGetComponent<SingleRoomTrigger>(out var room))
            _cameraController.ChangeState(room.State);
    }

    private void OnTriggerExit(Collider other)
    {
        // Leaving only stops a building interaction; the camera keeps the last room view.
        if (other.gameObject.TryGetComponent<Building>(out var construction))
        {
            construction.StopInteracting();
        }
    }
}
