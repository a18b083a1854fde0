/*
 * Holds three managed callbacks in a value type whose field layout matches a native struct, so
 * native adapter code receives them as stdcall function pointers when the struct is passed by
 * value.
 */
using System;
using System.Runtime.InteropServices;

namespace p2pclient
{
    //为了将托管类型按值传递给非托管代码，在此处创建的结构体必须与C++中的结构体保持一致
    public struct P2PAdapterListener
    {
        /// <summary>
        /// Fields are laid out in declaration order, so reordering or inserting one shifts every
        /// later native offset.
        /// </summary>
        public Opened opened;

        public NetworkDataChanged network_data_changed;

        public Closed closed;

        public IntPtr data;

        public P2PAdapterListener(Opened Opened,NetworkDataChanged networkDataChanged ,Closed Closed)
        {
            opened = Opened;
            network_data_changed = networkDataChanged;
            closed = Closed;
            data = IntPtr.Zero;
        }

        //专门用于解决从非托管代码向指定托管类型的类传播回调问题
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void Opened();

        /// <summary>
        /// The bool result is marshaled as a 4-byte native BOOL, and each string arrives as UTF-16
        /// text.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate bool NetworkDataChanged([MarshalAs(UnmanagedType.LPWStr)]string ip, [MarshalAs(UnmanagedType.LPWStr)]string mask, [MarshalAs(UnmanagedType.LPWStr)]string gateway, int metric);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void Closed();

    }
}
