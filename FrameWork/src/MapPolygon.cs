/*
 * Holds one map polygon: a type, part number, enable flag, code, bounding box and a list of points
 * built from a flat coordinate array. The bounds start as the whole globe, -90..90 latitude and
 * -180..180 longitude, until SetBoundings replaces them. SetPoints turns each coordinate pair into
 * a Pointr and adds it to the list.
 */
using System.Collections.Generic;

namespace FrameWork
{
    public class MapPolygon
    {
        // Polygon types
        public static readonly int POLY_UNDEFINED = 0;
        public static readonly int POLY_LAKE = 1;
        public static readonly int POLY_COUNTRY = 2;
        public static readonly int POLY_HIRES_COUNTRY = 3;
        public static readonly int POLY_POPAREA = 4;
        public static readonly int POLY_RIVER = 5;
        public static readonly int POLY_ROAD = 6;

        public MapPolygon()
        {
            m_rLatMin = -90;
            m_rLatMax = 90;
            m_rLonMin = -180;
            m_rLonMax = 180;
            m_bEnable = true;
            m_nPart = 0;
            m_nPoints = 0;
            m_iCode = 0;
        }

        /// <summary>
        /// Arguments come in longitude-before-latitude order and are written into the matching
        /// fields. The values are not checked, so a minimum may end up above its maximum.
        /// </summary>
        public void SetBoundings(double rMinLon, double rMinLat, double rMaxLon, double rMaxLat)
        {
            m_rLatMin = rMinLat;
            m_rLatMax = rMaxLat;
            m_rLonMin = rMinLon;
            m_rLonMax = rMaxLon;
        }

        /// <summary>
        /// Each pair holds latitude first, then longitude, so pBuffer needs at least nOffset +
        /// 2*nSize values. For example, nOffset 4 and nSize 2 reads indices 4,5 and 6,7. Points are
        /// appended, so a second call adds to the earlier points while m_nPoints holds only the
        /// latest nSize.
        /// </summary>
        public void SetPoints(double[] pBuffer, int nOffset, int nSize)
        {
             m_nPoints = nSize;

             for(int j=0; j<m_nPoints; j++)
             {
                 double rLat = pBuffer[nOffset + j * 2];
                 double rLon = pBuffer[nOffset + j * 2 + 1];

                 // make point
                 Pointr pr = new Pointr(rLon, rLat);

                 // add to list
                 m_Points.Add(pr);
             }
        }

        public void SetPart(int nPart)
        {
            m_nPart = nPart;
        }

        public int GetPart()
        {
            return m_nPart;
        }

        public void SetCode(int aCode) 
        {
            m_iCode = aCode;
        }

        public int GetCode()
        {
            return m_iCode;
        }

        public void SetEnable(bool bEnable) 
        {
            m_bEnable = bEnable;
        }

        public bool GetEnable() 
        {
            return m_bEnable;
        }

        public void SetType(int dwAttrib)
        {
            m_nType = dwAttrib;
        }

        public int GetNPoints() 
        {
            return m_nPoints;
        }

        private double m_rLatMin;
        private double m_rLatMax;
        private double m_rLonMin;
        private double m_rLonMax;
        private int m_nPart;
        private bool m_bEnable;
        private int m_iCode;
        private int m_nPoints;
        private int m_nType;
        /// <summary>
        /// The list starts empty and only SetPoints adds to it.
        /// </summary>
        private List<Pointr> m_Points = new List<Pointr>();
    }
}
