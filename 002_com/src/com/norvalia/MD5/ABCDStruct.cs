/*
 * Groups four unsigned 32-bit words, A to D, kept in declaration order by sequential layout.
 */
using System;
using System.Runtime.InteropServices;

namespace com.norvalia.MD5
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct ABCDStruct
    {
        public  UInt32 A;
        public  UInt32 B;
        public  UInt32 C;
        public  UInt32 D;
    }
}
