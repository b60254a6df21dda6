/*
 * Carries stream flags and a publishing-point name, written to a DataBuffer as an int and then a
 * string.
 */
namespace FrameWork
{
    public class PrepareStreaming
    {
        public int m_dwFlags;
        public string m_strPubPoint;

        public void WriteToDataBuffer(DataBuffer rBuf) 
        {
            rBuf.WriteInt(m_dwFlags);
            rBuf.WriteString(m_strPubPoint);
        }
    }
}
