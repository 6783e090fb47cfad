/*
 * Shows a preview of a file while it is dragged over the map and drops the file there. On each
 * drag enter an adorner presenter holding an image preview is added to the map; it is created once
 * per run and stays hidden until DragOver centres it on the cursor. DragLeave removes it. A drop
 * stops the gesture and hands the file's full path and position to the map. Stopping removes the
 * adorner and then calls the finished callback.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows;
using BriroNo.Adorners;
using VevaInterfaces.Services;

namespace BriroNo.MouseGestures
{
    /// <summary>
    /// Shows a preview of a dragged file and drops it on the map.
    /// </summary>
    public sealed class FileDragMouseGesture : DragMouseGesture
    {
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private readonly IMapPane _map;

        private readonly FileInfo _file;
        [SuppressMessage("ReSharper", "RedundantDelegateCreation")]
        private readonly Action _finishedCallBack;

        private AdornerPresenter _adornerPresenter;
        private ImagePreviewAdorner _imageAdorner;

        public FileDragMouseGesture(IMapPane map, FileInfo file, Action finishedCallBack)
        {
            _map = map;
            PositionRelativeTo = _map;
            _file = file;
            _finishedCallBack = finishedCallBack;
        }
        
        /// <summary>
        /// Lets outside code end the gesture, because Stop is protected. It does nothing when the
        /// gesture is not running.
        /// </summary>
        public void RequestStop()
        {
            Stop();
        }
        #region MouseAdapter

        protected override void OnDragEntered(Point startPoint)
        {
            base.OnDragEntered(startPoint);

            // The presenter is built only once per run; later drag enters reuse it and add it to
            // the map again.
            if (_adornerPresenter == null)
            {
                // Hidden until the first DragOver has placed it, so it never shows at an unplaced
                // spot.
                _adornerPresenter = new AdornerPresenter(_map)
                {
                    Visibility = Visibility.Hidden
                };

                _adornerPresenter.SetAdornedElement(_map);

                _imageAdorner = new ImagePreviewAdorner(_file);
                _adornerPresenter.Children.Add(_imageAdorner);
            }
            _map.Adorners.Add(_adornerPresenter);
        }

        protected override void OnDragLeave(object sender, DragEventArgs e)
        {
            base.OnDragLeave(sender, e);
            if (_adornerPresenter != null)
            {
                _map.Adorners.Remove(_adornerPresenter);
            }
        }

        protected override void OnDragOver(object sender, DragEventArgs e)
        {
            base.OnDragOver(sender, e);

            Point placement = e.GetPosition(_map);

            // Centres the preview on the cursor. Example: cursor at (200,150) with a 100 by 60
            // presenter gives offsets 150 and 120.
            RelativePlacement relativePlacement = new RelativePlacement
            {
                XOffset = placement.X - (_adornerPresenter.ActualWidth / 2.0),
                YOffset = placement.Y - _adornerPresenter.ActualHeight / 2.0,
                WidthOffset = _adornerPresenter.ActualWidth,
                HeightOffset = _adornerPresenter.ActualHeight
            };

            AdornerPresenter.SetPlacement(_imageAdorner, relativePlacement);
            _adornerPresenter.Visibility = Visibility.Visible;
        }

        protected override void OnDrop(object sender, DragEventArgs e)
        {
            // The base call runs Stop first, so the adorner is gone and the finished callback has
            // run before the media is dropped.
            base.OnDrop(sender, e);

            Point placement = e.GetPosition(_map);
            _map.DropMedia(_file.FullName, placement);
        }

        protected override void OnStopped()
        {
            if (_adornerPresenter != null)
            {
                _map.Adorners.Remove(_adornerPresenter);
                _adornerPresenter = null;
            }

            _imageAdorner = null;

            base.OnStopped();
            // Called after base cleanup. It also runs when Start fails to capture the mouse.
            _finishedCallBack?.Invoke();
        }

        #endregion
    }
}
