/*
 * Wraps an MBBillShardPanelGeneric view in a table view panel and exposes the view's Details text
 * as a Description property that a Binding can drive. DescriptionBinding owns whichever binding is
 * current: replacing it disposes the old one, targets the new one at Description and pushes the
 * source value in at once. UpdateDescriptionBinding re-points the existing binding in place or
 * creates one if there is none, and disposal clears the binding before the base panel is torn
 * down.
 */
using System;
using Dorladex.Data;

namespace Dorladex.Controls.Specialized
{
	internal class BillShardPanelGeneric : DynamicTableViewPanel
	{
		private Binding descriptionBinding;

		public BillShardPanelGeneric(DynamicTableViewCell cell) : base(new MBBillShardPanelGeneric(cell.View))
		{
		}

		public MBBillShardPanelGeneric View => (MBBillShardPanelGeneric)base.View;

		public string Description
		{
			get { return View.Details; }
			set
			{
				// Change notification fires only on a real change, so a binding that writes back
				// the same text raises nothing.
				if (View.Details != value)
				{
					View.Details = value;
					OnPropertyChanged(nameof(Description));
				}
			}
		}

		public Binding DescriptionBinding
		{
			get { return descriptionBinding; }
			set
			{
				if (descriptionBinding != value)
				{
					// The panel owns the binding it holds, so a replaced binding is disposed;
					// assigning the same instance again does nothing.
					if (descriptionBinding != null)
						descriptionBinding.Dispose();

					descriptionBinding = value;

					if (descriptionBinding != null)
					{
						descriptionBinding.Target = this;
						descriptionBinding.TargetPath = nameof(Description);
						descriptionBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(DescriptionBinding));
				}
			}
		}

		public void UpdateDescriptionBinding(object source, string sourcePath)
		{
			UpdateDescriptionBinding(source, sourcePath, null);
		}

		public void UpdateDescriptionBinding(object source, string sourcePath, IValueConverter converter)
		{
			if (descriptionBinding == null)
			{
				DescriptionBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				// Re-pointing the live binding keeps its Target and TargetPath; UpdateTarget then
				// refreshes Description from the new source.
				descriptionBinding.Converter = converter;
				descriptionBinding.Source = source;
				descriptionBinding.SourcePath = sourcePath;
				descriptionBinding.UpdateTarget();
			}
		}

		protected override void OnDisposed()
		{
			// Going through the setter disposes the binding and raises DescriptionBinding's change
			// notification before the base panel is disposed.
			DescriptionBinding = null;
			base.OnDisposed();
		}
	}
}
