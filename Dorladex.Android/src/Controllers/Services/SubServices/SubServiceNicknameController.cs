/*
 * Runs the Android activity where a sub-service's nickname is edited: a description, one text
 * field and an update button, stacked in a scrollable RootGrid and tied to a
 * SubServiceNicknameViewModel that the constructor creates.
 */
namespace Dorladex.Controllers.Services.SubServices
{
   using Android.App;
   using Android.Content;
   using Android.Content.PM;
   using Android.OS;
   using Dorladex.Controls;
   using Dorladex.Data;
   using Dorladex.Resources;
   using Dorladex.ViewModels;
   using Dorladex.ViewModels.Services.SubServices;

   [Activity(Name = "com.dorladex.android.services.SubServiceNicknameActivity", ScreenOrientation = ScreenOrientation.Portrait)]
   class SubServiceNicknameController : DorladexController, IInputController
   {
      public SubServiceNicknameController() : base(new SubServiceNicknameViewModel()) { }

      protected override void OnInitialized()
      {
         var viewModel = this.GetViewModel<SubServiceNicknameViewModel>();
         // configure navigation bar
         this.Title = Strings.NicknameTitle;
         // layout
         var content = new RootGrid();
         content.Add(MBGridSizing.Auto, new Label() { Font = Fonts.FontNormal, Text = Strings.NicknameDescription, TextAlignment = MBTextAlignment.Center });
         content.Add(MBGridSizing.Fixed, 20);
         content.Add(MBGridSizing.Auto, new FormInputField()
         {
            MaxLength = viewModel.MaxNicknameLength,
            PlaceholderText = Strings.ServiceNickname,
            ReturnKeyType = MBReturnKeyType.Done,
            TabIndex = 1,
            TextBinding = new Binding(this.ViewModel, "Nickname", BindingMode.TwoWay),
         });
         content.Add(MBGridSizing.Fixed, 20);
         // The button runs SubmitCommand, is enabled only while CanSubmit is true, and shows
         // progress while IsBusy is true.
         content.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new Button(MBButtonStyle.Theme)
         {
            Command = viewModel.SubmitCommand,
            IsEnabledBinding = new Binding(viewModel, "CanSubmit"),
            IsProgressVisibleBinding = new Binding(viewModel, "IsBusy"),
            Text = Strings.CommandUpdateNickname,
         });
         this.AddScrollableRootGrid(content, true);
      }
   }
}
