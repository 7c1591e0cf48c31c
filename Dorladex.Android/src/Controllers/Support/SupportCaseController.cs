/*
 * Shows one support case: a header with the case title, the list of its messages and an input for
 * adding a message, all inside a SupportContentPanel. Each part is built by its own helper from
 * the view model and then handed to the panel's AddHeader, AddMessages and AddInput.
 */
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Support;
using Dorladex.Controllers.Support.Popups;

namespace Dorladex.Controllers.Support
{
	[global::Android.App.Activity(Name = "com.dorladex.android.support.SupportCaseActivity", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
	class SupportCaseController : DorladexController
	{
		public SupportCaseController()
			: base(new SupportCaseViewModel())
		{
		}

		protected override void OnInitialized()
		{
			SupportCaseViewModel viewModel = GetViewModel<SupportCaseViewModel>();

			Title = Strings.SupportTitle;

			SupportHeader header = InitializeHeader();
			SupportMessageList messages = InitializeMessages();
			SupportInput input = InitializeInput();

			// The whole panel stays hidden until IsReady, and the input area separately follows
			// IsMessageVisible.
			var contentPanel = new SupportContentPanel
			{
				IsInputVisibleBinding = new Binding(viewModel, "IsMessageVisible"),
				IsVisibleBinding = new Binding(viewModel, "IsReady"),
			};
			contentPanel.AddHeader(header);
			contentPanel.AddMessages(messages);
			contentPanel.AddInput(input);

			AddControlView(contentPanel);
		}

		SupportHeader InitializeHeader()
		{
			SupportCaseViewModel viewModel = GetViewModel<SupportCaseViewModel>();
			return new SupportHeader
			{
				CaseTitleBinding = new Binding(viewModel, "Title"),
			};
		}

		SupportMessageList InitializeMessages()
		{
			SupportCaseViewModel viewModel = GetViewModel<SupportCaseViewModel>();
			return new SupportMessageList
			{
				ItemsBinding = new Binding(viewModel, "Messages"),
			};
		}

		SupportInput InitializeInput()
		{
			SupportCaseViewModel viewModel = GetViewModel<SupportCaseViewModel>();
			// The input gets no binding to the view model, only AddMessageCommand.
			return new SupportInput
			{
				AddMessageCommand = viewModel.AddMessageCommand,
			};
		}
	}
}
