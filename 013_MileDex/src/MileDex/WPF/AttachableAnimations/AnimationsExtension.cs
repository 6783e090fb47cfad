/*
 * Lets XAML attach an animation by placing this extension on an event of a FrameworkElement.
 * ProvideValue returns a delegate of that event's handler type bound to GenericEventHandler. When
 * the event fires, the handler creates the AttachableAnimation class named by AnimationType,
 * stores it on the element through AnimationBehavior and attaches it.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;

namespace MileDex.WPF.AttachableAnimations
{
    public class AnimationsExtension : MarkupExtension
    {
        public AnimationType AnimationType { get; set; }

        public AnimationsExtension()
        {
        }

        public AnimationsExtension(AnimationType animationType)
        {
            AnimationType = animationType;
        }


        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var service = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
            if (service?.TargetObject is FrameworkElement &&
                service.TargetProperty is EventInfo info)
            {
                Type eventHandlerType = info.EventHandlerType;
                // The handler is private, so NonPublic and Instance are needed to find it; it
                // binds to handler types whose two parameters are reference types assignable to
                // object and EventArgs.
                MethodInfo method = GetType().GetMethod(nameof(GenericEventHandler), BindingFlags.NonPublic | BindingFlags.Instance);
                return Delegate.CreateDelegate(eventHandlerType, this, method);
            }

            // Any other target, such as a property setter, gets null.
            return null;
        }

        /// <summary>
        /// The class is found by joining AnimationBehavior's namespace with the AnimationType
        /// value's name, so a value named GrowingAnimation needs a class of that name there with a
        /// parameterless constructor.
        /// </summary>
        private void GenericEventHandler(object sender, EventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element == null)
            {
                return;
            }

            //register primitive animationType for attaching by standard coding
            if (AnimationType == AnimationType.Default)
            {
                return;
            }

            //create the animationType by reflection and provided animationType name
            var behavior = Activator.CreateInstance(Type.GetType(typeof(AnimationBehavior).Namespace + "." + AnimationType)) as AttachableAnimation;

            //always attach it to provided element which shall begin with its animation
            AnimationBehavior.SetAttachedAnimation(element, behavior);
            behavior.Attach(element);
        } //method
    } //class
}
