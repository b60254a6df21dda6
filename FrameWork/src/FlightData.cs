namespace FrameWork
{
	public enum LocationProgram
	{
		ProgramFollow = 1,
	}

	public class GeoCoordinates
	{
		public double m_rLat;
		public double m_rLon;

		public GeoCoordinates()
		{
		}

		public GeoCoordinates(double rLat, double rLon)
		{
			m_rLat = rLat;
			m_rLon = rLon;
		}
	}

	/// <summary>
	/// A named point on the map. Its record is the name, then latitude and longitude.
	/// </summary>
	public class MapObject : GeoCoordinates
	{
		public string m_strName = "";

		public virtual void ReadFromDataBuffer(DataBuffer rBuf)
		{
			m_strName = rBuf.ReadString();
			m_rLat = rBuf.ReadDouble();
			m_rLon = rBuf.ReadDouble();
		}
	}

	/// <summary>
	/// An aircraft (also a boat or ground vehicle): the map record, then altitude and heading.
	/// </summary>
	public class Airplane : MapObject
	{
		public double m_rAlt;
		public double m_rHeading;

		public override void ReadFromDataBuffer(DataBuffer rBuf)
		{
			base.ReadFromDataBuffer(rBuf);
			m_rAlt = rBuf.ReadDouble();
			m_rHeading = rBuf.ReadDouble();
		}
	}

	public class Airport : MapObject
	{
	}

	public class Waypoint : MapObject
	{
	}

	public class NDB : MapObject
	{
	}

	public class VOR : MapObject
	{
	}
}
