/*
 * Runs an editing dialog over an object or an observable collection as one undoable step. Each
 * method builds an event-based change tracker on the target, opens an auto transaction on the undo
 * service with that tracker, creates the dialog through the caller's factory and shows it modally.
 * A rejected dialog returns false without suggesting a commit. An accepted one suggests the
 * commit, reports whether changes were seen and, when the dialog asks for it, stores the edited
 * values as defaults through the settings service or a callback. Disposal runs dialog first, then
 * transaction, then tracker.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Trackable.ObjectChangeTracker.Common;
using UndoRedo.App.UndoCapableCollections;
using UndoRedo.App.UndoCapableObject.EventBased;
using UndoRedo.Contracts;
using VevaInterfaces;
using VevaInterfaces.Services;

namespace UndoRedo.App.Extensions
{
    /// <summary>
    /// Extension methods on the edited target itself; each returns true only for an accepted dialog
    /// with recorded changes.
    /// </summary>
    public static class EventBasedUndoAffectedElementExtensions
    {
        /// <summary>
        /// The collection elements also have to be of the same type.
        /// </summary>       
        public static bool CreateUndoCapableDefaultSetableOptimizedObservableCollectionDialog<TDialog, TPayload>(this System.Collections.ObjectModel.ObservableCollection<TPayload> undoAffectedElemCollection, 
            Func<System.Collections.ObjectModel.ObservableCollection<TPayload>, TDialog> dialogFactoryFunc,
            IUndoService undoService,
            IInteractionService interactionService,
            ISettingsService settingsService,
            string localizedUndoTransactionDescription) 
            where TDialog : class, IDisposable, ISettingListDefaultCapable<TPayload> 
            where TPayload : class, IUndoAffectedElement, INotifyPropertyChanged
        {
            // Checks run before any tracker or transaction exists, so a null argument leaves the
            // undo service untouched.
            if (undoAffectedElemCollection == null) throw new ArgumentNullException(nameof(undoAffectedElemCollection));
            if (undoService == null) throw new ArgumentNullException(nameof(undoService));
            if (interactionService == null) throw new ArgumentNullException(nameof(interactionService));
            if (settingsService == null) throw new ArgumentNullException(nameof(settingsService));

            // The tracker must exist before the transaction starts, since the transaction is given
            // it, and it is disposed last, after the transaction has ended.
            using (var trac = new UndoCapableEventBasedOptimizedObservableCollectionTracker<TPayload>(undoAffectedElemCollection, undoService) )
            {
                using (var transaction = undoService.StartAutoTransaction(localizedUndoTransactionDescription, trac))
                {
                    // The factory receives the same collection the tracker watches, so edits the
                    // dialog makes to its items are the ones recorded.
                    using (var dialog = dialogFactoryFunc(undoAffectedElemCollection))
                    {
                        // A null dialog result counts as rejected, the same as false.
                        var accepted = interactionService.ShowModalDialog(dialog).GetValueOrDefault();
                        // Flushing happens before the accepted check, so buffered item changes
                        // reach the tracker on both paths and before the transaction is disposed.
                        trac.FlushBufferedChanges(); //have to do manual flush since vie interaction methods are blocking 

                        if (!accepted)
                        {
                            //means undo all changes
                            return false;
                        }
                        else
                        {
                            //dont do commit if there were no changes
                            transaction.SuggestAutoCommit();

                            // Read after SuggestAutoCommit; true only when the dialog was accepted
                            // and the tracker recorded something.
                            var hasChanges = trac.HasAnyChanges;
                            if (dialog.SetAsDefault)
                            {

                                // Only properties listed in the tracker's change records are
                                // saved, each under its property name with its current value; for
                                // example, if one item's Width changed to 5, the settings key
                                // Width gets 5. When several items changed the same property, each
                                // pair is passed to Set in turn.
                                SaveDefaults(trac.ProperyChanges
                                    .SelectMany(pci => pci.PropertyChangeInfos.Select(x => new KeyValuePair<string, object>(x.PropertyName, x.CurrentPropertyValue))), settingsService);
                            }

                            // Defaults are written before returning and independently of
                            // hasChanges.
                            return hasChanges;
                        }
                    }
                                        
                }
            }
        }


        /// <summary>
        /// The collection elements also have to be of the same type.
        /// </summary>       
        public static bool CreateUndoCapableDefaultSetableObservableCollectionDialog<TDialog, TPayload>(this System.Collections.ObjectModel.ObservableCollection<TPayload> undoAffectedElemCollection,
            Func<System.Collections.ObjectModel.ObservableCollection<TPayload>, TDialog> dialogFactoryFunc,
            IUndoService undoService,
            IInteractionService interactionService,
            ISettingsService settingsService,
            string localizedUndoTransactionDescription)
            where TDialog : class, IDisposable, ISettingListDefaultCapable<TPayload>
            where TPayload : class, IUndoAffectedElement, INotifyPropertyChanged
        {
            if (undoAffectedElemCollection == null) throw new ArgumentNullException(nameof(undoAffectedElemCollection));
            if (undoService == null) throw new ArgumentNullException(nameof(undoService));
            if (interactionService == null) throw new ArgumentNullException(nameof(interactionService));
            if (settingsService == null) throw new ArgumentNullException(nameof(settingsService));

            // Same flow as the optimized variant, but with the non-optimized collection tracker
            // and without a manual flush before the result is read.
            using (var trac = new UndoCapableEventBasedObservableCollectionTracker<TPayload>(undoAffectedElemCollection, undoService))
            {
                using (var transaction = undoService.StartAutoTransaction(localizedUndoTransactionDescription, trac))
                {
                    using (var dialog = dialogFactoryFunc(undoAffectedElemCollection))
                    {
                        // A null result counts as rejected.
                        var accepted = interactionService.ShowModalDialog(dialog).GetValueOrDefault();

                        if (!accepted)
                        {
                            //means undo all changes
                            return false;
                        }
                        else
                        {
                            //dont do commit if there were no changes
                            transaction.SuggestAutoCommit();

                            // False can still follow an accepted dialog when nothing was edited.
                            var hasChanges = trac.HasAnyChanges;
                            if (dialog.SetAsDefault)
                            {

                                // Takes pairs from the recorded changes only, with current values;
                                // SaveDefaults then sets each and saves once.
                                SaveDefaults(trac.ProperyChanges
                                    .SelectMany(pci => pci.PropertyChangeInfos.Select(x => new KeyValuePair<string, object>(x.PropertyName, x.CurrentPropertyValue))), settingsService);
                            }

                            return hasChanges;
                        }
                    }

                }
            }
        }


        /// <summary>
        /// Tracks property changes on a single object with no defaults handling, so the dialog only
        /// needs to be IDisposable.
        /// </summary>
        public static bool CreateUndoCapablePropertyChangedBasedDialog<TDialog, TPayload>(this TPayload propertyChangedCapableObject,
            Func<TPayload, TDialog> dialogFactoryFunc,
            IUndoService undoService,
            IInteractionService interactionService,
             string localizedUndoTransactionDescription) 
            where TDialog : class, IDisposable
            where TPayload : class, IUndoAffectedElement, INotifyPropertyChanged
        {
            if (propertyChangedCapableObject == null) throw new ArgumentNullException(nameof(propertyChangedCapableObject));
            if (undoService == null) throw new ArgumentNullException(nameof(undoService));
            if (interactionService == null) throw new ArgumentNullException(nameof(interactionService));
            
            // The same object is given to tracker and factory; the tracker is disposed last, after
            // the transaction.
            using (var trac = new UndoCapableEventBasedPropertyChangeTracker<TPayload>(propertyChangedCapableObject, undoService))
            {
                using (var transaction = undoService.StartAutoTransaction(localizedUndoTransactionDescription, trac))
                {
                    using (var dialog = dialogFactoryFunc(propertyChangedCapableObject))
                    {
                        var accepted = interactionService.ShowModalDialog(dialog).GetValueOrDefault();

                        if (!accepted)
                        {
                            //means undo all changes
                            return false;
                        }
                        else
                        {
                            //dont do commit if there were no changes
                            transaction.SuggestAutoCommit();
                            // Reports the tracker's HasAnyChanges after the commit is suggested; a
                            // rejected dialog never reaches this.
                            return trac.HasAnyChanges;
                        }
                    }

                }
            }
        }


        /// <summary>
        /// Like the default-setable single-object variant, but hands the dialog to
        /// setAsDefaultCallback instead of writing settings, leaving to the caller what to store.
        /// </summary>
        public static bool CreateUndoCapableDefaultCallbackPropertyChangedBasedDialog<TDialog, TPayload>(this TPayload propertyChangedCapableObject,
            Func<TPayload, TDialog> dialogFactoryFunc,
            IUndoService undoService,
            IInteractionService interactionService,
            string localizedUndoTransactionDescription,
            Action<TDialog> setAsDefaultCallback) 
            where TDialog : class, IDisposable, ISettingDefaultCapable
            where TPayload : class, IUndoAffectedElement, INotifyPropertyChanged
        {
            if (propertyChangedCapableObject == null) throw new ArgumentNullException(nameof(propertyChangedCapableObject));
            if (undoService == null) throw new ArgumentNullException(nameof(undoService));
            if (interactionService == null) throw new ArgumentNullException(nameof(interactionService));

            using (var trac = new UndoCapableEventBasedPropertyChangeTracker<TPayload>(propertyChangedCapableObject, undoService))
            {
                using (var transaction = undoService.StartAutoTransaction(localizedUndoTransactionDescription, trac))
                {
                    using (var dialog = dialogFactoryFunc(propertyChangedCapableObject))
                    {
                        var accepted = interactionService.ShowModalDialog(dialog).GetValueOrDefault();

                        if (!accepted)
                        {
                            //means undo all changes
                            return false;
                        }
                        else
                        {
                            //dont do commit if there were no changes
                            transaction.SuggestAutoCommit();

                            // Here changes are read from the inner PropertyChangeTracker's Changes
                            // list; any entry makes the result true.
                            var hasChanges = trac.PropertyChangeTracker.Changes.Any();
                            if (dialog.SetAsDefault)
                            {
                                // Runs while the dialog is still undisposed and inside the
                                // transaction, so the callback can read the dialog's state.
                                setAsDefaultCallback(dialog);
                            }

                            return hasChanges;
                        }
                    }

                }
            }
        }


        /// <summary>
        /// Stores the object's tracked property values as settings when the dialog's SetAsDefault
        /// flag is set.
        /// </summary>
        public static bool CreateUndoCapableDefaultSetablePropertyChangedBasedDialog<TDialog, TPayload>(this TPayload propertyChangedCapableObject,
            Func<TPayload, TDialog> dialogFactoryFunc,
            IUndoService undoService,
            IInteractionService interactionService,
            ISettingsService settingsService,
            string localizedUndoTransactionDescription) 
            where TDialog : class, IDisposable, ISettingDefaultCapable
            where TPayload : class, IUndoAffectedElement, INotifyPropertyChanged
        {
            if (propertyChangedCapableObject == null) throw new ArgumentNullException(nameof(propertyChangedCapableObject));
            if (undoService == null) throw new ArgumentNullException(nameof(undoService));
            if (interactionService == null) throw new ArgumentNullException(nameof(interactionService));

            using (var trac = new UndoCapableEventBasedPropertyChangeTracker<TPayload>(propertyChangedCapableObject, undoService))
            {
                using (var transaction = undoService.StartAutoTransaction(localizedUndoTransactionDescription, trac))
                {
                    using (var dialog = dialogFactoryFunc(propertyChangedCapableObject))
                    {
                        var accepted = interactionService.ShowModalDialog(dialog).GetValueOrDefault();

                        if (!accepted)
                        {
                            //means undo all changes
                            return false;
                        }
                        else
                        {
                            //dont do commit if there were no changes
                            transaction.SuggestAutoCommit();

                            // Computed before defaults are saved, so saving never changes the
                            // returned value.
                            var hasChanges = trac.PropertyChangeTracker.Changes.Any();
                            if (dialog.SetAsDefault)
                            {

                                // Unlike the collection variants, pairs come from
                                // PropertyTrackInfos, keyed by each tracked property's Name, not
                                // from the change list; the values are the current ones.
                                SaveDefaults(trac.PropertyChangeTracker.PropertyTrackInfos.Select(x => new KeyValuePair<string, object>(x.Name, x.CurrentPropertyValue)), settingsService);
                            }

                            return hasChanges;
                        }
                    }

                }
            }
        }


        /// <summary>
        /// Writes each key/value pair with Set in sequence order, then calls Save once; an empty
        /// sequence still leads to a Save.
        /// </summary>
        private static void SaveDefaults(IEnumerable<KeyValuePair<string, object>> trackedProperties, ISettingsService settingsService)
        {
            foreach (var changeInfo in trackedProperties)
            {
                settingsService.Set(changeInfo.Key, changeInfo.Value);
            }

            settingsService.Save();
        }
    }
}
