/*
 * Holds a GUID-shaped value for marshaling to native code.
 */
using System.Runtime.InteropServices;

namespace ValvaTec
{
    public struct Guid
    {
        public int a;
        public short b;
        public short c;
        /// <summary>
        /// Marshaled inline as exactly eight bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] d;
    }
}
