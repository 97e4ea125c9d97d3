/*
 * Stores a size as a length along a layout orientation (Direct) and a length across it (Indirect).
 * Width and Height map onto those two fields according to the orientation: horizontal maps Width
 * to Direct, vertical maps Height to Direct. The orientation is fixed at construction, so the
 * mapping never changes.
 */
using System.Windows.Controls;

namespace LanroVik.Core {
    public class TBOrientedSize {
        private Orientation _orientation;
        private double _direct;
        private double _indirect;

        public Orientation Orientation {
            get { return this._orientation; }
        }
        public double Direct {
            get { return this._direct; }
            set { this._direct = value; }
        }
        public double Indirect {
            get { return this._indirect; }
            set { this._indirect = value; }
        }
        /// <summary>
        /// Example: a horizontal size built with width 100 and height 40 stores Direct 100 and
        /// Indirect 40; a vertical one stores Direct 40 and Indirect 100.
        /// </summary>
        public double Width {
            get {
                return (this.Orientation != Orientation.Horizontal) ? this.Indirect : this.Direct;
            }
            set {
                if (this.Orientation != Orientation.Horizontal) {
                    this.Indirect = value;
                }
                else {
                    this.Direct = value;
                }
            }
        }
        public double Height {
            get {
                return (this.Orientation == Orientation.Horizontal) ? this.Indirect : this.Direct;
            }
            set {
                if (this.Orientation == Orientation.Horizontal) {
                    this.Indirect = value;
                }
                else {
                    this.Direct = value;
                }
            }
        }

        public TBOrientedSize(Orientation orientation)
            : this(orientation, 0.0, 0.0) {
        }

        /// <summary>
        /// The fields are zeroed first, then set through the Width and Height setters, so the
        /// orientation mapping applies from the start.
        /// </summary>
        public TBOrientedSize(Orientation orientation, double width, double height) {
            this._orientation = orientation;
            this._direct = 0.0;
            this._indirect = 0.0;
            this.Width = width;
            this.Height = height;
        }
    } 
}
