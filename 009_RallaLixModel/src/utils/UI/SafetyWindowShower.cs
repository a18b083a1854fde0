/*
 * Shows a form of type T in one of three ways: on the calling thread, marshalled to the owner's UI
 * thread, or asynchronously through a delegate, and reports the outcome. Run creates a new T,
 * forwards its SafetyWindowEvent to this shower's own SafetyWindowEvent, and returns the form's
 * Show result. In the asynchronous path the caller gets an empty DialogResultExt at once, and the
 * real result arrives later through SafetyWindowClosed, which Ready raises on the callback thread.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace RallaLix.Model.utils.UI
{
    public class SafetyWindowClosedEvenArgs<T>: EventArgs where T:Form, IBaseWindow, new()
    {
        public SafetyWindowShower<T> Sender;
        public IDialogResultExt State;

        public SafetyWindowClosedEvenArgs(SafetyWindowShower<T> Sender, IDialogResultExt State)
        {
            this.Sender = Sender;
            this.State = State;
        }
    }

    public class SafetyWindowShower<T>: IDisposable where T:Form, IBaseWindow, new()
    {
        protected delegate IDialogResultExt ShowDelegate (IWin32Window oWner, TypeIcon iCon, params Object[] data);
        protected ShowDelegate show;

        /// <summary>
        /// Событие окончания работы окна
        /// </summary>
        public event SafetyWindowClosedDelegate<SafetyWindowClosedEvenArgs<T>> SafetyWindowClosed;

        public SafetyWindowShower()
        {
            // show wraps Run so the same entry point can be marshalled with Control.Invoke or
            // started with BeginInvoke.
            show = new ShowDelegate(Run);
        }

        public IDialogResultExt Show(IWin32Window oWner, TypeIcon iCon, params Object[] Data)
        {
            return Show(false, oWner, iCon, Data);
        }

        public IDialogResultExt Show(Boolean async, IWin32Window oWner, TypeIcon iCon, params Object[] data)
        {
            IDialogResultExt Result = null;
            // When the owner is a Form created on another thread, the call is marshalled
            // synchronously to that thread and the async flag is ignored.
            if (oWner != null && (Object)oWner is Form && ((Form)oWner).InvokeRequired == true)
            {
                Result = (IDialogResultExt)((Form)oWner).Invoke(show, new Object[] { oWner, iCon, data });
            }
            else
                if (async == false)
                    Result = Run(oWner, iCon, data);
                else
                    if (async == true)
                    {
                        Result = new DialogResultExt<Object>();
                        // The delegate is passed as the state object so that Ready can call
                        // EndInvoke on the same instance.
                        show.BeginInvoke(oWner, iCon, data, new AsyncCallback(Ready), show);
                    }
            return Result;
        }

        protected IDialogResultExt Run(IWin32Window oWner, TypeIcon iCon, params Object[] data)
        {
            T formWindow = new T();

            formWindow.SafetyWindowEvent += this.childe_WindowEvent;
            return formWindow.Show(oWner, iCon, data);
        }

        protected void Ready(IAsyncResult ar)
        {
            try
            {
                ShowDelegate del = (ShowDelegate)ar.AsyncState;
                // EndInvoke returns the window's result or rethrows any exception from Run. An
                // exception is caught below, and then SafetyWindowClosed is not raised.
                IDialogResultExt Result = del.EndInvoke(ar);
                ShowResult(Result);
            }
            catch (ThreadAbortException)
            { }
            catch
            { }
        }

        protected void ShowResult(IDialogResultExt result)
        {
            // Handlers run on whichever thread calls ShowResult; for asynchronous shows that is
            // the callback thread, not the owner's UI thread.
            if (SafetyWindowClosed != null)
            {
                SafetyWindowClosedEvenArgs<T> arg = new SafetyWindowClosedEvenArgs<T>(this, result);
                SafetyWindowClosed(arg);
            }
        }
        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion

        #region IBaseWIndow Members

        public event EventHandler SafetyWindowEvent;
        protected void childe_WindowEvent(Object sender, EventArgs e)
        {
            if (SafetyWindowEvent != null)
                SafetyWindowEvent(sender, e);
        }
        #endregion
    }
}
