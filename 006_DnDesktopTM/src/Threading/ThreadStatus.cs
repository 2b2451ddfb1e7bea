namespace DnDesktopTM.Threading
{
    /// <summary>
    /// NA: the thread has not run yet; Running; Stopped: it has ended and is not started again.
    /// </summary>
    public enum ThreadStatus
    {
        NA,
        Running,
        Stopped
    }
}
