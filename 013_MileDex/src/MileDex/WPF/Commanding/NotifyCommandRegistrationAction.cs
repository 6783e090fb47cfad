/*
 * Two-value enum telling whether a command was registered or unregistered.
 */
namespace MileDex.WPF.Commanding {
    public enum NotifyCommandRegistrationAction {
        Registered,
        Unregistered
    }
}
