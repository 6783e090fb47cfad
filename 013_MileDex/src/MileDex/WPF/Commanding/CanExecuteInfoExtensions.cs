/*
 * Combines a set of CanExecuteInfo entries with a non-short-circuiting AND: every entry's
 * CanExecute is read, and an empty set yields true.
 */
using System.Collections.Generic;
using System.Linq;

namespace MileDex.WPF.Commanding
{
    public static class CanExecuteInfoExtensions
    {
        public static bool CanExecute(this IEnumerable<CanExecuteInfo> canExecuteReasonDelegates)
        {
            return canExecuteReasonDelegates.Aggregate(true, (current, canExecuteReasonDelegate) => current & canExecuteReasonDelegate.CanExecute);
        }
    }
}
