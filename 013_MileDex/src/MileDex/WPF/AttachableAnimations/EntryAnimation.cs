namespace MileDex.WPF.AttachableAnimations
{
    /// <summary>
    /// Animates the UIElement entering the screen.
    /// </summary>
    public class EntryAnimation : AttachableAnimation
    {
        protected override string ProvideAnimationResourceName()
        {
            // The resource key equals the class name, so renaming the class changes the key looked
            // up.
            return nameof(EntryAnimation);
        }
    }
}
