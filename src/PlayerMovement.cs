/*
 * Moves the player's rigidbody on each physics step from the vector stored by Move, easing the
 * animator's Speed so that walking ramps up over about a second. A rewarded ride started by
 * StartRewardedMovement takes over until its timer runs out. During the ride the player is carried
 * along -X at _rewardedSpeed, and input only turns the model. OnPlayerStopped fires when walking
 * stops and when the ride times out. Speed can be set, raised by upgrades or doubled for a while,
 * and switching the joystick off also clears the stored input.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class PlayerMovement : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so with several instances the last one to wake is kept.
    /// </summary>
    public static PlayerMovement _instance;

    [SerializeField] private Joystick _input;

    [HideInInspector] public Vector3 movement;
    [SerializeField] private float _speed;
    [SerializeField] private float _rewardedSpeed;
    [SerializeField] private int _rotationSpeed;
    [SerializeField] private float _boostDuration;

    [SerializeField] private GameObject _howerboardModel;
    [SerializeField] private GameObject _jetpackModel;
    
    [SerializeField] private Transform _modelTransform;
    
    private UIController _uiController;
    private Animator _animator;
    private Rigidbody _rigidBody;

    private RewardedType _currentRewardedType;

    private float _acceleration;
    private float _currentAcceleration;

    private float _rewardedTimer;
    private float _maxRewardedTimer;
    private bool _useRewarded;
    
    public event Action OnPlayerStopped;

    public bool IsMoving { get; private set; }
    
    [SerializeField] private List<Rigidbody> _ragdollRigidbodies;
    private List<Collider> _ragdollColliders;
    private List<string> _ragdollNames;
    
    private void Awake()
    {
        _instance = this;
        _rigidBody = GetComponent<Rigidbody>();
        _animator = GetComponentInChildren<Animator>();
    }

    private void FixedUpdate()
    {
        if (_useRewarded == true)
        {
            // Inside FixedUpdate, Time.deltaTime reads the fixed step, so the timer counts seconds
            // of play.
            _rewardedTimer += Time.deltaTime;
            
            _animator.SetFloat("Speed", 20);
            
            // Position ignores input during a ride; only the model turns to face the joystick
            // direction.
            _rigidBody.MovePosition(_rigidBody.position + new Vector3(-1, 0f, 0f) * (_rewardedSpeed * Time.deltaTime));
            
            if (movement.normalized.sqrMagnitude != 0)
            {
                _modelTransform.rotation = Quaternion.LookRotation(-movement.normalized, Vector3.up);
            }

            // The ride ends once the timer reaches the length given to StartRewardedMovement.
            if (_rewardedTimer >= _maxRewardedTimer)
            {
                _jetpackModel.SetActive(false);
                _howerboardModel.SetActive(false);
                _useRewarded = false;
                _rewardedTimer = 0;
                _rigidBody.mass = 5f;
                _acceleration = 0;
                OnPlayerStopped?.Invoke();
            }

            return;
        }

        if (movement.normalized.sqrMagnitude != 0)
        {
            if (IsMoving == false)
            {
                IsMoving = true;
            }
        }

        // The IsMoving guard makes OnPlayerStopped fire once per stop rather than on every idle
        // step.
        if (IsMoving == true && movement.z == 0 && movement.x == 0)
        {
            _animator.SetFloat("Speed", 0);

            IsMoving = false;
            _acceleration = 0;
            _currentAcceleration = 0;
            OnPlayerStopped?.Invoke();
        }

        if (IsMoving)
        {
            // The easing scales this by 10, so at a 0.02 s step the value climbs 0.4 per step and
            // reaches 20 after 50 steps, which is one second.
            _acceleration = 2f;
        }
        
        // Eases the animation speed toward 20 while moving; a stop has already set it to 0.
        _currentAcceleration = Mathf.MoveTowards(_currentAcceleration, IsMoving ? 20 : 0, _acceleration  *Time.deltaTime * (IsMoving == true ? 10f : 100f));
        
        _animator.SetFloat("Speed", _currentAcceleration);
        
        if (movement.normalized.sqrMagnitude != 0)
        {
            _modelTransform.rotation = Quaternion.LookRotation(-movement.normalized, Vector3.up);
            // Move negated x and z, so subtracting here moves along the joystick's own direction.
            // The step scales with _currentAcceleration/10, which is 2 at full speed: _speed 3
            // with a 0.02 s step and unit input moves 0.12 units.
            _rigidBody.MovePosition(_rigidBody.position - movement * (_speed * (_currentAcceleration/10) * Time.deltaTime));
        }
    }

    private void DisActivateRagdoll()
    {
        _animator.enabled = true;
        
        foreach (var collider in _ragdollColliders)
        {
            collider.enabled = false;
        }
        
        foreach (var ragdollRigidbody in _ragdollRigidbodies)
        {
            ragdollRigidbody.isKinematic = true;
        }
    }

    private void ActivateRagdoll()
    {
        _animator.enabled = false;
        
        foreach (var collider in _ragdollColliders)
        {
            collider.enabled = true;
        }
        
        foreach (var ragdollRigidbody in _ragdollRigidbodies)
        {
            ragdollRigidbody.isKinematic = false;
            
            int amount = Random.Range(0, 2);

            if (amount == 1)
            {
                ragdollRigidbody.AddForce(new Vector3(Random.Range(0, 20), Random.Range(10, 100), Random.Range(0, 20)), ForceMode.Impulse);
            }
        }
    }
    
    /// <summary>
    /// Flips x and z so that FixedUpdate's subtraction and its negated look direction both come out
    /// along the input.
    /// </summary>
    public void Move(Vector3 movementDirection)
    {
        movement = movementDirection;

        movement.x *= -1;
        movement.z *= -1;
    }

    private void ChangeAcceleration(float amount)
    {
        _acceleration += amount;

        _acceleration = Mathf.Clamp(_acceleration, 0f, 10f);
    }

    public void DisableJoystick()
    {
        JoyStickInteractable(false);
    }

    public void EnableJoystick()
    {
        JoyStickInteractable(true);
    }

    public void JoyStickVisible(bool state)
    {
        _input.ControllingByTouch = state;
    }
    
    /// <summary>
    /// Clearing movement lets the next physics step take the stop branch if the player was walking.
    /// </summary>
    private void JoyStickInteractable(bool state)
    {
        JoyStickVisible(state);

        movement = Vector3.zero;
        _animator.SetFloat("Speed", 0);
    }
    
    public void ChangeSpeed(float speed)
    {
        _speed = speed;
    }

    /// <summary>
    /// Doubles the walking speed for _boostDuration seconds.
    /// </summary>
    public void BoostSpeedX2()
    {
        // The end halves whatever _speed is at that time, so 4 doubled to 8, then set to 5 by
        // ChangeSpeed, ends at 2.5.
        _speed *= 2;
        Invoke(nameof(EndBoostSpeedX2), _boostDuration);
    }

    private void EndBoostSpeedX2() => _speed /= 2;

    /// <summary>
    /// The trash offer's reward: the wallet's x2 money runs for _boostDuration seconds.
    /// </summary>
    public void BoostX2Trash()
    {
        GameController.GetPlayerWallet().StartMultiplier();
        Invoke(nameof(EndBoostX2Trash), _boostDuration);
    }

    private void EndBoostX2Trash() => GameController.GetPlayerWallet().EndMultiplier();

    public void OfferTrashOffer() => BoostX2Trash();

    /// <summary>
    /// type is not used; every upgrade adds force to the walking speed.
    /// </summary>
    public void Upgrade(float force, UpgradeType type)
    {
        ChangeSpeed(_speed + force);
    }

    public void StartRewardedMovement(float rewardedSpeedLenght, SingleReward reward)
    {
        _currentRewardedType = reward.Type;
        _maxRewardedTimer = rewardedSpeedLenght;
        _rewardedTimer = 0;
        // Only the model matching the reward type is shown, and any other type shows neither
        // model.
        _jetpackModel.SetActive(reward.Type == RewardedType.Jetpack);
        _howerboardModel.SetActive(reward.Type == RewardedType.Howerboard);
        _useRewarded = true;
    }
    
    /// <summary>
    /// Unlike the timed end, this leaves the ride models as they are and raises no OnPlayerStopped.
    /// </summary>
    public void StopRewardedMovement()
    {
        _useRewarded = false;
        _rewardedTimer = 0;
        _rigidBody.mass = 5f;
        _acceleration = 0f;
    }

    public bool HasRewarded()
    {
        return _useRewarded;
    }

    public RewardedType GetRewardedType()
    {
        return _currentRewardedType;
    }
}
