/*
 * Declares the map service contract: conversion between project and viewport points, adorner
 * access, scale and heading, and registration of IMapPane instances. Callers can poll
 * IsMapInitialized for readiness or subscribe to OnMapInitialized instead.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using VevaInterfaces.VevaTypes;

namespace VevaInterfaces.Services
{
    public interface IMapService
    {
        event EventHandler OnMapInitialized;
        ICollection<IAdornerPresenter> Adorners { get; }
        Point ProjectToViewport(Point projectPoint);
        Point ViewportToProject(Point viewportPoint);
        double CenterScale { get; }
        System.Windows.UIElement MapContainer { get; }
        double Heading { get; }
        void UpdateAdornersForElement(IExtensible element, bool forceInvalidate);
        void RegisterContext(IMapPane mapPane);
        void UnregisterContext(IMapPane mapPane);
        bool IsMapInitialized();
        Point GetMousePosition();
    }
}
