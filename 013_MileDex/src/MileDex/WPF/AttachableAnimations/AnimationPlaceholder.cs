using System.Windows;

namespace MileDex.WPF.AttachableAnimations
{
    /// <summary>
    /// Placeholder element that can be loaded by code.<para> It is to be used as a base class for animated elements or templates.</para>
    /// </summary>
    public class AnimationPlaceholder : FrameworkElement
    {
        /// <summary>
        /// A public parameterless constructor, so XAML and Activator can create it.
        /// </summary>
        public AnimationPlaceholder()
        {
        }
    }
}
