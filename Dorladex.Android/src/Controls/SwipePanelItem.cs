using Dorladex.Data;

namespace Dorladex.Controls
{
	/// <summary>
	/// Representation of a <see cref="MBSwipePanelItem" />.
	/// </summary>
	class SwipePanelItem : Control<MBSwipePanelItem>
	{
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public SwipePanelItem()
			: this(new MBSwipePanelItem())
		{
		}

		/// <summary>
		/// Bind constructor
		/// </summary>
		/// <param name="view">Bind view.</param>
		public SwipePanelItem(MBSwipePanelItem view)
			: base(view)
		{
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets value indiciating whether to track analytics for this view.
		/// </summary>
		public string AnalyticsName
		{
			get { return View.AnalyticsName; }
			set
			{
				// Change notification is raised only on a real change, which keeps bindings from
				// looping.
				if (View.AnalyticsName != value)
				{
					View.AnalyticsName = value;
					OnPropertyChanged(nameof(AnalyticsName));
				}
			}
		}
		/// <summary>
		/// Gets or sets data binding which populates <see cref="AnalyticsName" />.
		/// </summary>
		public Binding AnalyticsNameBinding
		{
			get { return analyticsNameBinding; }
			set
			{
				if (analyticsNameBinding != value)
				{
					// The replaced binding is disposed here, so this control owns any binding it
					// is given.
					if (analyticsNameBinding != null) analyticsNameBinding.Dispose();

					analyticsNameBinding = value;

					if (analyticsNameBinding != null)
					{
						analyticsNameBinding.Target = this;
						analyticsNameBinding.TargetPath = nameof(AnalyticsName);
						// Pushes the source value into AnalyticsName at once instead of waiting
						// for a source change.
						analyticsNameBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(AnalyticsNameBinding));
				}
			}
		}

		/// <summary>
		/// Analytics name data binding backstore
		/// </summary>
		private Binding analyticsNameBinding;
		#endregion

		#region Methods

		/// <summary>
		/// Called when the view is disposed.
		/// </summary>
		protected override void OnDisposed()
		{
			// Setting null goes through the setter, which disposes the current binding.
			AnalyticsNameBinding = null;

			base.OnDisposed();
		}
		#endregion
	}
}
