/*
 * Dispatcher contract: CheckAccess returns a bool, and BeginInvoke accepts an Action.
 */
using System;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;

namespace MileDex.WPF.Toolkit
{
    public interface IDispatcher
    {
        bool CheckAccess();
        void BeginInvoke(Action action);
    }
}
