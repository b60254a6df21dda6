/*
 * Holds an unsigned 32-bit value beside a separate four-byte array.
 */
namespace FrameWork
{
    class union
    {
        public uint n;
        /// <summary>
        /// Each instance gets its own zeroed array; nothing shown links it to n.
        /// </summary>
        public byte[] b = new byte[4];
    }
}
