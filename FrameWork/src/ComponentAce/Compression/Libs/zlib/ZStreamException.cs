/*
 * Defines the exception type for zlib stream errors, an IOException carrying an optional message.
 */
using System;
namespace ComponentAce.Compression.Libs.zlib
{
    public class ZStreamException : System.IO.IOException
    {
        public ZStreamException() : base()
        {
        }

        public ZStreamException(String s) : base(s)
        {
        }
    }
}
