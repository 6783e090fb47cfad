using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;

namespace MileDex.WPF.BindingErrorVisualization
{
    /// <summary>
    /// This trace listener is used to gather all binding errors thrown by WPF. It then connects the correct error log entry to its respective UIElement
    /// and visualizes the error text with the BindingErrorAdorner.
    /// </summary>
    public class BindingErrorVisualizer : TraceListener
    {
        /// <summary> Binding errors are cought while initialization which is needed for actual connection with the respective UIElement </summary>
        private static readonly List<string> ErrorCache = new List<string>();

        /// <summary> Holds all error for every open managed window </summary>
        private static readonly Dictionary<Window, List<string>> Errors = new Dictionary<Window, List<string>>();

        /// <summary>
        /// Bindings per window, keyed by target element. An entry lives only from the first render
        /// until the overlays are placed.
        /// </summary>
        private static readonly Dictionary<Window, Dictionary<UIElement, List<BindingExpression>>> Bindings = new Dictionary<Window, Dictionary<UIElement, List<BindingExpression>>>();

        public static readonly DependencyProperty ShowBindingErrorsProperty =
            DependencyProperty.RegisterAttached(SysUtils.GetDependencyPropertyShortName("ShowBindingErrorsProperty"),
                                                typeof(bool),
                                                typeof(BindingErrorVisualizer),
                                                new PropertyMetadata(false, OnShowBindingErrorsPropertyChanged));

        /// <summary>
        /// ShowWarnings reads this on the window itself. While it is false (the default), no
        /// missing-source overlays are added.
        /// </summary>
        public static readonly DependencyProperty ShowDataSourceWarningsProperty =
            DependencyProperty.RegisterAttached(SysUtils.GetDependencyPropertyShortName("ShowDataSourceWarningsProperty"),
                                                typeof(bool),
                                                typeof(BindingErrorVisualizer),
                                                new PropertyMetadata(false));

        /// <summary>
        /// The one listener on WPF's data-binding trace source, registered when a window first
        /// asks for binding errors.
        /// </summary>
        private static BindingErrorVisualizer _listener;

