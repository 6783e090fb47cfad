/*
 * Media item contract with display, border, alignment and playback settings, derived from
 * IUndoAffectedElement and marked UndoAffected(true).
 */
namespace VevaInterfaces
{
    using System.Windows.Media;

    using UndoRedo.Contracts;
    using UndoRedo.Contracts.Configuration;

    using VevaTypes;

    [UndoAffected(true)]
    public interface IMedia : IUndoAffectedElement
    {
        string DisplayName { get; set; }

        bool ShowOnMaps { get; set; }

        double Height { get; set; }

        double Width { get; set; }

        double Opacity { get; set; }

        SolidColorBrush BorderColor { get; set; }

        double BorderThickness { get; set; }

        bool IsAligned { get; set; }

        bool ShowBorder { get; set; }

        double Angle { get; set; }

        string Remark { get; set; }

        double Volume { get; set; }

        bool IsMuted { get; set; }

        /// <summary>
        /// Members from here on are get-only and carry UndoExcluded, unlike the settable display
        /// and playback properties above.
        /// </summary>
        [UndoExcluded]
        string FilePath { get; }

        [UndoExcluded]
        string ShortFileName { get; }

        [UndoExcluded]
        KnownMediaType MediaType { get; }

        /// <summary>
        /// Image, DisplayImageLarge and DisplayImageSmall are separate sources; which one a view
        /// shows is left to callers.
        /// </summary>
        [UndoExcluded]
        ImageSource Image { get; }

        [UndoExcluded]
        ImageSource DisplayImageLarge { get; }

        [UndoExcluded]
        ImageSource DisplayImageSmall { get; }
    }
}
