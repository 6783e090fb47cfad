namespace VevaInterfaces
{
    using System.Windows;

    /* this is an strategy pattern */
    public interface IMoveLogic
    {
        /// <summary>
        /// Start fixes the reference point; each Move goes to an absolute target, and Stop or
        /// Cancel ends the move.
        /// </summary>
        void Start(Point p);

        void Move(Point targetPoint);

        void Stop();

        void Cancel();
    }
}
