/*
 * Writes a minidump of the current process through MiniDumpWriteDump. It can also install itself
 * as the process-wide unhandled exception filter, so a crash produces a dump file next to the
 * executable. TryDump stores its arguments in static fields, runs MakeDump on a new thread and
 * joins it, so mDumpError holds the result when TryDump returns. All of this state is static, so
 * concurrent dumps share it.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using NorvaLor;

namespace RallaLix.Model.utils
{
    public abstract class MiniDump
    {
        /// <summary>
        /// 0 after a successful write; otherwise the last Win32 error recorded by MakeDump.
        /// </summary>
        static int mDumpError;

        struct MakeDumpArgs
        {
            public string path;
            public MiniDumpType type;
        }
        static MakeDumpArgs mArgs;

        static MinidumpExceptionInfo mMei;

        /// <summary>
        /// Keeps the delegate passed to native code referenced, so it is not garbage-collected
        /// while installed as the filter.
        /// </summary>
        static UnhandledExceptionFilter s_previousFilter;

        public static void SetUnhandledExceptionFilter()
        {
            s_previousFilter = new UnhandledExceptionFilter(MiniDump.UnhandledExceptionFilter);
            Win32API.SetUnhandledExceptionFilter(s_previousFilter);
        }

        public static bool TryDump(string dmpPath, MiniDumpType dmpType, IntPtr pException)
        {
            mArgs.path = dmpPath;
            mArgs.type = dmpType;

            mMei.ThreadId = Win32API.GetCurrentThreadId();
            if (pException == IntPtr.Zero)
            {
                // With no pointer given, the exception currently being handled on this thread is
                // used, if there is one.
                mMei.ExceptionPointers = Marshal.GetExceptionPointers();
            }
            else
            {
                mMei.ExceptionPointers = pException;
            }
            
            mMei.ClientPointers = false;

            Thread t = new Thread(MakeDump);
            t.Start();
            t.Join();

            return mDumpError == 0;
        }
        
        static void MakeDump()
        {
            using (FileStream fs = new FileStream(mArgs.path, FileMode.Create))
            {
                var p = System.Diagnostics.Process.GetCurrentProcess();

                // The exception info is copied to unmanaged memory because the native call takes a
                // pointer to it. That memory is freed after the call.
                IntPtr exPtr = Marshal.AllocHGlobal(Marshal.SizeOf(mMei));
                Marshal.StructureToPtr(mMei, exPtr, false);

                // Exception info is passed only when exception pointers exist; otherwise the dump
                // is written without exception data.
                var ret = Win32API.MiniDumpWriteDump(
                    p.Handle,
                    p.Id,
                    fs.SafeFileHandle.DangerousGetHandle(),
                    mArgs.type,
                    mMei.ExceptionPointers != IntPtr.Zero ? exPtr : IntPtr.Zero,
                    IntPtr.Zero,
                    IntPtr.Zero);
                
                mDumpError = ret ? 0 : Marshal.GetLastWin32Error();
                Marshal.FreeHGlobal(exPtr);
            }
        }


        private static long UnhandledExceptionFilter(IntPtr lpTopLevelExceptionFilter)
        {
            DateTime dt = DateTime.Now;
            // The fields are not zero-padded, so a crash at 9:05:03 gives a name ending in
            // _9-5-3.dmp after the day-month-year part.
            string filepath = Path.Combine(
                Application.StartupPath,
                String.Format("{0}_{1}-{2}-{3}_{4}-{5}-{6}.dmp", 
                    ApplicationSettings.AppNameWOExt,
                    dt.Day,
                    dt.Month, 
                    dt.Year,
                    dt.Hour,
                    dt.Minute,
                    dt.Second));
            
            // The pointer the filter receives is passed on as the exception pointers.
            if (!TryDump(filepath, MiniDumpType.Normal, lpTopLevelExceptionFilter))
            {
                MessageBox.Show(String.Format("The application has encountered a problem. Failed to create dump file: {0}",filepath), "Unhandled exception");
            }
            else
            {
                MessageBox.Show(String.Format("The application has encountered a problem. The data will be stored in {0}",filepath), "Unhandled exception");
            }
            // 1 is EXCEPTION_EXECUTE_HANDLER, after which the process normally terminates.
            return 1;
        }
    }
}
