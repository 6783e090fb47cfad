/*
 * Read-only project view with a name, an explanation, a HasEmiData flag and its media items.
 */
namespace VevaInterfaces
{
    using System.Collections.Generic;

    public interface IProject
    {
        bool HasEmiData { get; }

        string Name { get; }

        string Explanation { get; }

        IEnumerable<IMedia> MediaImmutable { get; }
    }
}
