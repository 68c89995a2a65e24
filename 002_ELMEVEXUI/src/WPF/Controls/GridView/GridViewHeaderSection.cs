/*
 * Header strip of the grid with an orientation, which its owning collection assigns, and a
 * thickness Size that defaults to 20 and must be at least 1. Changing Size on an attached section
 * makes the grid arrange again.
 */
using System;

namespace ELMEVEX.UI.WPF.Controls.GridView
{
    public class GridViewHeaderSection : GridViewSection
    {
        private Orientation _orientation;

        public Orientation Orientation
        {
            get { return _orientation; }
            internal set
            {
                if (_orientation != value)
                {
                    _orientation = value;
                }
            }
        }

        private int _size = 20;
        public int Size
        {
            get { return _size; }
            set
            {
                if (value < 1)
                {
                    throw new System.ArgumentOutOfRangeException();
                }

                if (_size != value)
                {
                    _size = value;
                    if (GridView != null) { GridView.InvalidateArrange(); }
                }
            }
        }

    }
}
