namespace teldenix
{
    /// <summary>
    /// The game's state: whether it is paused. Scaled time goes on, so waits during a pause still end.
    /// </summary>
    public class States
    {
        public static States Instance { get; } = new States();

        public bool IsPaused { get; private set; }

        public void SetPause(bool isPaused)
        {
            IsPaused = isPaused;
        }
    }
}
