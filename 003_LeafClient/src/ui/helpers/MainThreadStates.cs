namespace LeafClient.ui.helpers
{
    /// <summary>
    /// The steps of signing in, in the order GetNextState goes through them.
    /// </summary>
    public enum StmTask
    {
        StartUp,
        loggingIn,
        NetInitializing,
        LoginToDatastore,
        Application,
        ShutDown
    }

    /// <summary>
    /// The step that failed; None while every step so far succeeded.
    /// </summary>
    public enum StmError
    {
        None,
        LoggingIn,
        NetInitializing,
        LoginToDatastore
    }

    /// <summary>
    /// The sign-in state machine: from StartUp to loggingIn, then each step leads to the next
    /// unless it recorded an error, which leads to ShutDown. Here the datastore comes right after
    /// loggingIn; subclasses change the order by overriding the GetNextState* steps.
    /// </summary>
    public class MainThreadStates
    {
        protected StmTask stmTask = StmTask.StartUp;
        protected StmError stmError = StmError.None;

        public StmTask Task
        {
            get { return stmTask; }
        }

        /// <summary>
        /// Set by the step that failed.
        /// </summary>
        public StmError Error
        {
            get { return stmError; }
            set { stmError = value; }
        }

        protected StmTask SetValue(StmTask task)
        {
            stmTask = task;
            return stmTask;
        }

        /// <summary>
        /// Moves to the next step and returns it; Application and ShutDown are final.
        /// </summary>
        public StmTask GetNextState()
        {
            switch (stmTask)
            {
                case StmTask.StartUp:
                    return SetValue(StmTask.loggingIn);
                case StmTask.loggingIn:
                    return GetNextStateloggingIn();
                case StmTask.NetInitializing:
                    return GetNextStateNetInitializing();
                case StmTask.LoginToDatastore:
                    return GetNextStateLoginToDatastore();
                default:
                    return stmTask;
            }
        }

        protected virtual StmTask GetNextStateloggingIn()
        {
            return SetValue(stmError == StmError.None ? StmTask.LoginToDatastore : StmTask.ShutDown);
        }

        protected virtual StmTask GetNextStateNetInitializing()
        {
            return SetValue(stmError == StmError.None ? StmTask.Application : StmTask.ShutDown);
        }

        protected virtual StmTask GetNextStateLoginToDatastore()
        {
            return SetValue(stmError == StmError.None ? StmTask.Application : StmTask.ShutDown);
        }
    }
}
