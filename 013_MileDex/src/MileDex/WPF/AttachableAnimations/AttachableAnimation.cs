using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace MileDex.WPF.AttachableAnimations
{
    /// <summary>
    /// The names of the attachable animations; each is the name of its class in this namespace.
    /// </summary>
    public enum AnimationType
    {
        Default,
        EntryAnimation,
        GrowingAnimation,
        SlideSmooth,
        SlideSmoothOut
    }

    /// <summary>
    /// The side a slide comes from or goes to.
    /// </summary>
    public enum AnimationDirection
    {
        Right,
        Left
    }

    /// <summary>
    /// Runs a Storyboard on an element, found by the name the derived class gives: in the
    /// element's resources first, else in MileDex's animations.
    /// </summary>
    public abstract class AttachableAnimation
    {
        private static ResourceDictionary _animations;

        /// <summary>
        /// Whether an element not yet loaded starts the animation when it is; otherwise it starts
        /// at once.
        /// </summary>
        public bool StartOnLoad { get; set; } = true;

        protected abstract string ProvideAnimationResourceName();

        public void Attach(FrameworkElement element)
        {
            var resourceName = ProvideAnimationResourceName();
            if (_animations == null)
                _animations = new ResourceDictionary { Source = new Uri("/MileDex;component/Resources/Animations.xaml", UriKind.Relative) };
            if (!((element.TryFindResource(resourceName) ?? _animations[resourceName]) is Storyboard storyboard))
            {
                Logger.WriteWarning("Animation resource '{0}' not found", resourceName);
                return;
            }

            storyboard = storyboard.Clone();
            if (AnimationBehavior.GetDirection(element) == AnimationDirection.Left)
            {
                foreach (var slide in storyboard.Children.OfType<DoubleAnimation>().Where(a => Equals(Storyboard.GetTargetProperty(a).PathParameters.LastOrDefault(), TranslateTransform.XProperty)))
                {
                    slide.From = -slide.From;
                    slide.To = -slide.To;
                }
            }

            if (!(element.RenderTransform is TransformGroup))
                element.RenderTransform = new TransformGroup { Children = { new ScaleTransform(), new TranslateTransform() } };
            element.RenderTransformOrigin = new Point(0.5, 0.5);

            if (StartOnLoad && !element.IsLoaded)
                element.Loaded += (sender, e) => Begin(element, storyboard);
            else
                Begin(element, storyboard);
        }

        /// <summary>
        /// A slide-out holds Visibility at Collapsed, which outranks the local value: the held
        /// animation is cleared first, so the element shows again after it.
        /// </summary>
        private static void Begin(FrameworkElement element, Storyboard storyboard)
        {
            element.BeginAnimation(UIElement.VisibilityProperty, null);
            storyboard.Begin(element);
        }
    }

    /// <summary>
    /// Slides the element in.
    /// </summary>
    public class SlideSmooth : AttachableAnimation
    {
        protected override string ProvideAnimationResourceName() => nameof(SlideSmooth);
    }

    /// <summary>
    /// Slides the element out and collapses it.
    /// </summary>
    public class SlideSmoothOut : AttachableAnimation
    {
        protected override string ProvideAnimationResourceName() => nameof(SlideSmoothOut);
    }

    /// <summary>
    /// Attaches animations to elements from code or styles.
    /// </summary>
    public static class AnimationBehavior
    {
        public static readonly DependencyProperty AttachedAnimationProperty =
            DependencyProperty.RegisterAttached("AttachedAnimation", typeof(AttachableAnimation), typeof(AnimationBehavior));

        /// <summary>
        /// Setting an animation type attaches a new animation of that type to the element.
        /// </summary>
        public static readonly DependencyProperty AttachAnimationProperty =
            DependencyProperty.RegisterAttached("AttachAnimation", typeof(AnimationType), typeof(AnimationBehavior),
                new PropertyMetadata(AnimationType.Default, OnAttachAnimationChanged));

        public static readonly DependencyProperty DirectionProperty =
            DependencyProperty.RegisterAttached("Direction", typeof(AnimationDirection), typeof(AnimationBehavior),
                new PropertyMetadata(AnimationDirection.Right));

        public static void SetAttachedAnimation(FrameworkElement element, AttachableAnimation animation) => element.SetValue(AttachedAnimationProperty, animation);

        public static void SetAttachAnimation(DependencyObject element, AnimationType animationType) => element.SetValue(AttachAnimationProperty, animationType);

        public static void SetDirection(DependencyObject element, AnimationDirection direction) => element.SetValue(DirectionProperty, direction);

        public static AnimationDirection GetDirection(DependencyObject element) => (AnimationDirection)element.GetValue(DirectionProperty);

        private static void OnAttachAnimationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var animationType = (AnimationType)e.NewValue;
            if (!(d is FrameworkElement element) || animationType == AnimationType.Default)
                return;

            var animation = (AttachableAnimation)Activator.CreateInstance(Type.GetType(typeof(AnimationBehavior).Namespace + "." + animationType));
            SetAttachedAnimation(element, animation);
            animation.Attach(element);
        }
    }
}
