using System;
using System.ComponentModel;
using Dorladex.Models;
using Dorladex.Models.Core;

#if IOS
using UIKit;
#elif ANDROID
using Android.Views;
#endif

namespace Dorladex.ViewModels.Help
{
	public class HelpTopicsItemViewModel : ViewModel
	{
		private readonly HelpTopic helpTopic;
		private readonly string category;

		public HelpTopicsItemViewModel(HelpTopic helpTopic)
		{
			this.helpTopic = helpTopic;
			this.helpTopic.PropertyChanged += OnHelpTopicPropertyChanged;
		}

		public HelpTopicsItemViewModel(string category)
		{
			this.category = category;
		}

		public HelpTopic HelpTopic { get { return helpTopic; } }

		public string Category
		{
			get
			{
				if (helpTopic != null)
					return helpTopic.Category;

				return category;
			}
		}

		public string Title
		{
			get
			{
				if (helpTopic != null)
					return helpTopic.Subject;
				
				return category;
			}
		}

		public string Details
		{
			get
			{
				if (helpTopic != null)
					return helpTopic.Summary.Replace("\r\n", " ");

				return null;
			}
		}

		public HelpTopicType Type
		{
			get
			{
				if (helpTopic != null)
					return HelpTopic.Type;
				return HelpTopicType.None;
			}
		}
		

		protected override void OnDisposed()
		{
			if (helpTopic != null)
				helpTopic.PropertyChanged -= OnHelpTopicPropertyChanged;
			base.OnDisposed();
		}

		

		#region Event Handlers

		private void OnHelpTopicPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var propertyName = e.PropertyName;
			switch (propertyName)
			{
				case "Subject":
				{
					OnPropertyChanged("Title");
					break;
				}
				case "Summary":
				{
					OnPropertyChanged("Details");
					break;
				}
			}
		}

		#endregion
	}
}
