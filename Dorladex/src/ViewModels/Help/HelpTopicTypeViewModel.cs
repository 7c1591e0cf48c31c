using System;
using Dorladex.Models;
using Dorladex.Resources;

#if IOS
using UIKit;
#elif ANDROID
using Android.Views;
#endif

namespace Dorladex.ViewModels.Help
{
	public class HelpTopicTypeViewModel : ViewModel
	{
		private HelpTopicType type;
		public HelpTopicTypeViewModel(HelpTopicType type)
		{
			this.type = type;
		}

		public HelpTopicType Type
		{
			get { return type; }
		}

		public string Title
		{
			get
			{
				switch (type)
				{
					case HelpTopicType.GetStarted: return Strings.HelpTopicTypeGetStarted;
					case HelpTopicType.CommonQuestions: return Strings.HelpTopicTypeCommonQuestions;
					case HelpTopicType.NewFeatures: return Strings.HelpTopicTypeNewFeatures;
					case HelpTopicType.About: return Strings.HelpTopicTypeAbout;
					case HelpTopicType.Popular: return Strings.HelpTopicTypePopular;
					case HelpTopicType.Billers: return Strings.HelpTopicTypeBillers;
					case HelpTopicType.Payments: return Strings.HelpTopicTypePayments;
				}
				return null;
			}
		}
	}
}
