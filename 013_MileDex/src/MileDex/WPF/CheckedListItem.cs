namespace MileDex.WPF
{
	/// <summary>
	/// View model for list items that have a check box.
	/// Set the ItemsSource to List of CheckedListItems
	/// </summary>
	public class CheckedListItem<T> : BindableBase
	{
		private T _item;
		private bool _isChecked;

		public T Item
		{
			get => _item;
			set => SetProperty(ref _item, value);
		}

		public bool IsChecked
		{
			get => _isChecked;
			set => SetProperty(ref _isChecked, value);
		}

		public CheckedListItem()
		{
		}

		/// <summary>
		/// The fields are assigned directly, bypassing SetProperty.
		/// </summary>
		public CheckedListItem(T item, bool isChecked = false)
		{
			_item = item;
			_isChecked = isChecked;
		}
	}
}
