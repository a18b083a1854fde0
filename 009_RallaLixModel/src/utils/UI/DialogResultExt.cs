/*
 * Pairs a standard WinForms DialogResult with an extra typed result R, so a window's Show can
 * report both how the window was closed and a value it produced.
 */
using System;
using System.Windows.Forms;

namespace RallaLix.Model.utils.UI
{
    public class DialogResultExt<R>: IDialogResultExt
    {
        protected DialogResult dialogResult;
        protected R extendedResult;

        public DialogResultExt()
        {
            // The parameterless form starts at None and leaves extendedResult at default(R);
            // SafetyWindowShower returns an instance like this as the immediate result of an
            // asynchronous show.
            dialogResult = DialogResult.None;
        }

        public DialogResultExt(DialogResult DialogResult, R ExtendedResult)
        {
            dialogResult = DialogResult;
            extendedResult = ExtendedResult;
        }

        #region IDialogResultExt Members

        public DialogResult DialogResult
        {
            get
            {
                return dialogResult;
            }
            set
            {
                dialogResult = value; ;
            }
        }

        public R ExtendedResult
        {
            get
            {
                return extendedResult;
            }
            set
            {
                extendedResult = value;
            }
        }

        /// <summary>
        /// Compares only the DialogResult part with a plain DialogResult and returns false when st1
        /// is null, so != then returns true.
        /// </summary>
        public static bool operator ==(DialogResultExt<R> st1,DialogResult st2)
        {
            if (((Object)st1 == null) || ((Object)st2 == null))
                return false;

            return (st1.DialogResult == st2);
        }

        public static bool operator !=(DialogResultExt<R> st1, DialogResult st2)
        {
            return !(st1 == st2);
        }

        #endregion
    }
}
