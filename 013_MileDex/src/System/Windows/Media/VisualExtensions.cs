/*
 * Finds the first visual of exactly type T, either the element itself or a descendant, by
 * depth-first search in child order, and derived types do not match. Templates are applied first
 * so templated children exist. A null element or no match gives null.
 */
namespace System.Windows.Media
{
    public static class VisualExtensions
    {
        public static T GetDescendantByType<T>(this Visual element) where T : class
        {
            if (element == null)
            {
                return null;
            }

            if (element.GetType() == typeof(T))
            {
                return element as T;
            }
            T foundElement = null;
            (element as FrameworkElement)?.ApplyTemplate();
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var visual = VisualTreeHelper.GetChild(element, i) as Visual;
                foundElement = visual.GetDescendantByType<T>();
                if (foundElement != null)
                {
                    break;
                }
            }
            return foundElement;
        }
    }
}
