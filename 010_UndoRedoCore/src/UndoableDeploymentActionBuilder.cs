/*
 * Collects the pieces of an UndoableDeploymentAction: a context item, a description and four
 * phases (init, do, undo, item finalization). Each phase has its own PreviewPostActionBuilder
 * holding the required main action from the constructor. Optional preview and post actions are
 * added later through the fluent With methods, which mutate this instance and return it. Build
 * turns each phase builder into its finished form and passes them, with the context item and
 * description, to the UndoableDeploymentAction constructor.
 */
using System;
using CommonLightweightUtils.Execution;

namespace UndoRedo.Core
{
	public class UndoableDeploymentActionBuilder<T>
		where T : class
	{
		/// <summary>
		/// Shared by every phase and by every action Build creates from this builder.
		/// </summary>
		private readonly T _contextItem;
		private string _description;
		/// <summary>
		/// One builder per phase, created with the instance, so the fluent methods can always add
		/// preview and post actions to them.
		/// </summary>
		private readonly PreviewPostActionBuilder<T> _initActionBuilder = new PreviewPostActionBuilder<T>();
		private readonly PreviewPostActionBuilder<T> _doActionBuilder = new PreviewPostActionBuilder<T>();
		private readonly PreviewPostActionBuilder<T> _undoActionBuilder = new PreviewPostActionBuilder<T>();
		private readonly PreviewPostActionBuilder<T> _itemFinalizationActionBuilder = new PreviewPostActionBuilder<T>();

		/// <summary>
		/// Initializes a new instance of the <see cref="UndoableDeploymentActionBuilder{T}"/> class.
		/// </summary>
		/// <param name="contextItem">The context item.</param>
		/// <param name="initAction">The init action.</param>
		/// <param name="doAction">The do action.</param>
		/// <param name="undoAction">The undo action.</param>
		/// <param name="finalizationAction">The finalization action.</param>
		/// <exception cref="System.ArgumentNullException">
		/// contextItem
		/// or
		/// initAction
		/// or
		/// doAction
		/// or
		/// undoAction
		/// or
		/// finalizationAction
		/// </exception>
		public UndoableDeploymentActionBuilder(
			T contextItem,
			Action<T> initAction,
			Action<T> doAction,
			Action<T> undoAction,
			Action<T> finalizationAction)
		{
			// All four delegates are checked before the context item, so a call with several nulls
			// reports the first missing delegate.
			if (initAction == null) throw new ArgumentNullException(nameof(initAction));
			if (doAction == null) throw new ArgumentNullException(nameof(doAction));
			if (undoAction == null) throw new ArgumentNullException(nameof(undoAction));
			if (finalizationAction == null) throw new ArgumentNullException(nameof(finalizationAction));
			_contextItem = contextItem ?? throw new ArgumentNullException(nameof(contextItem));

			// The constructor fixes each phase's main action; nothing else in the class replaces
			// it.
			_initActionBuilder.WithAction(initAction);
			_doActionBuilder.WithAction(doAction);
			_undoActionBuilder.WithAction(undoAction);
			_itemFinalizationActionBuilder.WithAction(finalizationAction);
		}

		/// <summary>
		/// Withes the description.
		/// </summary>
		/// <param name="description">The description.</param>
		/// <returns></returns>
		/// <exception cref="System.ArgumentException">description</exception>
		public UndoableDeploymentActionBuilder<T> WithDescription(string description)
        {
            // Null, empty or whitespace-only text is rejected; a valid call overwrites any earlier
            // description, so the last one wins.
            if (string.IsNullOrWhiteSpace(description))
                throw new ArgumentException(description);

            _description = description;
			return this;
		}

		/// <inheritdoc cref="UndoableActionBuilder{TContextItem}.WithPreviewInitAction"/>
		public UndoableDeploymentActionBuilder<T> WithPreviewInitAction(Action<T> previewInitAction)
		{
			// The preview delegate is passed on without a null check here; what a null does is up
			// to PreviewPostActionBuilder.
			_initActionBuilder.WithPreviewAction(previewInitAction);
			return this;
		}

		/// <inheritdoc cref="UndoableActionBuilder{TContextItem}.WithPostInitAction"/>
		public UndoableDeploymentActionBuilder<T> WithPostInitAction(Action<T> postInitAction)
		{
			_initActionBuilder.WithPostAction(postInitAction);
			return this;
		}

		/// <inheritdoc cref="UndoableActionBuilder{TContextItem}.WithPreviewDoAction"/>
		public UndoableDeploymentActionBuilder<T> WithPreviewDoAction(Action<T> previewDoAction)
		{
			_doActionBuilder.WithPreviewAction(previewDoAction);
			return this;
		}

		/// <inheritdoc cref="UndoableActionBuilder{TContextItem}.WithPostDoAction"/>
		public UndoableDeploymentActionBuilder<T> WithPostDoAction(Action<T> postDoAction)
		{
			_doActionBuilder.WithPostAction(postDoAction);
			return this;
		}

		/// <inheritdoc cref="UndoableActionBuilder{TContextItem}.WithPreviewUndoAction"/>
		public UndoableDeploymentActionBuilder<T> WithPreviewUndoAction(Action<T> previewUndoAction)
		{
			_undoActionBuilder.WithPreviewAction(previewUndoAction);
			return this;
		}

		/// <inheritdoc cref="UndoableActionBuilder{TContextItem}.WithPostUndoAction"/>
		public UndoableDeploymentActionBuilder<T> WithPostUndoAction(Action<T> postUndoAction)
		{
			_undoActionBuilder.WithPostAction(postUndoAction);
			return this;
		}

		/// <inheritdoc cref="UndoableActionBuilder{TContextItem}.WithPreviewItemFinalizationAction"/>
		public UndoableDeploymentActionBuilder<T> WithPreviewItemFinalizationAction(Action<T> itemPreviewDisposeAction)
		{
			// Preview and post finalization delegates go to the same phase builder as the
			// finalization action from the constructor.
			_itemFinalizationActionBuilder.WithPreviewAction(itemPreviewDisposeAction);
			return this;
		}

		/// <inheritdoc cref="UndoableActionBuilder{TContextItem}.WithPostItemFinalizationAction"/>
		public UndoableDeploymentActionBuilder<T> WithPostItemFinalizationAction(Action<T> itemPostDisposeAction)
		{
			_itemFinalizationActionBuilder.WithPostAction(itemPostDisposeAction);
			return this;
		}

		public Actions.UndoableDeploymentAction<T> Build()
		{
			// Without a usable description the action gets the fallback text. Each Build call
			// creates a new action over the same context item, so several actions can share one
			// context.
			return new Actions.UndoableDeploymentAction<T>(
                string.IsNullOrWhiteSpace(_description) ? "Undoable deployment action" : _description,
				_contextItem,
				_initActionBuilder.Build(),
				_doActionBuilder.Build(),
				_undoActionBuilder.Build(),
				_itemFinalizationActionBuilder.Build());
		}
	}
}
