namespace GarraRa.Threading
{
    #region IWorker
    /// <summary>
    ///   Provides a common interface for all worker threads which perform tasks that
    ///   are likely to freeze the user interface. All tasks are supposed to run in background.
    /// </summary>
    public interface IWorker
    {
        object SyncRoot { get; }

        bool IsBusy { get; }
        string CurrentStateText { get; }
        float? CurrentProgress { get; }

        void Cancel();
    }
    #endregion
}
