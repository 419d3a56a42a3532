/*
 * Runs a derived class's Run on a background thread. Start creates and starts the thread under
 * SyncRoot, IsBusy tells whether that thread is still alive, and Cancel only raises a flag that
 * Run has to poll through Canceled. Run reports through the protected setters of CurrentProgress
 * and CurrentStateText, and these take SyncRoot, so readers on other threads see whole values.
 */
using System.Threading;

namespace GarraRa.Threading
{
    /// <summary>
    ///   Base of the worker threads: Start runs Run on a background thread; Run checks Canceled
    ///   and reports CurrentProgress and CurrentStateText.
    /// </summary>
    public abstract class WorkerThread : IWorker
    {
        private object m_syncRoot = new object();
        private Thread m_thread;
        private volatile bool m_canceled;
        private float? m_currentProgress;
        private string m_currentStateText;

        protected WorkerThread()
        {
        }

        protected abstract void Run();

        public void Start()
        {
            lock (SyncRoot)
            {
                m_thread = new Thread(Run);
                m_thread.IsBackground = true;
                m_thread.Start();
            }
        }

        public object SyncRoot
        {
            get { return m_syncRoot; }
        }

        public bool IsBusy
        {
            get
            {
                // Read once into a local so the null check and IsAlive test the same thread, even
                // if Start assigns a new one meanwhile.
                Thread thread = m_thread;
                return thread != null && thread.IsAlive;
            }
        }

        public bool Canceled
        {
            get { return m_canceled; }
        }

        public string CurrentStateText
        {
            get { lock (SyncRoot) return m_currentStateText; }
            protected set { lock (SyncRoot) m_currentStateText = value; }
        }

        public float? CurrentProgress
        {
            get { lock (SyncRoot) return m_currentProgress; }
            protected set { lock (SyncRoot) m_currentProgress = value; }
        }

        public void Cancel()
        {
            m_canceled = true;
        }
    }
}
