/*
 * Keeps a ribbon control's screen tip footer in step with the can-execute reasons of commands
 * registered into a CompositeCommand. The constructor subscribes to registration changes; each
 * registered IReasonProvidableCommand gets a change subscription on its CanExecuteInfos, held in a
 * dictionary until it is unregistered. A change rebuilds the footer as a grid from that
 * collection's current items, and a Reset clears it. Dispose drops the registration handler and
 * every per-command subscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using ActiproSoftware.Windows.Controls.Ribbon.Controls.Primitives;
using CommonLightweightUtils.Collections.CollectionChanges;
using CommonLightweightUtils.Dispose;
using CommonLightweightUtils.Extensions;
using MileDex.WPF.Commanding;

namespace MileDex.WPF.Behaviors
{
    public class CompositeCommandCanExecuteReasonLogicProvider : IDisposable
    {
        private readonly ControlBase _associatedObject;
        private readonly IDisposable _eventSubscription;
        /// <summary>
        /// One subscription per command; the key check on registration keeps a repeated Registered
        /// event from throwing on Add.
        /// </summary>
        private readonly Dictionary<IReasonProvidableCommand, IDisposable> _executeInformationSubscriptions = new Dictionary<IReasonProvidableCommand, IDisposable>();

        public CompositeCommandCanExecuteReasonLogicProvider(CompositeCommand compositeCommand, ControlBase associatedObject)
        {
            _associatedObject = associatedObject;
            compositeCommand.CommandRegistrationChanged += OnCommandRegistrationChanged;
            // The handle lets Dispose detach from the composite command without keeping a field
            // for it.
            _eventSubscription = new DisposeHandle(() => { compositeCommand.CommandRegistrationChanged -= OnCommandRegistrationChanged; });
        }

        private void OnCommandRegistrationChanged(object sender, NotifyCommandRegistrationChangedEventArgs e)
        {
            // Commands that cannot report reasons are ignored for both actions.
            var command = e.Command as IReasonProvidableCommand;
            if (command == null)
            {
                return;
            }

            switch (e.Action)
            {
                case NotifyCommandRegistrationAction.Registered:
                    // Only registration events are handled, so commands registered before
                    // construction are never subscribed. Each command keeps its own subscription.
                    if (!_executeInformationSubscriptions.ContainsKey(command))
                    {
                        _executeInformationSubscriptions.Add(command, command.CanExecuteInfos.SubscribeForCollectionChanges(OnCanExecuteInformationChanged));
                    }
                    break;

                case NotifyCommandRegistrationAction.Unregistered:
                    if (_executeInformationSubscriptions.TryGetValue(command, out var subscription))
                    {
                        subscription.Dispose();
                        _executeInformationSubscriptions.Remove(command);
                    }
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void OnCanExecuteInformationChanged(CollectionChangedInfo<CanExecuteInfo> collectionChangedDelegate)
        {
            if (collectionChangedDelegate.CollectionChangedEventArgs.Action == NotifyCollectionChangedAction.Reset)
            {
                _associatedObject.ScreenTipFooter = null;
                return;
            }

            // Only the collection that changed last is shown; with several registered commands,
            // the latest change replaces the other commands' rows.
            _associatedObject.ScreenTipFooter = CreateValidationInfoGrid(collectionChangedDelegate);
        }

        private static Grid CreateValidationInfoGrid(CollectionChangedInfo<CanExecuteInfo> collectionChangedDelegate)
        {
            var grid = new Grid();
            // Star widths 1 and 10 split the space 1:10 between icon and text, so 220 pixels gives
            // 20 and 200.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star) }); // Failed / Passed Picture
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new System.Windows.GridLength(10, System.Windows.GridUnitType.Star) }); // Reason text

            int row = 0;
            // Each info adds one auto-height row with its icon and reason text; an empty
            // collection yields a grid with no rows.
            foreach (CanExecuteInfo info in collectionChangedDelegate.OwnerCollection)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = System.Windows.GridLength.Auto });

                Image image = info.CanExecute ? CreatePassedImage() : CreateFailedImage();
                // The top-aligned icon and the wrapped text share a 5 pixel top margin, so the
                // icon sits beside the first line of its reason.
                var imageContainer = new ContentControl { Content = image, VerticalAlignment = System.Windows.VerticalAlignment.Top, HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center, Margin = new System.Windows.Thickness(0d, 5d, 0d, 0d) };
                Grid.SetColumn(imageContainer, 0);
                Grid.SetRow(imageContainer, row);
                grid.Children.Add(imageContainer);

                var textBlock = new TextBlock { Text = info.Reason, TextWrapping = System.Windows.TextWrapping.Wrap, Margin = new System.Windows.Thickness(5d, 5d, 0d, 0d) };
                Grid.SetColumn(textBlock, 2);
                Grid.SetRow(textBlock, row);
                grid.Children.Add(textBlock);

                row++;
            }

            return grid;
        }

        /// <summary>
        /// A new Image is built per row because one element cannot be placed in the grid twice.
        /// </summary>
        private static Image CreateFailedImage() => new Image
        {
            Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Images/General/Failed.png", UriKind.Absolute))
        };

        private static Image CreatePassedImage() => new Image
        {
            Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Images/General/Passed.png", UriKind.Absolute))
        };

        public void Dispose()
        {
            _eventSubscription?.Dispose();
            foreach (var subscription in _executeInformationSubscriptions.Values)
            {
                subscription.Dispose();
            }
            // Clearing after disposing keeps a repeated Dispose from disposing the per-command
            // subscriptions again.
            _executeInformationSubscriptions.Clear();
        }
    }
}
