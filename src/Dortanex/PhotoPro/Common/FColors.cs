/*
 * Defines two small mutable RGB color types: FColorFloat with double channels and FColorInt with
 * int channels. Each has component-wise arithmetic operators that return a new instance and leave
 * the operands unchanged. Constructors convert in both directions, and float-to-int conversion
 * truncates toward zero, so 2.9 becomes 2. FColorFloat also gives a weighted luminance and a
 * per-channel tolerance test whose window is clamped to 0..1.
 */
using System;

namespace Dortanex.PhotoPro.Common {
    public class FColorFloat {
        public double R;
        public double G;
        public double B;

        public FColorFloat() { R = G = B = (double)0; }
        public FColorFloat( double r, double g, double b ) { R = r; G = g; B = b; }

        /// <summary>
        /// A null argument is replaced by a black FColorInt, so the result is 0,0,0 instead of an
        /// exception.
        /// </summary>
        public FColorFloat( FColorInt ci ) {
            if ( ci == null ) {
                ci = new FColorInt();
            }
            //args are right - r g b
            R = ci.R;
            G = ci.G;
            B = ci.B;
        }
        public FColorFloat( double f1 ) { R = f1; G = f1; B = f1; }

        public static FColorFloat operator *( FColorFloat n1, FColorFloat n2 ) {
            return new FColorFloat {
                R = n1.R * n2.R,
                G = n1.G * n2.G,
                B = n1.B * n2.B
            };
        }

        public static FColorFloat operator *( FColorFloat n1, double d1 ) {
            return new FColorFloat {
                R = n1.R * d1,
                G = n1.G * d1,
                B = n1.B * d1
            };
        }

        /// <summary>
        /// Dividing by a zero channel follows double rules and yields infinity or NaN rather than
        /// throwing.
        /// </summary>
        public static FColorFloat operator /( FColorFloat n1, FColorFloat n2 ) {
            return new FColorFloat {
                R = n1.R / n2.R,
                G = n1.G / n2.G,
                B = n1.B / n2.B
            };

        }
        public static FColorFloat operator /( FColorFloat n1, double d1 ) {
            return new FColorFloat {
                R = n1.R / d1,
                G = n1.G / d1,
                B = n1.B / d1
            };
        }

        public static FColorFloat operator +( FColorFloat n1, double d1 ) {
            return new FColorFloat {
                R = n1.R + d1,
                G = n1.G + d1,
                B = n1.B + d1
            };
        }

        /// <summary>
        /// The weights sum to 1.0, so a gray with equal channels returns that channel value;
        /// 0.5,0.5,0.5 gives 0.5.
        /// </summary>
        public Double Luminance() {
            return 0.3 * R + 0.55 * G + 0.15 * B;
        }

        /// <summary>
        /// Returns true only if every channel of color falls inside this color's channel plus or
        /// minus tolerance, with the window clipped to 0..1. For example, R=0.95 and tolerance 0.1
        /// give the window 0.85..1, so color.R=1.02 fails. A null color throws when its channels
        /// are read.
        /// </summary>
        public bool roundValueCompareTo( FColorFloat color, double tolerance ) {
            //use max func to avoid negative value of the md values.
            double dTmp = Math.Min( R + tolerance, 1 );
            double dmin = Math.Max( R - tolerance, 0 );
            if ( dTmp < color.R || dmin > color.R ) {
                return false;
            }
            dTmp = Math.Min( G + tolerance, 1 );
            dmin = Math.Max( G - tolerance, 0 );

            if ( dTmp < color.G || dmin > color.G ) {
                return false;
            }

            dTmp = Math.Min( B + tolerance, 1 );
            dmin = Math.Max( B - tolerance, 0 );

            if ( dTmp < color.B || dmin > color.B ) {
                return false;
            }

            return true;
        }

       
    }

  
    public class FColorInt {
        public int R;
        public int G;
        public int B;

        public FColorInt() { R = G = B = 0; }
        public FColorInt( int r, int g, int b ) { R = r; G = g; B = b; }
        public FColorInt( System.Drawing.Color c ) { R = c.R; G = c.G; B = c.B; }
        /// <summary>
        /// The cast truncates toward zero, so 3.7 gives the gray 3,3,3 and -1.5 gives -1.
        /// </summary>
        public FColorInt( double d1 ) { R = (int)d1; G = R; B = R; }

        public FColorInt( FColorFloat cf ) { R = (int)cf.R; G = (int)cf.G; B = (int)cf.B; }

        public static FColorInt operator *( FColorInt ci, int f1 ) { return new FColorInt( ci.R * f1, ci.G * f1, ci.B * f1 ); }

        /// <summary>
        /// Integer division truncates each channel, so 7/2 gives 3, and dividing by zero throws
        /// DivideByZeroException.
        /// </summary>
        public static FColorInt operator /( FColorInt ci, int f1 ) { return new FColorInt( ci.R / f1, ci.G / f1, ci.B / f1 ); }

        /// <summary>
        /// Nothing is clamped, so these operators can push channels outside the 0..255 range that
        /// System.Drawing.Color supplies.
        /// </summary>
        public static FColorInt operator -( FColorInt ci, int f1 ) { return new FColorInt( ci.R - f1, ci.G - f1, ci.B - f1 ); }

        public static FColorInt operator +( FColorInt ci, int f1 ) { return new FColorInt( ci.R + f1, ci.G + f1, ci.B + f1 ); }
    }

    
}
