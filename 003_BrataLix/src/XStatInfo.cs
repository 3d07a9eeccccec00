/*
 * Serializable holder that pairs a PointF centroid with a double named Std; the constructor sets
 * both and either can be changed afterward.
 */
using System;
using System.Drawing;

namespace BrataLix
{
    [Serializable]
    public class XStatInfo
    {
        private PointF _centroid;
        private double _std;

        public XStatInfo(PointF p, double std)
        {
            _centroid = p;
            _std = std;
        }

        public PointF Centroid
        {
            get { return _centroid; }
            set { _centroid = value; }
        }

        public double Std
        {
            get { return _std; }
            set { _std = value; }
        }
    }
}
