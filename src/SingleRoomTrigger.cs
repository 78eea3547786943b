using UnityEngine;

public class SingleRoomTrigger : MonoBehaviour
{
    public CameraState State;
}
