using System;
using System.Collections.Generic;
using System.ComponentModel.Design;

namespace VevaInterfaces.Services
{
    public interface IVevaSelectionService
    {
        /// <summary>
        /// Only SelectionChanged passes SelectedItemsEventArgs. The other three events carry plain
        /// EventArgs, so their handlers must read the service's state themselves.
        /// </summary>
        event EventHandler SelectionChanging;
        event EventHandler<SelectedItemsEventArgs> SelectionChanged;
        event EventHandler PrimarySelectionChanging;
        event EventHandler PrimarySelectionChanged;

        /// <summary>
        /// The primary selection has its own changing and changed events, separate from those for
        /// the whole selection.
        /// </summary>
        ISelectable PrimarySelection { get; }

        /// <summary>
        /// Gets the count of all selected items.
        /// </summary>
        int Count { get; }

        void Add(ISelectable element);

        // Single selection could mean to clear other's selection and select only this element (Replace),
        // or to add it to the current collection, or to remove it from the current collection, or to
        // simply flip the selected/unselected state in the collection.
        void SetSelectedElement(ISelectable element, SelectionTypes selectionType);

        /// <summary>
        /// SelectionTypes comes from System.ComponentModel.Design and is a flags enum, so its
        /// values may be combined.
        /// </summary>
        void SetSelectedElements(IEnumerable<ISelectable> elements, SelectionTypes selectionType);

        void Clear();

        void Remove(ISelectable element);

        void Remove(IEnumerable<ISelectable> elements);

        bool IsElementSelected(ISelectable element);

        ICollection<ISelectable> SelectedElements { get; }

        /// <summary>
        /// Takes an element and produce a collection of all other selected elements with the same type.
        /// </summary>
        /// <param name="associatedElement">The element to be used to identify the collection</param>
        /// <returns>A collection of other selected elements or null if none are selected</returns>
        IEnumerable<ISelectable> GetSelectedOfSameType(ISelectable associatedElement);


    }
}
