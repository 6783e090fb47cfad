/*
 * Immutable pair of two FileRepresentation values of the same type: one for the file currently
 * present and one for the file that is to replace it.
 */
namespace CommonLightweightUtils.FileHandling
{
    public class ReplaceableFileRepresentation<T>
    {
        public FileRepresentation<T> ExistingFileRepresentation { get; }
        public FileRepresentation<T> NewFileRepresentation { get; }

        public ReplaceableFileRepresentation(
            FileRepresentation<T> existingFileRepresentation,
            FileRepresentation<T> newFileRepresentation)
        {
            ExistingFileRepresentation = existingFileRepresentation;
            NewFileRepresentation = newFileRepresentation;
        }
    }
}
