/*
 * Declares types by name, most of them with no members. Of those that have members, BankAccount
 * alone reads from a DataBuffer, CommandManager alone keeps a growing list, and CBPoint, CBSize,
 * Pointr, Preset and UICustomControl only hold fields.
 */
using System.Collections.Generic;

namespace FrameWork
{
	// Types that the UI, media and sound code names; the platform fills them in.

	public class CBFrame
	{
		/// <summary>
		/// PaneOrientation and DockPosition have no named members, so their only values come from
		/// casts or from the default of 0.
		/// </summary>
		public enum PaneOrientation
		{
		}

		public enum DockPosition
		{
		}
	}

	public class LoginFrame : CBFrame
	{
	}

	public class CBApp
	{
	}

	public class PaneData
	{
	}

	public class MenuRoot
	{
	}

	public class SubFrame
	{
	}

	public class LayoutManager
	{
	}

	public class CommandManager
	{
		protected CBFrame m_aFrame;
		/// <summary>
		/// Commands are kept as plain objects in the order they were added, duplicates included.
		/// Nothing in this class reads them back.
		/// </summary>
		protected List<object> m_vecCommands = new List<object>();

		public CommandManager(CBFrame aFrame)
		{
			m_aFrame = aFrame;
		}

		public void AddCommand(object aCommand)
		{
			m_vecCommands.Add(aCommand);
		}
	}

	public class LogoCommand
	{
	}

	public class UICustomControl
	{
		public string m_strName;

		public UICustomControl()
		{
		}
	}

	public class UIServerStatistics
	{
	}

	public class UIEditUserData
	{
	}

	public class UIChangePassword
	{
	}

	public class UINewPassword
	{
	}

	public class UIEnterSerial
	{
	}

	public class UISubscriptionList
	{
	}

	public class UILogin
	{
	}

	public class UIInfo
	{
	}

	public class UIMap
	{
	}

	public class UILog
	{
	}

	public class UIAd
	{
	}

	public class OutputDevice
	{
	}

	public class Size
	{
	}

	public class Color
	{
	}

	public enum BankingType
	{
	}

	public class BankAccount
	{
		public string m_strOwner;
		public string m_strAccountNumber;
		public string m_strBankCode;

		/// <summary>
		/// Owner, account number, then bank code.
		/// </summary>
		public void ReadFromDataBuffer(DataBuffer aBuf)
		{
			// Reads three length-prefixed UTF-8 strings in this order, so the buffer must be
			// positioned at the owner's string.
			m_strOwner = aBuf.ReadString();
			m_strAccountNumber = aBuf.ReadString();
			m_strBankCode = aBuf.ReadString();
		}
	}

	/// <summary>
	/// Exposes indices by position: Count entries, read with the indexer.
	/// </summary>
	public interface IIndexSubset
	{
		int Count { get; }
		int this[int nIndex] { get; }
	}

	public enum MediaFrameType
	{
	}

	public class CBPoint
	{
		public short m_nX;
		public short m_nY;

		public CBPoint()
		{
		}

		public CBPoint(short nX, short nY)
		{
			m_nX = nX;
			m_nY = nY;
		}
	}

	public class CBSize
	{
		public short m_nWidth;
		public short m_nHeight;

		public CBSize()
		{
		}

		public CBSize(short nWidth, short nHeight)
		{
			m_nWidth = nWidth;
			m_nHeight = nHeight;
		}
	}

	public class Preset
	{
		public string Name;
		public ushort PatchNumber;
		public ushort Bank;
		public ushort startPresetZoneIndex;
		public ushort endPresetZoneIndex;
		public uint library;
		public uint genre;
		public uint morphology;
		public Zone[] Zones;
	}

	public class Modulator
	{
	}

	public class Generator
	{
	}

	public class Pointr
	{
		public double m_rX;
		public double m_rY;

		public Pointr(double rX, double rY)
		{
			m_rX = rX;
			m_rY = rY;
		}
	}
}
