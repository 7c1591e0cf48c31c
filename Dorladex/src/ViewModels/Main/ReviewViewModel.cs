using System;
using Dorladex.Models;

namespace Dorladex.ViewModels.Main
{
	/// <summary>
	/// Asks the user to rate the app with one to five stars. Four or five stars lead to the store
	/// review, fewer stars to the support screen; every way out of the prompt is remembered in the
	/// settings so the prompt is not shown again too soon.
	/// </summary>
	public class ReviewViewModel : ViewModel
	{
		/// <summary>
		/// The lowest rating that counts as satisfied.
		/// </summary>
		private const int SatisfiedRating = 4;

		private readonly ICommand starCommand;
		private readonly ICommand submitCommand;
		private readonly ICommand cancelCommand;
		private readonly ICommand satisfiedReviewCommand;
		private readonly ICommand satisfiedRemindCommand;
		private int rating;
		private bool isSatisfiedVisible;
		private bool isUnsatisfiedVisible;

		public ReviewViewModel()
		{
			starCommand = new Command<int>(Star);
			submitCommand = new Command(Submit);
			cancelCommand = new Command(Cancel);
			satisfiedReviewCommand = new Command(SatisfiedReview);
			satisfiedRemindCommand = new Command(SatisfiedRemind);
		}

		public ICommand StarCommand
		{
			get { return starCommand; }
		}

		public ICommand SubmitCommand
		{
			get { return submitCommand; }
		}

		public ICommand CancelCommand
		{
			get { return cancelCommand; }
		}

		public ICommand SatisfiedReviewComand
		{
			get { return satisfiedReviewCommand; }
		}

		public ICommand SatisfiedRemindCommand
		{
			get { return satisfiedRemindCommand; }
		}

		public bool Star1Filled
		{
			get { return rating >= 1; }
		}

		public bool Star2Filled
		{
			get { return rating >= 2; }
		}

		public bool Star3Filled
		{
			get { return rating >= 3; }
		}

		public bool Star4Filled
		{
			get { return rating >= 4; }
		}

		public bool Star5Filled
		{
			get { return rating >= 5; }
		}

		public bool DidRate
		{
			get { return rating > 0; }
		}

		public bool IsSatisfiedVisible
		{
			get { return isSatisfiedVisible; }
			private set
			{
				if (isSatisfiedVisible != value)
				{
					isSatisfiedVisible = value;
					OnPropertyChanged("IsSatisfiedVisible");
				}
			}
		}

		public bool IsUnsatisfiedVisible
		{
			get { return isUnsatisfiedVisible; }
			private set
			{
				if (isUnsatisfiedVisible != value)
				{
					isUnsatisfiedVisible = value;
					OnPropertyChanged("IsUnsatisfiedVisible");
				}
			}
		}

		protected override void OnInitialized()
		{
			Analytics.OnReviewViewed();
		}

		private void Star(int stars)
		{
			if (rating != stars)
			{
				rating = stars;
				// Every star and the submit button follow the rating.
				OnPropertyChanged("");
			}
		}

		/// <summary>
		/// A low rating shows the unsatisfied panel for a moment and then opens support, where the
		/// problem can be reported; closing the panel first declines that.
		/// </summary>
		private void Submit()
		{
			if (!DidRate)
			{
				return;
			}

			if (rating >= SatisfiedRating)
			{
				Analytics.OnReviewSatisfied();
				IsSatisfiedVisible = true;
				return;
			}

			Analytics.OnReviewUnsatisfied();
			IsUnsatisfiedVisible = true;
			SaveDismissal(() => Defer(TimeSpan.FromSeconds(3.0), () =>
			{
				Analytics.OnReviewUnsatisfiedSupport();
				Navigator.Back();
				Navigator.ViewSupport(fromReview: true);
			}));
		}

		/// <summary>
		/// Closing from the unsatisfied panel has already been recorded by Submit.
		/// </summary>
		private void Cancel()
		{
			if (isUnsatisfiedVisible)
			{
				Analytics.OnReviewUnsatisfiedDeclined();
				Navigator.Back();
				return;
			}

			if (isSatisfiedVisible)
			{
				Analytics.OnReviewSatisfiedDeclined();
			}
			else
			{
				Analytics.OnReviewDeclined();
			}

			SaveDismissal(Navigator.Back);
		}

		/// <summary>
		/// The review is written in the store, so the prompt never needs to come back.
		/// </summary>
		private void SatisfiedReview()
		{
			Analytics.OnReviewSatisfiedAccepted();
			Client.UpdateSettings(reviewDismissed: DateTime.MaxValue, callback: error => { });
			Navigator.Back();
			Navigator.ReviewSystemPrompt();
		}

		private void SatisfiedRemind()
		{
			Analytics.OnReviewSatisfiedRemind();
			SaveDismissal(Navigator.Back);
		}

		/// <summary>
		/// Stores when and how often the prompt was put off; the callback runs whatever the update
		/// returns.
		/// </summary>
		private void SaveDismissal(Action callback)
		{
			IsBusy = true;
			Client.UpdateSettings(reviewDismissed: DateTime.UtcNow, reviewDismissCount: Client.Settings.ReviewDismissCount + 1, callback: error =>
			{
				IsBusy = false;

				if (IsDisposed)
				{
					return;
				}

				callback();
			});
		}
	}
}
