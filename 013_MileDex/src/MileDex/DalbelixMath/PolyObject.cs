using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using VevaInterfaces;

namespace MileDex.DalbelixMath
{
    /// <summary>
    /// The ordered points of a polygon or polyline. Every change of the point count is checked by
    /// the derived class's SizeCheck first.
    /// </summary>
    public abstract class PolyObject : IEnumerable<Point>
    {
        protected List<Point> _points;

        protected PolyObject(List<Point> points)
        {
            _points = points;
        }

        /// <summary>
        /// Throws when the count would leave the range the shape allows.
        /// </summary>
        protected abstract void SizeCheck(int currentSize, int delta);

        public Point this[int index]
        {
            get => _points[index];
            set => _points[index] = value;
        }

        public ReadOnlyCollection<Point> Points => _points.AsReadOnly();

        public int Count => _points.Count;

        public Rect BoundsAxisAligned => new Rect(
            new Point(_points.Min(p => p.X), _points.Min(p => p.Y)),
            new Point(_points.Max(p => p.X), _points.Max(p => p.Y)));

        public IOrientedRect BoundsOptimized => OrientedRect.FromPoints(_points);

        public void Add(Point point)
        {
            SizeCheck(Count, 1);
            _points.Add(point);
        }

        public void AddRange(IEnumerable<Point> points)
        {
            var added = points.ToList();
            SizeCheck(Count, added.Count);
            _points.AddRange(added);
        }

        public void Remove(Point point)
        {
            SizeCheck(Count, -1);
            _points.Remove(point);
        }

        public void RemoveAt(int index)
        {
            SizeCheck(Count, -1);
            _points.RemoveAt(index);
        }

        public void Insert(int index, Point point)
        {
            SizeCheck(Count, 1);
            _points.Insert(index, point);
        }

        public void Reverse()
        {
            _points.Reverse();
        }

        /// <summary>
        /// Rotates every point around origin, clockwise on screen for positive degrees.
        /// </summary>
        public void Rotate(Point origin, double degrees)
        {
            var rotation = Matrix.Identity;
            rotation.RotateAt(degrees, origin.X, origin.Y);
            for (var i = 0; i < _points.Count; i++)
                _points[i] = rotation.Transform(_points[i]);
        }

        public void Translate(Vector offset)
        {
            for (var i = 0; i < _points.Count; i++)
                _points[i] += offset;
        }

        public IEnumerator<Point> GetEnumerator() => _points.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
