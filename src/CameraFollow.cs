/*
 * Moves the camera smoothly after a target at an offset, and turns it toward a goal rotation
 * unless look-at mode is on. Awake fixes the starting offset and goal and builds three preset
 * offset and rotation pairs; ChangeState picks one pair, and FixedUpdate eases position and
 * rotation toward it each physics step. ChangeTarget and TargetPlayer change what is followed from
 * the next step on.
 */
using UnityEngine;

/// <summary>
/// Offset is aggregation between:
/// forward - business logic start point
/// left - the money wallet place 
/// right - market place
/// </summary>
public enum CameraState
{
    Forward,
    Left,
    Right
}
public class CameraFollow : MonoBehaviour
{
    /// <summary>
    /// Must be assigned before Awake, which reads its position in both branches.
    /// </summary>
    [SerializeField] public Transform _target;
    [SerializeField] private Transform _playerTarget;
    [SerializeField] private Transform _lookAtTarget;
    [SerializeField] private float _smoothSpeed;
    [SerializeField] private bool _defineOffsetOnStart;
    [SerializeField] private Vector3 _offset;
    
    private Vector3 _forwardOffset;
    private Vector3 _rightOffset;
    private Vector3 _leftOffset;

    private Quaternion _forwardRotation;
    private Quaternion _rightRotation;
    private Quaternion _leftRotation;
    
    private Vector3 _goalPosition;
    private Quaternion _goalRotation;
    private CameraState _currentState;
    [SerializeField] private bool _lookAt;
    
    private void Awake()
    {      
        if (_defineOffsetOnStart)
        {           
            // With the target at (0,0,10) and the camera at (0,5,0) the offset is (0,-5,10), so
            // the goal below is the camera's own position and it starts without moving.
            _offset = _target.position - transform.position; 
            _goalPosition = _target.position - _offset;
            _lookAtTarget = _target;
        }
        else
        {
            _goalPosition = _target.position - _offset;
        }
        
        _forwardRotation = transform.rotation;
        // The side rotations turn the forward view's yaw to three times itself, either way.
        _rightRotation = Quaternion.Euler(_forwardRotation.eulerAngles.x, _forwardRotation.eulerAngles.y*3, transform.rotation.eulerAngles.z);
        // With a forward yaw of 20 degrees the right view faces 60 and the left -60, while pitch
        // and roll stay as in the scene.
        _leftRotation = Quaternion.Euler(_forwardRotation.eulerAngles.x, -_forwardRotation.eulerAngles.y*3, transform.rotation.eulerAngles.z);
        
        // These offsets replace _offset only when ChangeState runs; until then the inspector or
        // measured offset stays in use. Like it they are target minus camera.
        _forwardOffset = new Vector3(0, -9.6f, 6.8f);
        _leftOffset = new Vector3(2.2f, -2f, 1.2f);
        _rightOffset = new Vector3(-3,-2,0.8f);
    }

    public void TargetPlayer()
    {
        ChangeTarget(_playerTarget);
    }

    public void ChangeTarget(Transform target)
    {
        _target = target;
    }

    private void SetCameraOnTarget()
    {
        transform.position = _goalPosition;
        transform.LookAt(_lookAtTarget.position);
    }

    private void FixedUpdate()
    {
        _goalPosition = _target.position - _offset;
        // Inside FixedUpdate Time.deltaTime is the fixed step, so with 0.02 and a _smoothSpeed of
        // 5 each step closes 10% of the remaining gap; a product of 1 or more snaps straight to
        // the goal, since Lerp clamps it.
        transform.position = Vector3.Lerp(transform.position, _goalPosition, Time.deltaTime * _smoothSpeed);

        // With _lookAt on, this method leaves the rotation as it is.
        if (!_lookAt)
            transform.rotation = Quaternion.Lerp(transform.rotation, _goalRotation, Time.deltaTime * _smoothSpeed);
    }

    public void ChangeState(CameraState state)
    {
        _currentState = state;
        switch (_currentState)
        {
            case CameraState.Forward:
                _offset = _forwardOffset;
                _goalRotation = _forwardRotation;
                break;
            case CameraState.Left:
                _offset = _leftOffset;
                _goalRotation = _leftRotation;                
                break;
            case CameraState.Right:
                _offset = _rightOffset;
                _goalRotation = _rightRotation;
                break;
        }
    }

    public void EnableLookAt(bool state)
    {
        _lookAt = state;
    }
}
