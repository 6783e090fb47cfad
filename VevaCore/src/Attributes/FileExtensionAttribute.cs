using System;

namespace VevaCore.Attributes
{
    /// <summary>
    /// The file extensions of an enum member's file type, comma separated with their periods,
    /// e.g. ".jpg,.jpeg".
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class FileExtensionAttribute : Attribute
    {
        public FileExtensionAttribute(string fileExtension)
        {
            FileExtension = fileExtension;
        }

        public string FileExtension { get; }
    }
}
