using System.Linq;
using System.Windows;
using System.Windows.Interactivity;

namespace MileDex.WPF.Behaviors
{
    /// <summary>
    /// Can be attached to an UIElement to enable setting it by style instead of code
    /// </summary>
    /// <typeparam name="TAssociatedComponent">The loaded UIElement which shall enable itself for styling</typeparam>
    /// <typeparam name="TBehavior">The behavior that shall be loaded onto the UIElement</typeparam>
    public class AttachableForStyleBehavior<TAssociatedComponent, TBehavior>
        : Behavior<TAssociatedComponent>
        where TAssociatedComponent : DependencyObject
        where TBehavior : AttachableForStyleBehavior<TAssociatedComponent, TBehavior>, new()
    {
        /// <summary>
        /// Whether adding/removing of the <typeparamref name="TBehavior"/> shall be enabled or not
        /// </summary>
        public bool IsEnabledForStyle
        {
            get { return (bool) GetValue(IsEnabledForStyleProperty); }
            set { SetValue(IsEnabledForStyleProperty, value); }
        }
        /// <summary>
        /// Attached so that a style Setter can set it. Each closed generic type registers its own
        /// property.
        /// </summary>
        public static DependencyProperty IsEnabledForStyleProperty = DependencyProperty.RegisterAttached(nameof(IsEnabledForStyle), typeof(bool), typeof(AttachableForStyleBehavior<TAssociatedComponent, TBehavior>), new FrameworkPropertyMetadata(false, OnIsEnabledForStyleChanged));
        private static void OnIsEnabledForStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is UIElement element))
            {
                return;
            }

            BehaviorCollection behaviors = Interaction.GetBehaviors(element);
            // The match is by exact type, so an instance of a subclass of TBehavior is not
            // counted.
            var behavior = behaviors.FirstOrDefault(b => b.GetType() == typeof(TBehavior)) as TBehavior;
            if ((bool) e.NewValue == false)
            {
                //remove
                if (behavior != null)
                {
                    behaviors.Remove(behavior);
                }
            }
            else
            {
                //add
                if (behavior == null)
                {
                    // At most one TBehavior is added per element, so setting true twice adds
                    // nothing.
                    behaviors.Add(new TBehavior());
                }
            }
        }
    }
}
