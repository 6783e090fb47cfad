/*
 * Immutable pair of a value, exposed as Vm, and the FileBackupDescriptor of the file that goes
 * with it.
 */
namespace CommonLightweightUtils.FileHandling
{
    public class FileRepresentation<T>
    {
        public FileRepresentation(T vm, FileBackupDescriptor fileBackupDescriptor)
        {
            Vm = vm;
            FileBackupDescriptor = fileBackupDescriptor;
        }

        public T Vm { get; }
        public FileBackupDescriptor FileBackupDescriptor { get; }
    }
}
