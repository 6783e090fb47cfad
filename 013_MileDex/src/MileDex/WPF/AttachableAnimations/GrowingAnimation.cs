namespace MileDex.WPF.AttachableAnimations
{
    /// <summary>
    /// Creates a growth animation which is not started on load.
    /// </summary>
    public class GrowingAnimation : AttachableAnimation
    {
        protected override string ProvideAnimationResourceName()
        {
            // StartOnLoad is switched off each time the resource name is requested.
            StartOnLoad = false;
            return "GrowingAnimation";
        }
    }
}
