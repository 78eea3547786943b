using UnityEngine;

namespace teldenix
{
    public class States
    {
        public static States Instance { get; } = new States();

        public void SetPause(bool isPaused)
        {
            Time.timeScale = isPaused ? 0 : 1;
        }
    }
}
