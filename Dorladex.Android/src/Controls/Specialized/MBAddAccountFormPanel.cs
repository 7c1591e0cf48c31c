/*
 * Hosts the bank, card and choose forms at the same origin and shows the one named by
 * SelectedForm. The first change away from None switches visibility instantly; later changes
 * cross-fade through AnimateForms. Measuring reports only the selected form's size, so the panel's
 * height follows whichever form is showing.
 */
using System;
using Android.Content;
using Android.Util;
using Dorladex.ViewModels.Accounts;
using Dorladex.Controls;

namespace Dorladex.Controls.Specialized
{
	internal class MBAddAccountFormPanel : MBView, IMBForm
	{

#region Variables
		private AddAccountForms selectedForm;

		private MBAddAccountBankForm formBank;
		private MBAddAccountCardForm formCard;
		private MBAddAccountChooseForm formChoose;
		private bool isAnimating;
#endregion

#region Public
		public MBAddAccountFormPanel()
		{

		}

		public MBAddAccountFormPanel(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}
#endregion

#region MBAddAccountForm
		public AddAccountForms SelectedForm
		{
			get
			{
				return selectedForm;
			}
			set
			{
				// Views are updated only after all three forms are attached. Before that, each
				// Add*Form call applies the current selection when its form arrives.
				if (selectedForm != value)
				{
					var oldValue = selectedForm;
					selectedForm = value;
					if (formBank != null && formCard != null && formChoose != null)
					{
						// Animate?
						if (oldValue == AddAccountForms.None)
						{
							// Update Visibility
							formBank.SetVisibility(value == AddAccountForms.Bank);
							formCard.SetVisibility(value == AddAccountForms.Card);
							formChoose.SetVisibility(value == AddAccountForms.Choose);

							// Invalidate
							this.SetNeedsLayoutOnSuperviews();
						}
						else AnimateForms(oldValue, value);
					}
				}
			}
		}

		/// <summary>
		/// The form's visibility is set from the current selection before it is added, and the
		/// ancestors are asked to relayout.
		/// </summary>
		public void AddBankForm(MBAddAccountBankForm form)
		{
			// Save
			formBank = form;
			formBank.SetVisibility(selectedForm == AddAccountForms.Bank);

			// Add
			AddSubview(formBank);

			// Invalidate
			this.SetNeedsLayoutOnSuperviews();
		}

		public void AddCardForm(MBAddAccountCardForm form)
		{
			// Save
			formCard = form;
			formCard.SetVisibility(selectedForm == AddAccountForms.Card);

			// Add
			AddSubview(formCard);

			// Invalidate
			this.SetNeedsLayoutOnSuperviews();
		}

		public void AddChooseForm(MBAddAccountChooseForm form)
		{
			// Save
			formChoose = form;
			formChoose.SetVisibility(selectedForm == AddAccountForms.Choose);

			// Add
			AddSubview(formChoose);

			// Invalidate
			this.SetNeedsLayoutOnSuperviews();
		}
#endregion

		/// <summary>
		/// Only the selected form is measured. None, or a selection whose form has not been added
		/// yet, measures as MBSizeF.Empty.
		/// </summary>
		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			MBView view = GetView(selectedForm);
			if (view != null) return view.Measure(size);
			return MBSizeF.Empty;
		}

		protected override void OnLayout(bool changed)
		{
			// While isAnimating is true, layout leaves the forms where they are.
			if (isAnimating) return;
			
			// Position Views
			PositionViews();
		}

		/// <summary>
		/// Every attached form, including hidden ones, is framed at (0,0) with its own measured
		/// size, so whichever form becomes visible is already placed.
		/// </summary>
		private void PositionViews()
		{
			MBRectangleF frame = GetRelativeFrame();
			MBSizeF size = frame.Size;
			if (formBank != null)
			{
				var formSize = formBank.Measure(size);
				formBank.SetFrame(new MBRectangleF(0, 0, formSize.Width, formSize.Height), false);
			}
			if (formCard != null)
			{
				var formSize = formCard.Measure(size);
				formCard.SetFrame(new MBRectangleF(0, 0, formSize.Width, formSize.Height), false);
			}
			if (formChoose != null)
			{
				var formSize = formChoose.Measure(size);
				formChoose.SetFrame(new MBRectangleF(0, 0, formSize.Width, formSize.Height), false);
			}
		}

		/// <summary>
		/// The new view is made fully transparent and visible first. The old view fades out over
		/// 200 ms, is then hidden, and the ancestors are asked to relayout so the panel resizes to
		/// the new form. Only after that does the new view fade in over 200 ms.
		/// </summary>
		private void AnimateForms(AddAccountForms oldForm, AddAccountForms newForm)
		{
			MBSizeF size = GetRelativeFrame().Size;
			MBView oldView = GetView(oldForm);
			MBView newView = GetView(newForm);

			// Difine Starting Views
			newView.Opacity = 0.0f;
			newView.SetVisibility(true);

			// Setup Animation
			MBAnimationChain animation = new MBAnimationChain();
			animation.StartWith(
				() => MBAnimation.FadeOutView(oldView, TimeSpan.FromMilliseconds(200)),
				() =>
				{
					oldView.SetVisibility(false);
					this.SetNeedsLayoutOnSuperviews();
				});
			animation.Then(
				() => MBAnimation.FadeInView(newView, TimeSpan.FromMilliseconds(200)));

			// Animate
			isAnimating = false;
			animation.Execute(delegate
			{
				isAnimating = false;
			}
			, null);
		}

		/// <summary>
		/// Maps a selection to its attached form. Any other value, or a form that has not been
		/// added, gives null.
		/// </summary>
		private MBView GetView(AddAccountForms form)
		{
			switch (form)
			{
				case AddAccountForms.Bank:
					return formBank;
				case AddAccountForms.Card:
					return formCard;
				case AddAccountForms.Choose:
					return formChoose;
			}

			return null;
		}
	}
}
