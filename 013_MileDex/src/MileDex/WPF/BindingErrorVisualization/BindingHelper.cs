using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace MileDex.WPF.BindingErrorVisualization
{
    /// <summary>
    /// Collects bound dependency properties so that trace messages can be tied to elements.
    /// </summary>
    public static class BindingHelper
    {
        /// <summary> Simply goes through the whole visual tree of the provided binding parent and returns all UI elements with its binding </summary>
        public static Dictionary<UIElement, List<BindingExpression>> GetBindingExpressionsFromVisualTree(DependencyObject parent)
        {
            // Elements without a data-bound property are left out, so every list in the result is
            // non-empty.
            Dictionary<UIElement, List<BindingExpression>> dict = new Dictionary<UIElement, List<BindingExpression>>();

            GetChildren(parent,
                        element =>
                        {
                            List<BindingExpression> bindings = GetBindingExpressions(element);
                            if (bindings.Count > 0)
                            {
                                dict.Add(element, bindings);
                            }
                        });
            return dict;
        }

        /// <summary>
        /// Walks depth first, calling action on a parent before its children. The parent passed in
        /// is never given to action. Non-UIElement visuals are skipped, but their children are
        /// still visited.
        /// </summary>
        public static void GetChildren(DependencyObject parent, Action<UIElement> action)
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject obj = VisualTreeHelper.GetChild(parent, i);

                //direct cast
                if (obj is UIElement element)
                {
                    action.Invoke(element);
                }

                //recursion
                if (VisualTreeHelper.GetChildrenCount(obj) > 0)
                {
                    GetChildren(obj, action);
                }
            }
        }

        /// <summary> Returns all BindingExpressions of a provided UIElement via its reflection informations </summary>
        public static List<BindingExpression> GetBindingExpressions(UIElement uiElement)
        {
            if (uiElement == null)
            {
                throw new ArgumentNullException(nameof(uiElement));
            }

            var expressions = new List<BindingExpression>();

            // Only public static fields are read, inherited ones included. Properties declared as
            // static fields on other types are therefore not found.
            const BindingFlags filterFlags = BindingFlags.Public |
                                             BindingFlags.Static |
                                             BindingFlags.FlattenHierarchy |
                                             BindingFlags.GetProperty;

            foreach (FieldInfo fieldInfo in uiElement.GetType().GetFields(filterFlags))
            {
                // Check whether this field is a DependencyProperty.
                if (fieldInfo.FieldType != typeof(DependencyProperty))
                {
                    continue;
                }

                // Retrieve the DependencyProperty from the static field.
                DependencyProperty property = fieldInfo.GetValue(null) as DependencyProperty;
                if (property == null)
                {
                    continue;
                }

                // Check whether the DependencyProperty is bound to a data source.
                if (!BindingOperations.IsDataBound(uiElement, property))
                {
                    continue;
                }

                // Retrieve the BindingExpression that binds this DependencyProperty to a data source.
                BindingExpression binding = BindingOperations.GetBindingExpression(uiElement, property);
                // IsDataBound is also true for multi and priority bindings, where this returns
                // null; those are skipped.
                if (binding == null)
                {
                    continue;
                }

                // Verify that the BindingExpression has a Path.  This test identifies the use of StaticResource
                // in the Binding's Source, which will cause the property to be bound to a data source;
                // however, will not be matched by our binding error visualizer.
                if (binding.ParentBinding?.Path?.Path == null)
                {
                    continue;
                }

                expressions.Add(binding);
            } //foreach

            return expressions;
        }
    }
}
