// Stand-in for the Feel feedbacks package (MoreMountains.Feedbacks): playing feedbacks is counted and logged, as there is no screen to shake.
using System;
using UnityEngine;

namespace MoreMountains.Feedbacks
{
    public class MMFeedbacks : MonoBehaviour
    {
        [field: NonSerialized] public int playCount { get; private set; }

        public void PlayFeedbacks()
        {
            playCount++;
            Debug.Log($"feedbacks: {name} plays");
        }
    }

    public class MMF_Player : MMFeedbacks { }
}
