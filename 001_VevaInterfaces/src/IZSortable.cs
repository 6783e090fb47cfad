/*
 * Z-order contract: a settable order value and a change action.
 */
namespace VevaInterfaces
{
    using VevaTypes;

    public interface IZSortable
    {
        int ZOrder { get; set; }

        void ChangeZOrder(ZOrderChangeAction zOrderChangeAction);
    }
}
