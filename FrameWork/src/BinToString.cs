/*
 * Holds small framework types and a printable codec: BinToString packs bytes six bits per
 * character, offset by 63 into '?'..'~', and unpacks them again; FPoint stores a double-precision
 * point; BankingConnection reads its fields from a DataBuffer; shortFlags sets and tests bits of a
 * short.
 */
namespace FrameWork
{	
	public class FPoint
	{
		protected double m_fX;
		protected double m_fY;

		public FPoint()
		{
		}
		
		public FPoint(FPoint rPoint)
		{
			m_fX = rPoint.m_fX;
			m_fY = rPoint.m_fY;
		}
		
		public FPoint(Point rPoint)
		{
			m_fX = rPoint.X();
			m_fY = rPoint.Y();
		}
		
		public FPoint(double fX, double fY)
		{
			m_fX = fX;
			m_fY = fY;
		}

		public double X()
		{
			return m_fX;
		}

		public double Y()
		{
			return m_fY;
		}

		public Point GetPoint()
		{
			// The casts truncate toward zero, so (2.9, -2.9) becomes (2, -2).
			return new Point((int)m_fX,(int)m_fY);
		}
	}
	
	public class BinToString : object
	{
		private const byte BASECHAR = (byte) '@'; // (64)  

		/// <summary>
		/// pBuf must be large enough for three bytes per four characters, and bits left over after
		/// the last full byte are dropped. The method returns 1 at the first character outside
		/// '?'..'~', with rBufLen left at 0.
		/// </summary>
		public int StringToByteArray(byte[] pBuf, ref int rBufLen, string rStr)
		{
			int nC = 0;
			int nFill = 0;
			byte data = 0;
			rBufLen = 0;
			for (int nIndex = 0; nIndex < rStr.Length; nIndex++)
			{
				sbyte sValue = (sbyte) rStr[nIndex];
				if ((sValue < '?') || (sValue > '~'))
				{
					return 1;
				}
				sValue = (sbyte) (sValue - 63);

				// nFill counts the bits already placed in data and cycles 0, 6, 4, 2, so four
				// characters fill exactly three bytes.
				if (nFill <= 2)
				{
					data |= (byte) (sValue << (2 - nFill));
					nFill += 6;
					if (nFill >= 8)
					{
						nFill -= 8;
						pBuf[nC++] = data;
						data = 0;
					}
				}
				else
				{	// nFill is 3,4,5,6, or 7
					nFill -= 2;
					data |= (byte) (sValue >> nFill);
					pBuf[nC++] = data; // we transfer data buffer
					data = (byte) (sValue << (8 - nFill));
				}
			}
			rBufLen = nC;

			return 0;
		}

		
		public int ByteArrayToString(byte[] pBuf, int nBufLen, ref string rStr)
		{
			if (nBufLen > 0)
			{
				int nIndex = 0;
				int nC = 0;
				int nFill = 0;
				byte[] cryptBuffer = new byte[(nBufLen * 3)];

				while (nC < nBufLen)
				{
					if (nFill <= 2)
					{
						// 62 + bits + 1 equals bits + 63, the same offset the decoder subtracts.
						cryptBuffer[nIndex++] = (byte) (62 + ((pBuf[nC] >> (2 - nFill)) & 0x3f) + 1);
						nFill += 6;
						if (nFill >= 8)
						{
							nC++;
							nFill -= 8;
						}
					}
					else
					{	// nFill is 3,4,5,6, or 7
						nFill -= 2;
						cryptBuffer[nIndex] = (byte) ((pBuf[nC] << nFill) & 0x3f);
						nC++;
						// If the input ends in the middle of a group, the missing low bits stay
						// zero, so a single byte yields two characters.
						if (nC < nBufLen)
						{
							cryptBuffer[nIndex] |= (byte) ((pBuf[nC] >> (8 - nFill)) & 0x3f);
						}
						else
						{
							nFill = 0;
						}
						cryptBuffer[nIndex++] += 63;
					}
				}
				cryptBuffer[nIndex] = 0;
				for (int n = 0; n < nIndex; n++)
				{
					// Characters are appended to whatever rStr already holds.
					rStr += (char) cryptBuffer[n];
				}
			}
			else
			{
				rStr = "";
			}

			return 0;
		}

	}
	
	public class BankingConnection
	{

		public BankingConnection()
		{
		}
		
		//
		//	parameters
		//
		
		public BankingType m_eBankingType;
		public BankAccount m_aBankAccount = new BankAccount();
		public CreditCard m_aCreditCard = new CreditCard();

		//
		//	deserializer
		//

		
		public void ReadFromDataBuffer(DataBuffer aBuf)
		{
			// Fields are read in a fixed order that must match the writer's order.
			m_eBankingType = (BankingType)aBuf.ReadInt();
			m_aBankAccount.ReadFromDataBuffer(aBuf);
			m_aCreditCard.ReadFromDataBuffer(aBuf);
		}
		
	}
	
	public class shortFlags
	{
		protected short m_sFlags;

		protected void SETFLAG(short n, bool boo)
		{
			if (boo == true)
			{
				m_sFlags |= n;
			}
			else
			{
				m_sFlags &= (short)~n;
			}
		}

		protected bool ISFLAG(short n)
		{
			// True if any bit of the mask n is set.
			return ((m_sFlags & n) == 0x0 ? false : true);
		}
	}

	public class Brush
	{
		public Brush()
		{
		}

		public Brush(Color aColor)
		{
		}
	}

}
