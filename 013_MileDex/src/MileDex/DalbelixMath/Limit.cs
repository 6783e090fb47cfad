/*
 * Holds eight Point fields, two named for each of the Q1–Q4 sides; the constructor sets every one
 * to the same given point, so a new Limit starts collapsed onto it.
 */
using System.Windows;

namespace MileDex.DalbelixMath
{
    public class Limit
    {
        public Point Q1Top;
        public Point Q2Top;

        public Point Q2Left;
        public Point Q3Left;

        public Point Q3Bottom;
        public Point Q4Bottom;

        public Point Q4Right;
        public Point Q1Right;

        public Limit(Point pt){
            Q1Top    = pt;
            Q2Top    = pt;
            Q2Left   = pt;
            Q3Left   = pt;
            Q3Bottom = pt;
            Q4Bottom = pt;
            Q4Right  = pt;
            Q1Right  = pt;
        }
    }
}
