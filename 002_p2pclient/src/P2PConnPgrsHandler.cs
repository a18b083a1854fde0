/*
 * Packs eight managed callbacks and an opaque pointer into a struct matching a native layout.
 * Native connection code uses them to report a retry, a progress range, single steps, completion,
 * errors, encryption outcomes and the final connection. The constructor fills each callback slot
 * in declaration order and leaves the pointer zero.
 */
using System;
using System.Runtime.InteropServices;

namespace p2pclient
{
    //为了将托管类型按值传递给非托管代码，在此处创建的结构体必须与C++中的结构体保持一致
    public struct P2PConnPgrsHandler
    {
        public NewTry new_try;

        public ProgressMax progress_max;

        public ProgressNext progress_next;

        public ProgressDone progress_done;

        public ProgressError progress_error;

        public EncryptionNone encryption_none;

        public EncryptionError encryption_error;

        public Connected connected;

        public IntPtr data;

        /// <summary>
        /// Each delegate passed here must stay referenced from managed code for as long as native
        /// code may call it. The marshaled function pointer does not keep the delegate alive.
        /// </summary>
        public P2PConnPgrsHandler(NewTry newTry,ProgressMax prgMx, ProgressNext prgNext, ProgressDone prgDone,
            ProgressError prgError,EncryptionNone encNone,EncryptionError encError, Connected connctd)
        {
            new_try = newTry;
            progress_max = prgMx;
            progress_next = prgNext;
            progress_done = prgDone;
            progress_error = prgError;
            encryption_none = encNone;
            encryption_error = encError;
            connected = connctd;

            data = IntPtr.Zero;
        }

        //专门用于解决从非托管代码向指定托管类型的类传播回调问题
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void NewTry();

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void ProgressMax(int max);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void ProgressNext();

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void ProgressDone();

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void ProgressError(int errclass, int errcode, [MarshalAs(UnmanagedType.LPWStr)]string errstr);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void EncryptionNone();

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void EncryptionError(int errid);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void Connected();

    }
}
