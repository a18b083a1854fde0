/*
 * Overrides two transitions of MainThreadStates, from logging in to network initialization and
 * then to datastore login, with each one moving to ShutDown whenever stmError is not None.
 */
using RallaLix.Model.utils;

namespace LeafClient.ui.helpers
{
    public class MainThreadStatesExt : MainThreadStates
    {
        protected override StmTask GetNextStateloggingIn()
        {
            if (stmError == StmError.None)
                return SetValue(StmTask.NetInitializing);  // try to connect
            else
                return SetValue(StmTask.ShutDown);
        }

        protected override StmTask GetNextStateNetInitializing()
        {
            if (stmError == StmError.None)
                return SetValue(StmTask.LoginToDatastore);  // login to network
            else
                return SetValue(StmTask.ShutDown);
        }    
    }
}
