/*
 * Lock and unlock requests. LockSelected is 0 and the default.
 */
namespace VevaInterfaces.VevaTypes
{
    public enum PositionLockType
    {
        LockSelected,
        LockAll,
        UnlockSelected,
        UnlockAll,
    }
}
