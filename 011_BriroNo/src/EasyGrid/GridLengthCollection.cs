using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace BriroNo.EasyGrid
{
    /// <summary>
    /// defines a collection of <see cref="GridLength"/>
    /// </summary>
    [TypeConverter(typeof(GridLengthCollectionConverter))]
    public class GridLengthCollection : ReadOnlyCollection<GridLength>
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="GridLengthCollection" /> class.
        /// </summary>
        /// <param name="lengths"><see cref="GridLength"/>s to be set as the elements in this collection.</param>
        public GridLengthCollection(IList<GridLength> lengths)
            : base(lengths)
        {
        }

    }
}
