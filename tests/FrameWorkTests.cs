/*
 * Unit tests that drive the FrameWork helpers directly, with no network. Most tests write fields
 * into a DataBuffer, rewind it and hand it to the reader under test, then check the fields that
 * come out and where the read position ends. The record tests rely on the writes here matching the
 * reader's field order, so changing a reader's order means changing the matching writes. The
 * language test changes static language state and the current culture, and sets both back before
 * it returns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using FrameWork;
using NAudio.Utils;
using Xunit;

namespace Tests
{
	public class FrameWorkTests
	{
		[Fact]
		public void BinToStringCarriesBytesThroughText()
		{
			BinToString aConv = new BinToString();
			string str = "";
			// The encoded text is compared as a whole. It is then decoded into an eight-byte
			// buffer, and only its first three bytes are compared.
			aConv.ByteArrayToString(new byte[] { 0xFF, 0x00, 0x7A }, 3, ref str);
			Assert.Equal("~o@y", str);
			byte[] pBuf = new byte[8];
			int nLen = 0;
			// A return of 0 is expected for text that decodes.
			Assert.Equal(0, aConv.StringToByteArray(pBuf, ref nLen, str));
			Assert.Equal(new byte[] { 0xFF, 0x00, 0x7A }, pBuf[0..3]);
			// The text "AB c" is expected to be refused with 1 and to leave the length at 0.
			Assert.Equal(1, aConv.StringToByteArray(pBuf, ref nLen, "AB c"));
			Assert.Equal(0, nLen);
		}

		[Fact]
		public void CBNationNamesImagesAndLanguages()
		{
			Assert.Equal("Germany", CBNation.GetNationStr(CBNCode.CBN_GER));
			Assert.Equal("Slovenia", CBNation.GetNationStr(CBNCode.CBN_SLO));
			Assert.Equal("Kosovo", CBNation.GetNationStr(CBNCode.CBN_KOS));
			Assert.Equal("Burkina Faso.png", CBNation.GetImage(CBNCode.CBN_BUR));
			// 149 is cast to a code that has no named member; the expected result is the fallback
			// picture name rather than an exception.
			Assert.Equal("None.png", CBNation.GetImage((CBNCode)149));
			Assert.Equal(1, new CBNation((int)CBNCode.CBN_GER).GetLanguageIDCode());
			Assert.Equal(9, new CBNation((int)CBNCode.CBN_SWE).GetLanguageIDCode());
			// The expected language is given as the enum value rather than a number, so this check
			// follows the enum if its numbering changes.
			Assert.Equal((int)CBLang.CBL_GBR, new CBNation((int)CBNCode.CBN_USA).GetLanguageIDCode());
		}

		[Fact]
		public void ConnectionQualityShowsPingAndReconnects()
		{
			// unchecked is needed because 0x8005 is above short.MaxValue; the cast keeps the bit
			// pattern, which makes a negative short with the sign bit set.
			Assert.Equal("3840ms,r=5, i=0", new ConnectionQuality(unchecked((short)0x8005)).ToString());
		}

		[Fact]
		public void AutopilotReadsItsRecordInOrder()
		{
			// b: bool, d: double, in the order of the record.
			string strLayout = "bbbbbdbdbbdbbdbddbdbdbbbbbbd";
			DataBuffer aBuf = new DataBuffer();
			// Each bool is true at odd positions and each double holds its own position, so a read
			// value shows which slot of the layout a property came from: AutopilotHeadingLockDir
			// reading 5 means the sixth field, which is the first 'd'.
			for (int i = 0; i < strLayout.Length; i++)
			{
				if (strLayout[i] == 'b') aBuf.WriteBool(i % 2 == 1);
				else aBuf.WriteDouble(i);
			}
			// Rewind sets the read position back to the start, so the reader sees the values in
			// the order they were written.
			aBuf.Rewind();
			AutoPilot aPilot = new AutoPilot();
			// This reader takes the buffer by ref, unlike the other readers in this file.
			aPilot.ReadFromDataBuffer(ref aBuf);
			Assert.True(aPilot.AutopilotMaster);
			Assert.Equal(5, aPilot.AutopilotHeadingLockDir);
			Assert.Equal(13, aPilot.AutopilotVerticalHoldVar);
			Assert.True(aPilot.AutopilotVerticalHold);
			Assert.False(aPilot.AutopilotRPMHold);
			Assert.Equal(27, aPilot.AutopilotMaxBank);
		}

		[Fact]
		public void BankingConnectionSkipsTheCardsSizedSection()
		{
			DataBuffer aBuf = new DataBuffer();
			aBuf.WriteInt(2);
			aBuf.WriteString("Owner");
			aBuf.WriteString("12345");
			aBuf.WriteString("BANK");
			aBuf.WriteString("4111");
			aBuf.WriteString("123");
			aBuf.WriteString("12/30");
			// The int 6 is expected to be read as a section size and skipped. The int 99 and the
			// short 7 after it are sized to fill it, so the read position should land exactly on
			// "after".
			aBuf.WriteInt(6);
			aBuf.WriteInt(99);
			aBuf.WriteShort(7);
			aBuf.WriteString("after");
			aBuf.Rewind();
			BankingConnection aConn = new BankingConnection();
			aConn.ReadFromDataBuffer(aBuf);
			Assert.Equal(2, (int)aConn.m_eBankingType);
			Assert.Equal("12345", aConn.m_aBankAccount.m_strAccountNumber);
			Assert.Equal("12/30", aConn.m_aCreditCard.m_strValidThru);
			Assert.Equal("after", aBuf.ReadString());
		}

		[Fact]
		public void VideoFrameReadsMediaDataThenPlacement()
		{
			DataBuffer aBuf = new DataBuffer();
			aBuf.WriteInt(1000);
			// Of the two ints after the timestamp, the second equals the number of bools that
			// follow, and all three bools are expected in m_pData.
			aBuf.WriteInt(2);
			aBuf.WriteInt(3);
			aBuf.WriteBool(true);
			aBuf.WriteBool(false);
			aBuf.WriteBool(true);
			// The four shorts are expected as start x and y, then width and height, so 20 lands in
			// m_nY and 320 in m_nWidth.
			foreach (short n in new short[] { 10, 20, 320, 240 }) aBuf.WriteShort(n);
			aBuf.Rewind();
			VideoFrame aFrame = new VideoFrame();
			aFrame.ReadFromDataBuffer(aBuf);
			Assert.Equal(1000, aFrame.m_nTimeStamp);
			Assert.Equal(new List<byte> { 1, 0, 1 }, aFrame.m_pData);
			Assert.Equal(20, aFrame.m_ptStart.m_nY);
			Assert.Equal(320, aFrame.m_szSize.m_nWidth);
		}

		[Fact]
		public void PubPointAndStreamingRecordsReadBackWhatWasWritten()
		{
			CBPubPointData aData = new CBPubPointData();
			aData.m_strServer = "server";
			aData.m_strPubPoint = "point";
			// 3725 is expected to format as "1:2:05", which is the value counted as seconds: 3600
			// + 2·60 + 5.
			aData.m_nDurationMinutes = 3725;
			// A 150-character author is written, but the read-back is expected to hold only 100
			// characters.
			aData.m_strAuthor = new string('a', 150);
			DataBuffer aBuf = new DataBuffer();
			aData.WriteToDataBuffer(aBuf);
			aBuf.Rewind();
			CBPubPointData aRead = new CBPubPointData();
			Assert.True(aRead.ReadFromDataBuffer(aBuf));
			Assert.Equal("point", aRead.m_strPubPoint);
			Assert.Equal(100, aRead.m_strAuthor.Length);
			Assert.Equal("1:2:05", aRead.GetTimeDurationStr());
			aRead.m_nDurationMinutes = 0;
			// A duration of zero is expected to give an empty string rather than a zero time.
			Assert.Equal("", aRead.GetTimeDurationStr());

			PrepareStreaming aPrepare = new PrepareStreaming();
			aPrepare.m_dwFlags = 5;
			aPrepare.m_strPubPoint = "live";
			aBuf = new DataBuffer();
			aPrepare.WriteToDataBuffer(aBuf);
			aBuf.Rewind();
			// The flags int is expected to come before the pub point string.
			Assert.Equal(5, aBuf.ReadInt());
			Assert.Equal("live", aBuf.ReadString());
		}

		[Fact]
		public void SmallHelpersKeepTheirRules()
		{
			MapPolygon aPoly = new MapPolygon();
			// The ten-value array is given with 4 and 3, and three points are expected; six values
			// remain after the first four, enough for three pairs.
			aPoly.SetPoints(new double[] { 0, 0, 0, 0, 1, 2, 3, 4, 5, 6 }, 4, 3);
			Assert.Equal(3, aPoly.GetNPoints());

			Zone aZone = new Zone();
			Assert.Equal("Zone 0 Gens:0 0 Mods:0", aZone.ToString());

			// NAudio uses 20·log10 here, so a linear 10 gives 20 dB, and 20 dB maps back to 10; a
			// precision of 9 allows for rounding.
			Assert.Equal(20, Decibels.LinearToDecibels(10), 9);
			Assert.Equal(10, Decibels.DecibelsToLinear(20), 9);

			List<int> vec = new List<int> { 1, 2, 3, 4, 5 };
			Assert.Equal(2, LinqUtil.FindIndex(vec, n => n == 3));
			Assert.Equal(-1, LinqUtil.FindIndex(new[] { 1 }, n => n == 3));
			// RemoveAll returns how many it removed, 2 for the even values, and edits the list in
			// place.
			Assert.Equal(2, LinqUtil.RemoveAll(vec, n => n % 2 == 0));
			Assert.Equal(new List<int> { 1, 3, 5 }, vec);
		}

		/// <summary>
		/// Subset maps index i to i·10, so the enumerated result shows both the order and the
		/// indexer's values.
		/// </summary>
		private class Subset : IIndexSubset
		{
			public int Count { get { return 3; } }
			public int this[int nIndex] { get { return nIndex * 10; } }
		}

		[Fact]
		public void IndexSubsetEnumeratesItsIndices()
		{
			// AsEnumerable is expected to call the indexer for 0 up to Count minus one.
			Assert.Equal(new[] { 0, 10, 20 }, new Subset().AsEnumerable());
		}

		private class Dashboard : UIDashboard
		{
			/// <summary>
			/// SetItems gets an empty body because the test only uses click dispatch.
			/// </summary>
			public override void SetItems(List<DashboardItem> vecItems)
			{
			}
		}

		[Fact]
		public void DashboardClickReachesEachHandlerUntilRemoved()
		{
			Dashboard aDashboard = new Dashboard();
			DashboardItem aItem = new DashboardItem();
			List<DashboardItem> vecClicked = new List<DashboardItem>();
			UIDashboard.ItemClickHandler aHandler = vecClicked.Add;
			// The first click comes before any handler is attached, so it must pass with an empty
			// event.
			aDashboard.OnThisItemClicked(aItem);
			aDashboard.OnItemClicked += aHandler;
			aDashboard.OnThisItemClicked(aItem);
			aDashboard.OnItemClicked -= aHandler;
			// After the handler is removed this click reaches nothing, which leaves exactly one
			// recorded item.
			aDashboard.OnThisItemClicked(aItem);
			Assert.Equal(new[] { aItem }, vecClicked);
		}

		[Fact]
		public void DataBufferKeepsAtMostMaxCharsAndSkipsSections()
		{
			DataBuffer aBuf = new DataBuffer();
			// "Zürich" is six characters but seven UTF-8 bytes, so the cut at 6 is expected to
			// count characters.
			aBuf.WriteString("Zürich airport");
			aBuf.WriteInt(4);
			aBuf.WriteInt(-1);
			aBuf.WriteString("next");
			aBuf.Rewind();
			string str = "";
			aBuf.ReadString(ref str, 256u);
			Assert.Equal("Zürich airport", str);
			aBuf.Rewind();
			// After the cut read, the position is expected to sit past the whole string, because
			// the sized section read next starts at the int 4.
			aBuf.ReadString(ref str, 6);
			Assert.Equal("Zürich", str);
			// The 4 is the section size and the -1 fills its four bytes; EndSizedRead is expected
			// to jump to "next" without reading the contents.
			aBuf.BeginSizedRead();
			aBuf.EndSizedRead();
			Assert.Equal("next", aBuf.ReadString());
		}

		[Fact]
		public void MessageFramingScramblesOnlyThePayload()
		{
			CSocketsMessage aMsg = new CSocketsMessage(SocketsMessageType.CLIENTPING, 7, 9);
			aMsg.SetIntVal(550);
			aMsg.GetPDataBuf().WriteString("plane");
			MemoryStream aStream = new MemoryStream();
			aMsg.Write(aStream, 1366997033);
			byte[] pWire = aStream.ToArray();
			// The header is expected in the clear: the length 5 + 4 at offset 0 and the receiver
			// id 9 at offset 10.
			Assert.Equal(5 + 4, BitConverter.ToInt32(pWire, 0));
			Assert.Equal(9, BitConverter.ToInt32(pWire, 10));
			// The payload text must not appear in the raw bytes, which shows the key scrambles it.
			Assert.DoesNotContain("plane", System.Text.Encoding.UTF8.GetString(pWire));

			aStream.Position = 0;
			// A SilverlightMessage is expected to parse a frame written by a plain CSocketsMessage
			// when given the same key.
			CSocketsMessage aRead = new SilverlightMessage();
			aRead.Read(aStream, 1366997033);
			Assert.Equal(SocketsMessageType.CLIENTPING, (SocketsMessageType)aRead.GetSType());
			Assert.Equal(7, aRead.GetIdSender());
			Assert.Equal(550, aRead.GetIntVal());
			Assert.Equal("plane", aRead.GetPDataBuf().ReadString());
			// The stream is at its end after one frame, so a second Read is expected to throw
			// instead of returning an empty message.
			Assert.Throws<EndOfStreamException>(() => aRead.Read(aStream, 0));
		}

		[Fact]
		public void LanguageLoadsEnglishAndLooksUpAnyCase()
		{
			Language.Set("English");
			// Lookups are expected to ignore the case of the key, and an unknown key is expected
			// to come back as the key itself.
			Assert.Equal("The server does not answer", Language.Mess("m_server_Timeout"));
			Assert.Equal("The server does not answer", Language.TildLessMess("M_SERVER_TIMEOUT"));
			Assert.Equal("M_NO_SUCH_KEY", Language.Mess("M_NO_SUCH_KEY"));

			Language.Set("Deutsch");
			// Deutsch is expected to load no entries, so lookups fall back to the key; English is
			// set again for later tests.
			Assert.Empty(Language.aDictE);
			Assert.Equal("M_LOGIN", Language.Mess("M_LOGIN"));
			Language.Set("English");

			CultureInfo aCulture = CultureInfo.CurrentCulture;
			// fr-FR is expected to pick the Francais folder, while de-CH falls back to English.
			CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
			Language.DetermineLanguage();
			Assert.Equal("Francais", Language.strDir);
			CultureInfo.CurrentCulture = new CultureInfo("de-CH");
			Language.DetermineLanguage();
			Assert.Equal("English", Language.strDir);
			CultureInfo.CurrentCulture = aCulture;
		}
	}
}
