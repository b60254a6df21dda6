/*
 * Packs a connection's quality into one 16-bit value: the high byte holds ping time in 30 ms steps
 * and the low byte holds a reconnect count. The private getters and setters read and write each
 * byte with masks, so that changing one field keeps the other. ToString and the sort value are
 * built from these getters. The index parts are fixed at zero here, so the sort order comes from
 * ping and reconnects.
 */
using System;

namespace FrameWork
{
    public class ConnectionQuality
    {
        /// <summary>
        /// Upper clamp for stored ping; (7640 + 15) / 30 = 255, so the clamped value still fits the
        /// 8-bit field.
        /// </summary>
        public int MAX_PING_MILLISECS = 7640;
        public short m_nVal {get;set;} // bits 9-16=ping time (in units of 30 milliseconds), Bits 1-8=reconnects
        private string GetNPingStr()
        {
            string str="";
            return str;
        }
        public ConnectionQuality(short s)
        {
            m_nVal = s;
        }
        public override string ToString()
        {
            string str = "";
            str = str + GetNPingTimeMilliSecs().ToString();
            str = str + "ms";
            str = str + ",r=" + GetNReconnects().ToString();
            str = str + ", i=" + GetQualityIndex().ToString();
            return str;
        }
        private int GetQualityIndex()
        {
            return GetPingIndex() + GetReconnectIndex();
        }
        private int GetPingIndex()
        {
            return 0;
        }
        private int GetReconnectIndex()
        {
            return 0;
        }
        private void AdaptToLagCentiSecs(int nAvLagCentiSecs) // in CentiSecs
        {
            if (nAvLagCentiSecs > 100)
            {
                // Weighted average of one third old ping and two thirds new lag. Lag is converted
                // from centiseconds to ms. Lags of 100 cs or less leave ping unchanged. Example:
                // old 300 ms, lag 150 cs, gives (300 + 3000) / 3 = 1100, stored as 1110 ms.
                SetNPingTimeMilliSecs(((int)GetNPingTimeMilliSecs() + 2 * (nAvLagCentiSecs * 10)) / 3);
            }
        }
        private int GetSortVal()
        {
            // Example: index 0, ping 90 ms, 25 reconnects gives 0 + 90 + 2 = 92.
            return (GetQualityIndex() * 100000) + (int)GetNPingTimeMilliSecs() + GetNReconnects() / 10;
            // variations in reconnect probability are less important than variations in ping
        }
        private int GetNReconnects()
        {
            return m_nVal & 255;
        }
        private void SetNReconnects(int n)
        {
            if (n > 0xff) n = 0xff;
            if (n < 0) n = 0;
            // Keeps the ping byte and replaces the low byte with the value clamped to 0..255.
            m_nVal = (short)((m_nVal & 0xff00) | n);
        }
        private void IncReconnects()
        {
            SetNReconnects(GetNReconnects() + 1);
        }
        private void DecReconnects()
        {
            SetNReconnects(GetNReconnects() - 1);
        }
        private UInt32 GetNPingTimeMilliSecs()
        {
            // The mask after the shift drops the sign bits that a negative short would bring in.
            return (UInt32)(((m_nVal >> 8) & 255) * 30);
        }
        private void SetNPingTimeMilliSecs(int n)
        {
            if (n > MAX_PING_MILLISECS) n = MAX_PING_MILLISECS;
            // Division binds tighter than the shift, so ((n + 15) / 30) << 8 rounds to the nearest
            // step. Example: n = 100 gives 115 / 30 = 3, read back as 90 ms.
            m_nVal = (short)((m_nVal & 255) | (n + 15) / 30 << 8); // store value to nearest 30 msecs
        }
        private void SetIsOutdatedVersion(bool b)
        {
            if (b)
                SetNPingTimeMilliSecs((int)GetNPingTimeMilliSecs() + 500);
        }
       
    }

}
