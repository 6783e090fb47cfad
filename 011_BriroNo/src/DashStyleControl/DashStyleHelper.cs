using System.Collections.Generic;
using System.Reflection;
using System.Windows.Media;

namespace BriroNo.DashStyleControl
{
    /// <summary>
    /// holds the valid line styles
    /// </summary>
    internal static class DashStyleHelper
    {
        /// <summary>
        /// get all dash styles
        /// </summary>
        /// <returns><see cref="IEnumerable{DashStyle}"/> with all styles</returns>
        public static IEnumerable<DashStyle> GetDashStyles()
        {
            // Reflects over every public static property of DashStyles, so the order and set
            // follow that WPF class; each value is cast directly to DashStyle.
            var dashTypes = typeof(DashStyles).GetProperties(BindingFlags.Static | BindingFlags.Public);

            foreach (var dashType in dashTypes)
            {
                yield return (DashStyle)dashType.GetValue(null, null);
            }
        }
    }
}
