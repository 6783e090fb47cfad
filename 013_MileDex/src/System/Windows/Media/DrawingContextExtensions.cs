/*
 * Adds drawing helpers to DrawingContext for popping several pushes at once, circles, four-corner
 * rectangles, images centered on a point, lines, and glyph runs placed by their ink bounds with
 * alignment. DrawGlyphRunEnhanced builds outlined text by calling DrawGlyphRun nine times.
 * PushPixelSnappedGuidelines pushes a guideline set that the caller must pop afterwards.
 */
using VevaInterfaces;
using MileDex;
using MileDex.DalbelixMath;

namespace System.Windows.Media
{
    public static class DrawingContextExtensions
    {
        /// <summary>
        /// Pops as many times as the caller pushed, so a sequence of pushes can be undone with one
        /// call. A count of zero pops nothing.
        /// </summary>
        public static void Pop(this DrawingContext dc, int pushed)
        {
            for (int i = 0; i < pushed; i++)
            {
                dc.Pop();
            }
        }

        public static void DrawCircle(this DrawingContext dc, Brush brush, Pen pen, Point center, double radius)
            => dc.DrawEllipse(brush, pen, center, radius, radius);

        public static void DrawOrientedRectangle(this DrawingContext dc, Brush brush, Pen pen, IOrientedRect rect)
        {
            // An empty rectangle draws nothing. Otherwise its four corners come from indices 0 to
            // 3, and the closed figure also draws the edge from corner 3 back to corner 0.
            if (rect.IsEmpty) return;
            
            var start = rect[0];
            bool isStroked = pen != null;
            var segments = new LineSegment[]
            {
                new LineSegment(rect[1], isStroked),
                new LineSegment(rect[2], isStroked),
                new LineSegment(rect[3], isStroked)
            };
            var figure = new PathFigure(start, segments, true);
            var geometry = new PathGeometry(new PathFigure[] { figure });
            dc.DrawGeometry(brush, pen, geometry);
        }

        public static void DrawGlyphRun(this DrawingContext dc, Brush foreground, GlyphRun glyphRun, Point position, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left, VerticalAlignment verticalAlignment = VerticalAlignment.Top)
        {
            var inkBound = glyphRun.ComputeInkBoundingBox();
            
            // Left, Top and Stretch leave the point as given. Center moves it by half the ink
            // size, and Right or Bottom move it by the full size. Center with an ink width of 40
            // moves X left by 20.
            switch (horizontalAlignment)
            {
                case HorizontalAlignment.Center:
                    position.X -= inkBound.Width / 2.0;
                    break;
                case HorizontalAlignment.Right:
                    position.X -= inkBound.Width;
                    break;
            }

            switch (verticalAlignment)
            {
                case VerticalAlignment.Center:
                    position.Y -= inkBound.Height / 2.0;
                    break;
                case VerticalAlignment.Bottom:
                    position.Y -= inkBound.Height;
                    break;
            }

            // Subtracting the ink box origin puts the top-left of the visible ink, not the glyph
            // origin, at the adjusted point. The Pop that follows undoes this single push.
            dc.PushTransform(new TranslateTransform(position.X - inkBound.X, position.Y - inkBound.Y));
            dc.DrawGlyphRun(foreground, glyphRun);
            dc.Pop();            
        }

        public static void DrawGlyphRunEnhanced(this DrawingContext dc, SolidColorBrush foreground, GlyphRun glyphRun, Point position, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left, VerticalAlignment verticalAlignment = VerticalAlignment.Top, double offset = 1, SolidColorBrush background = null)
        {
            // Equals on a brush compares instances, so only the shared Brushes objects reach the
            // first two branches. Any other brush gets a frozen inverse, which for white or black
            // is the same opposite color.
            if (background == null)
            {
                if (foreground.Equals(Brushes.White))
                    background = Brushes.Black;
                else if (foreground.Equals(Brushes.Black))
                    background = Brushes.White;
                else
                    background = foreground.Invert(true);
            }

            //first of all as background on every side - its more efficient draw backside once, then rendering front text.
            DrawGlyphRun(dc, background, glyphRun, new Point(position.X, position.Y + offset), horizontalAlignment, verticalAlignment);
            DrawGlyphRun(dc, background, glyphRun, new Point(position.X, position.Y - offset), horizontalAlignment, verticalAlignment);
            DrawGlyphRun(dc, background, glyphRun, new Point(position.X + offset, position.Y), horizontalAlignment, verticalAlignment);
            DrawGlyphRun(dc, background, glyphRun, new Point(position.X - offset, position.Y), horizontalAlignment, verticalAlignment);

            // Diagonal copies move by offset times cos 45° on each axis, so they sit at the same
            // distance from the text as the four axial copies. With offset 2, each diagonal copy
            // moves about 1.41 per axis.
            offset *= 0.70710678; // sin/cos 45°

            DrawGlyphRun(dc, background, glyphRun, new Point(position.X + offset, position.Y + offset), horizontalAlignment, verticalAlignment);
            DrawGlyphRun(dc, background, glyphRun, new Point(position.X - offset, position.Y - offset), horizontalAlignment, verticalAlignment);
            DrawGlyphRun(dc, background, glyphRun, new Point(position.X - offset, position.Y + offset), horizontalAlignment, verticalAlignment);
            DrawGlyphRun(dc, background, glyphRun, new Point(position.X + offset, position.Y - offset), horizontalAlignment, verticalAlignment);

            //then render front text on top 
            DrawGlyphRun(dc, foreground, glyphRun, position, horizontalAlignment, verticalAlignment);
        }

        public static void PushPixelSnappedGuidelines(this DrawingContext dc, GlyphRun glyphRun)
        {
            // Guidelines on the alignment box edges, shifted by half a unit, let the renderer snap
            // the glyph run to pixel boundaries.
            var glyphRunBoundingBox = glyphRun.ComputeAlignmentBox();
            var guidelineSet = new GuidelineSet();
            guidelineSet.GuidelinesX.Add(glyphRunBoundingBox.Left + 0.5);
            guidelineSet.GuidelinesX.Add(glyphRunBoundingBox.Right + 0.5);
            guidelineSet.GuidelinesY.Add(glyphRunBoundingBox.Top + 0.5);
            guidelineSet.GuidelinesY.Add(glyphRunBoundingBox.Bottom + 0.5);
            // The caller must Pop after drawing to remove this guideline set.
            dc.PushGuidelineSet(guidelineSet);
        }

        public static void DrawVisual(this DrawingContext dc, Visual visual, Rect rect, Pen pen = null)
        {
            var visualBrush = SysUtils.CreateFrozenVisualBrush(visual, 1.0);
            dc.DrawRectangle(visualBrush, pen, rect);
        }

        public static void DrawImage(this DrawingContext dc, ImageSource imageSource, Point centerPoint)
        {
            double w = imageSource.Width, h = imageSource.Height;
            // ImageSource Width and Height are in device-independent units. A 100 by 50 image
            // centered on (200, 100) is drawn in a rect starting at (150, 75).
            centerPoint = new Point(centerPoint.X -w / 2.0, centerPoint.Y - h / 2.0);
            Rect rect = new Rect(centerPoint, new Size(w, h));
            dc.DrawImage(imageSource, rect);
        }

        public static void DrawLine(this DrawingContext dc, Pen pen, Line line)
            => dc.DrawLine(pen, line.P0, line.P1);
    }

}
