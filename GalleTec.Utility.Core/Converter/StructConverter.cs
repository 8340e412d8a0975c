using System;
using System.Runtime.InteropServices;

namespace GalleTec.Utility.Core.Converter
{
    public static class StructConverter
    {
        /// <summary>Reads a struct with a sequential layout from the start of the bytes.</summary>
        public static T CastToStruct<T>(this byte[] data) where T : struct
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            // Bytes past the size of T are ignored, so a longer buffer reads only its leading
            // part.
            if (data.Length < Marshal.SizeOf(typeof(T))) throw new ArgumentException("Too few bytes for the structure.", nameof(data));
            // Pinning keeps the array from moving while PtrToStructure reads from its address;
            // finally frees the handle even when marshalling throws.
            var handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                return (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                handle.Free();
            }
        }
    }
}
