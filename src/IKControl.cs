/*
 * Pins both avatar hands to two target transforms during the animator's IK pass, switched on and
 * off by ikActive.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class IKControl : MonoBehaviour
{
    protected Animator animator;

    public bool ikActive = false;
    public Transform leftHandObj = null;
    public Transform rightHandObj = null;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Only the sign matters: any weight above 0, such as 0.3, turns IK fully on, because the goals
    /// are always set with weight 1.
    /// </summary>
    public void SetWeight(float weight)
    {
        ikActive = weight > 0;
    }

    /// <summary>
    /// The left hand reaches for the first place and the right hand for the last one.
    /// </summary>
    public void SetPositions(System.Collections.Generic.List<IWorkerPlace> places)
    {
        // An empty list throws here, and a single place gives both hands the same target.
        leftHandObj = places[0].gameObject.transform;
        rightHandObj = places[places.Count - 1].gameObject.transform;
    }

    private void OnAnimatorIK()
    {
        if (animator)
        {
            if (ikActive)
            {
                // Both targets are needed; if either is missing, no IK goal is set in this pass.
                if (leftHandObj != null && rightHandObj != null)
                {
                    animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 1);
                    animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 1);  
                    animator.SetIKPosition(AvatarIKGoal.RightHand, rightHandObj.position);
                    animator.SetIKRotation(AvatarIKGoal.RightHand, rightHandObj.rotation);

                    animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1);
                    animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 1);  
                    animator.SetIKPosition(AvatarIKGoal.LeftHand, leftHandObj.position);
                    animator.SetIKRotation(AvatarIKGoal.LeftHand, leftHandObj.rotation);
                }                
            }
        }
    }
}
