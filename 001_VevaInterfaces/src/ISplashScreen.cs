/*
 * Disposable splash screen with a positioned message and content set from a type.
 */
namespace VevaInterfaces
{
    using System;
    using System.Windows;

    public interface ISplashScreen : IDisposable
    {
        string Message { get; set; }

        Point MessageLocation { get; set; }

        void SetContent(Type objectType);
    }
}
