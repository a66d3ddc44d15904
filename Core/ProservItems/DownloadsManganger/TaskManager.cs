namespace ProservItems.DownloadsManganger
{
    public class TaskManagerStartParams
    {
        /// <summary>
        /// How many downloads run at once.
        /// </summary>
        public int m_MaxParallel = 2;
    }

    /// <summary>
    /// The downloads queue; it runs only between Start and Stop.
    /// </summary>
    public class TaskManager
    {
        public static readonly TaskManager _m = new TaskManager();
        TaskManagerStartParams m_Params;

        public bool IsStarted
        {
            get { return m_Params != null; }
        }
        public void Start(TaskManagerStartParams p)
        {
            m_Params = p;
        }
        public void Stop()
        {
            m_Params = null;
        }
    }
}
