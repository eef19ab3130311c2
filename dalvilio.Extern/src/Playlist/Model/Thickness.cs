/*
 * Value type holding four double edge values. One constructor takes left, top, right and bottom
 * separately; the other copies a single value to all four.
 */
using System;

namespace dalvilio.Extern.Playlist.Model
{
    [Serializable]
    public struct Thickness
    {
        public Thickness(double pleft, double ptop, double pright, double pbottom)
        {
            left = pleft;
            top = ptop;
            right = pright;
            bottom = pbottom;
        }

        public Thickness(double pVal)
        {
            left = pVal;
            top = pVal;
            right = pVal;
            bottom = pVal;
        }

        public double left, top, right, bottom;
    }
}