        /// <summary>
        /// True starts collecting binding errors and shows them once the window has rendered; false
        /// stops watching the window.
        /// </summary>
        private static void OnShowBindingErrorsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is Window window))
            {
                return;
            }

            window.ContentRendered -= OnContentRendered;
            window.RemoveHandler(FrameworkElement.UnloadedEvent, new RoutedEventHandler(OnUnloaded));
            if (!(bool)e.NewValue)
            {
                return;
            }

            if (_listener == null)
            {
                _listener = new BindingErrorVisualizer();
                // A started Logger has refreshed WPF's tracing already, and a second Refresh would
                // drop the listeners it added.
                if (!Logger.IsStarted)
                    PresentationTraceSources.Refresh();
                PresentationTraceSources.DataBindingSource.Listeners.Add(_listener);
                PresentationTraceSources.DataBindingSource.Switch.Level = SourceLevels.Warning;
            }
            window.ContentRendered += OnContentRendered;
            window.AddHandler(FrameworkElement.UnloadedEvent, new RoutedEventHandler(OnUnloaded));
        }

        #region Attached Properties

        [AttachedPropertyBrowsableForType(typeof(Window))]
        public static void SetShowBindingErrors(UIElement element, bool value) => element.SetValue(ShowBindingErrorsProperty, value);

        [AttachedPropertyBrowsableForType(typeof(Window))]
        public static bool GetShowBindingErrors(UIElement element) => (bool) element.GetValue(ShowBindingErrorsProperty);

        [AttachedPropertyBrowsableForType(typeof(Window))]
        public static void SetShowDataSourceWarnings(UIElement element, bool value) => element.SetValue(ShowDataSourceWarningsProperty, value);

        [AttachedPropertyBrowsableForType(typeof(Window))]
        public static bool GetShowDataSourceWarnings(UIElement element) => (bool) element.GetValue(ShowDataSourceWarningsProperty);

        #endregion

        public override void Write(string message)
        {
        }

        /// <summary>
        /// Each traced line is buffered whole, because the visual tree that the error belongs to
        /// may not exist yet when WPF reports it.
        /// </summary>
        public override void WriteLine(string message) => ErrorCache.Add(message);

        /// <summary> "sender" should be the actual window loaded </summary>
        private static void OnContentRendered(object sender, EventArgs e)
        {
            // A sender that is not a window discards all collected bindings.
            if(!(sender is Window window))
            {
                Bindings.Clear();
                return;
            }

            // Unsubscribed so that each window is scanned once, on its first render.
            window.ContentRendered -= OnContentRendered;

            // Expressions can be matched to elements only once the visual tree exists, which is
            // why this runs after rendering.
            var bindings = BindingHelper.GetBindingExpressionsFromVisualTree(window);
            Bindings.Add(window,bindings);


            List<string> errorList;
            if(Errors.ContainsKey(window))
            {
                errorList = Errors[window];
            }
            else
            {
                errorList = new List<string>();
                Errors.Add(window, errorList);
            }

            //get all errors so far and store in dictionary
            ErrorCache.ForEach(error =>
            {
                // Every line buffered so far goes to this window, including lines traced before
                // this window existed.
                errorList.Add(error);
            });
            // Cleared so that the next rendered window does not receive the same errors again.
            ErrorCache.Clear();

            // ShowMessage must run before ShowWarnings. ShowWarnings skips elements that already
            // carry an adorner, so an element gets an error overlay or a warning overlay, never
            // both.
            ShowMessage(window);
            ShowWarnings(window);
            // Bindings are kept only for this pass, so later lookups for this window find nothing.
            Bindings.Clear();
        }

        private static void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if(!(sender is Window window))
            {
                return;
            }
            window.RemoveHandler(FrameworkElement.UnloadedEvent, new RoutedEventHandler(OnUnloaded));

            if(Bindings.ContainsKey(window))
            {
                Bindings.Remove(window);
            }

            // The closed window's errors go with it, so the window is not kept alive here.
            Errors.Remove(window);
        }

        /// <summary> Connects and visualizes all errors of <param name="window"></param> </summary>
        private static void ShowMessage(Window window)
        {
            // Only if bindings are collected we can add anything
            if(!Bindings.ContainsKey(window))
            {
                return;
            }

            // Every error is tested against every expression of every element, so the cost is
            // errors × expressions.
            var dictionary = Bindings[window];
            foreach (var error in Errors[window])
            {
                foreach (KeyValuePair<UIElement, List<BindingExpression>> pair in dictionary)
                {
                    foreach (var expression in pair.Value)
                    {
                        //BindingError = @"System.Windows.Data Error: 40 : BindingExpression path error: 'Text' property not found on 'object' ''SearchText'
                        if (!(expression.Target is FrameworkElement target))
                        {
                            continue;
                        }

                        // These fragments match WPF's trace text, for example
                        // "BindingExpression:Path=Name; ... target element is 'TextBox'
                        // (Name='search'); target property is 'Text' (type 'String')". All three
                        // must match, and an unnamed element matches as Name=''.
                        var expressionPath = @"BindingExpression:Path=" + expression.ParentBinding.Path.Path;
                        var targetElementConstraint = "target element is '" + target.GetType().Name + "' (Name='" + target.Name + "');";
                        var targetPropertyConstraint = "target property is '" + expression.TargetProperty.Name + "' (type '" + expression.TargetProperty.PropertyType.Name + "')";

                        //is this element's expression currently throwing an error?
                        if(!error.Contains(expressionPath) ||
                           !error.Contains(targetElementConstraint) ||
                           !error.Contains(targetPropertyConstraint))
                        {
                            continue;
                        }

                        var targetAsUiElement = (UIElement) expression.Target;
                        // One adorner is added per matching error, so an element with two failing
                        // bindings gets two overlays.
                        AdornerLayer.GetAdornerLayer(targetAsUiElement).Add(new BindingErrorAdorner(targetAsUiElement, error));
                    }
                }
            }
        }

        /// <summary> Connects and visualizes all data source warnings of <param name="window"></param> </summary>
        private static void ShowWarnings(Window window)
        {
            // Only if bindings are collected and warnings are enabled we can add anything
            if(!Bindings.ContainsKey(window) || !GetShowDataSourceWarnings(window))
            {
                return;
            }

            foreach (KeyValuePair<UIElement, List<BindingExpression>> pair in Bindings[window])
            {
                foreach (var expression in pair.Value)
                {
                    //Only FrameworkElements are of our interest. And via ResolvedSource are only elements with the Binding being evaluated true
                    if (expression.Target is FrameworkElement frameworkTarget && expression.ResolvedSource == null && GetBindingErrorAdorner(frameworkTarget) == null)
                    {
                        // This lets the warning be cleared once a DataContext arrives. The handler
                        // unsubscribes itself.
                        frameworkTarget.DataContextChanged += OnDataContextChanged;
                        UIElement targetAsUiElement = (UIElement) expression.Target;

                        AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(targetAsUiElement);
                        // A null DataItem means no DataContext, and a Visual DataItem gets empty
                        // text. Otherwise the source type and path are named, e.g. "Primary
                        // DataSource: OrderViewModel / Path: Customer.Name". The trailing true
                        // marks the adorner as a warning.
                        adornerLayer.Add(new BindingErrorAdorner(targetAsUiElement, expression.DataItem == null ? "Missing DataContext." : (expression.DataItem is Visual ? "" : "Secondary DataSource has no value!" + "\nPrimary DataSource: " + expression.DataItem.GetType().Name + "\nPath: " + expression.ParentBinding.Path.Path), true));
                    }
                }
            }
        }

        /// <summary> Handles the binding error reset logic when a DataContext is set to the previous missing UIElement. </summary>
        private static void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var newValue = e.NewValue;
            var element = sender as FrameworkElement;
            // A null new DataContext keeps both the warning and the subscription, so a later
            // non-null value still clears it.
            if (newValue == null)
            {
                return;
            }

            if (element == null)
            {
                return;
            }

            element.DataContextChanged -= OnDataContextChanged;
            var errorAdorner = GetBindingErrorAdorner(element);
            if (errorAdorner != null && errorAdorner.IsWarning)
            {
                // Only warnings are cleared; error adorners keep their text.
                errorAdorner.ErrorText = null;
            }
        }

        private static BindingErrorAdorner GetBindingErrorAdorner(UIElement target)
        {
            // An element without an adorner layer yields null. Otherwise only the first
            // BindingErrorAdorner is returned.
            Adorner[] adorners = AdornerLayer.GetAdornerLayer(target)?.GetAdorners(target);
            return adorners == null ? null : adorners.OfType<BindingErrorAdorner>().FirstOrDefault();
        }
    } // class BindingErrorVisualizer
}
