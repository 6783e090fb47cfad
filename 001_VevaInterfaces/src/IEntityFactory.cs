/*
 * Contract for creating an entity with the mouse. Start returns an ISelectable, while
 * ProcessMouseMove and Finish take the entity as a plain object, together with the map pane and
 * mouse event.
 */
namespace VevaInterfaces
{
    using System.Windows.Input;

    using Services;

    public interface IEntityFactory
    {
        ISelectable Start(MouseEventArgs mouseEventArgs, IMapPane mapPane);

        void ProcessMouseMove(object entity, IMapPane mapPane, MouseEventArgs mouseEventArgs);

        void Finish(object entity, IMapPane mapPane, MouseButtonEventArgs mouseButtonEventArgs);
    }
}
