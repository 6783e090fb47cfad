/*
 * Angle constants, fast float sine and cosine approximations, a helper that samples a circle into
 * a Polygon, and min, max and clamp helpers. The three float trig methods share one scheme. When
 * the angle is large they first remove a whole number of turns, then evaluate a fixed polynomial
 * in the squared angle. As a result, SinCos yields exactly the values Sin and Cos return on their
 * own.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace MileDex.DalbelixMath
{
    public static class MathUtils
    {
        public const double DegToRad = 0.0174532925199432957692369076848861;
        public const double RadToDeg = 57.2957795130823208767981548141052;
        public const double TwoPi = 6.283185307179586; 
        public const double HalfPi = 1.5707963267948966;


        /// <summary>
        /// Compared with the squared angle rather than the angle, so range reduction starts once
        /// the absolute angle passes the fourth root of pi, about 1.33 radians; smaller angles go
        /// straight to the polynomial.
        /// </summary>
        private static readonly float SqrtPi = (float)Math.Sqrt(Math.PI);
        /// <summary>
        /// Float copy of TwoPi, so the reduction steps below stay in float arithmetic.
        /// </summary>
        public const float TwoPiFloat = 6.2831855f;

        /// <summary>
        /// Calculate both sine and cosine values
        /// </summary>
        /// <remarks>
        /// max error is 0.00148
        /// </remarks>
        public static void SinCos(float radians, out float sine, out float cosine)
        {
            float floatRadSquared = radians * radians;

            if (floatRadSquared > SqrtPi)
            {
                //fmod
                if (radians > 0.0)
                {
                    // Subtracts the nearest whole number of turns: for radians = 7, 7 / 6.2831855
                    // + 0.5 = 1.61 truncates to 1, leaving about 0.717. For 4 the result is about
                    // -2.283, and the negative branch below then adds zero turns, so the reduced
                    // angle ends within about half a turn of zero.
                    radians -= (int)(radians / TwoPiFloat + 0.5f) * TwoPiFloat;
                }

                if (radians < 0.0)
                {
                    // Mirror of the step above for negative input; -7 becomes about -0.717.
                    radians += (int)((-radians) / TwoPiFloat + 0.5f) * TwoPiFloat;
                }

                // Both polynomials use the square, so it must be recomputed from the reduced angle
                // or the result would belong to the unreduced one.
                floatRadSquared = radians * radians;
            }

            // Odd polynomial: radians times a nested Horner form in the square, so each higher
            // term costs one multiply and one add.
            sine = radians + radians * floatRadSquared * (-0.16666667f + floatRadSquared * (0.008333334f +
                                                        floatRadSquared * (-0.00019841270f + floatRadSquared * (0.0000027557319f +
                                                                                            floatRadSquared * -0.000000025052108f))));

            // Even polynomial in the square, starting from 1, nested the same way.
            cosine = 1f + floatRadSquared * (-0.5f + floatRadSquared * (0.0416666668f +
                                                            floatRadSquared * (-0.0013888889f + floatRadSquared * (0.0000248015880f +
                                                                                                floatRadSquared * -0.00000027557320f))));
        }

        /// <summary>
        /// Calculate sine value only
        /// </summary>
        /// <remarks>
        /// max error is 0.00148
        /// source: http://www.devmaster.net/forums/showthread.php?t=5784
        /// </remarks>
        public static float Sin(float radians)
        {
            // Same reduction and polynomial as the sine half of SinCos.
            float floatRadSquared = radians * radians;

            if (floatRadSquared > SqrtPi)
            {
                //fmod
                if (radians > 0.0)
                {
                    radians -= (int)(radians / TwoPiFloat + 0.5f) * TwoPiFloat;
                }

                if (radians < 0.0)
                {
                    radians += (int)((-radians) / TwoPiFloat + 0.5f) * TwoPiFloat;
                }

                floatRadSquared = radians * radians;
            }

            return radians + radians * floatRadSquared * (-0.16666667f + floatRadSquared * (0.008333334f +
                                                            floatRadSquared * (-0.00019841270f + floatRadSquared * (0.0000027557319f +
                                                                                                floatRadSquared * -0.000000025052108f))));
        }

        /// <summary>
        /// Calculate cosine value only
        /// </summary>
        /// <remarks>
        /// max error is 0.00148
        /// source: http://www.devmaster.net/forums/showthread.php?t=5784
        /// </remarks>
        public static float Cos(float radians)
        {
            float floatRadSquared = radians * radians;

            if (floatRadSquared > SqrtPi)
            {
                //fmod
                if (radians > 0.0)
                {
                    radians -= (int)(radians / TwoPiFloat + 0.5f) * TwoPiFloat;
                }

                if (radians < 0.0)
                {
                    radians += (int)((-radians) / TwoPiFloat + 0.5f) * TwoPiFloat;
                }

                floatRadSquared = radians * radians;
            }

            // Identical to the cosine half of SinCos.
            return 1f + floatRadSquared * (-0.5f + floatRadSquared * (0.0416666668f +
                                                        floatRadSquared * (-0.0013888889f + floatRadSquared * (0.0000248015880f +
                                                                                            floatRadSquared * -0.00000027557320f))));
        }

        /// <summary>
        /// Returns a regular polygon of segments vertices on a circle of the given radius around
        /// (x, y), the first at angle 0 and later ones stepping by 2π / segments with growing
        /// angle. With segments = 4 and radius 2.5 the vertices are near (x+2.5, y), (x, y+2.5),
        /// (x−2.5, y) and (x, y−2.5).
        /// </summary>
        public static Polygon GetPointBounds(double x, double y, double radius = 2.5, int segments = 12)
        {
            // Fewer than three points could not form a Polygon, whose constructor rejects them as
            // well.
            if (segments < 3)
                throw new NotSupportedException("call requires at least three segments");

            var points = new List<Point>(segments);

            var turnAngle = 0.0;
            var dTheta = MathUtils.TwoPi / segments;
            for (int i = 0; i < segments; i++, turnAngle += dTheta)
            {
                points.Add(new Point(x + radius * Math.Cos(turnAngle), y + radius * Math.Sin(turnAngle)));
            }

            return new Polygon(points);
        }

        public static double Min(params double[] numbers)
        {
            if (numbers.Length == 0)
            {
                return double.NaN;
            }

            // Seeded with the largest double so the first real number replaces it; NaN entries
            // never win the comparison and are skipped, so an array of only NaN yields
            // double.MaxValue.
            var min = double.MaxValue;

            foreach (var number in numbers)
            {
                if (number < min)
                {
                    min = number;
                }
            }

            return min;
        }

        public static double Max(params double[] numbers)
        {
            if (numbers.Length == 0)
            {
                return double.NaN;
            }

            // Same pattern as Min, seeded with the most negative double.
            var max = double.MinValue;

            foreach (var number in numbers)
            {
                if (number > max)
                {
                    max = number;
                }
            }

            return max;
        }

        public static double LimitRange(double value, double min, double max)
        {
            // Min is applied before Max, so min wins when the bounds are swapped: LimitRange(5,
            // 10, 0) gives Math.Min(0, 5) = 0, then Math.Max(10, 0) = 10.
            return Math.Max(min, Math.Min(max, value));
        }
        public static float LimitRange(float value, float min, float max)
        {
            return Math.Max(min, Math.Min(max, value));
        }
        public static long LimitRange(long value, long min, long max)
        {
            return Math.Max(min, Math.Min(max, value));
        }
        public static int LimitRange(int value, int min, int max)
        {
            return Math.Max(min, Math.Min(max, value));
        }


    }
}
