/*
 * Trigger that accepts any non-null collider and passes that collider to listeners as the flag.
 */
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public class HandsTrigger : TriggerObject
{
    public int ZoneNum;
    protected override bool CheckTrigger(Collider trigger, out Component flag)
    {
        flag = trigger;
        return trigger != null;
    }
}
