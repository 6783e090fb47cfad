namespace MileDex.WPF.Commanding
{
    /// <summary>
    /// Pairs a can-execute flag with a text giving the reason.
    /// </summary>
    public struct CanExecuteInfo
    {
        public bool CanExecute { get; }

        public string Reason { get; }


        public CanExecuteInfo(bool canExecute, string reason)
        {
            CanExecute = canExecute;
            Reason = reason;
        }
    }
}
