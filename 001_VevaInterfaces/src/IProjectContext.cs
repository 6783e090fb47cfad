/*
 * Project context whose only member exposes a service locator.
 */
namespace VevaInterfaces
{
    public interface IProjectContext
    {
        IServiceLocator Services { get; }
    }
}
