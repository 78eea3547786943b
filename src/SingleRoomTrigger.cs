using UnityEngine;

// Token: 0x020000CE RID: 206
public class SingleRoomTrigger : MonoBehaviour
{
    // Token: 0x04000519 RID: 1305
    public CameraState State;
}
