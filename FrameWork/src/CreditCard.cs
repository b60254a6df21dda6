/*
 * Holds a card number, check number and validity text. ReadFromDataBuffer reads them in that
 * order, then begins and ends a sized read with nothing read in between.
 */
namespace FrameWork
{
    public class CreditCard
    {
        public string m_strCardNumber;
        public string m_strCheckNumber;
        public string m_strValidThru;

        public CreditCard()
        {
        }

        public void ReadFromDataBuffer(DataBuffer aBuf) 
        {
            m_strCardNumber = aBuf.ReadString();
            m_strCheckNumber = aBuf.ReadString();
            m_strValidThru = aBuf.ReadString();

            aBuf.BeginSizedRead();
            aBuf.EndSizedRead();
        }
    }
}
