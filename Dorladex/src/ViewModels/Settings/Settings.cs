/*
 * View models for settings screens: theme choice, sound and vibration toggles, a PIN timeout
 * picker and account deletion. ThemeViewModel and SoundsViewModel take Client.Settings in
 * OnInitialized, listen to its PropertyChanged until OnDisposed, and write changes through
 * Client.UpdateSettings. Those callbacks check IsDisposed before touching view state.
 * DeleteAccountViewModel chains RemoveUser and then SignOut, passing each step's start time and a
 * minimum duration to DeferAtLeast before it shows an error or navigates.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Dorladex.Collections;
using Dorladex.Models;
using Strings = Dorladex.Resources.Strings;

namespace Dorladex.ViewModels.Settings
{
   /// <summary>
   /// Keeps two selections apart: CurrentTheme mirrors the stored setting, while SelectedTheme is
   /// the user's pick, and only Save sends that pick to Client.
   /// </summary>
   public class ThemeViewModel:ViewModel
   {
       public const string PropertyItems = "Items";
       public const string PropertySelectedTheme = "SelectedTheme";
       public const string PropertyThemeEnabled = "ThemeEnabled";

      private ICommand commandSave;
      private ICommand commandShare;
      private ThemeColorViewModel currentTheme;
      private ThemeColorViewModel selectedTheme;
      private ProjectedObservableCollection<Theme,ThemeColorViewModel> items;
      private Models.Settings settings;
      public ThemeViewModel()
      {
         commandSave=new Command(Save);
         commandShare=new Command(Share);
      }
      public ICommand SaveCommand
      {
         get{return commandSave;}
      }
      public ICommand ShareCommand
      {
         get{return commandShare;}
      }
      public ObservableCollection<ThemeColorViewModel> Items
      {
         get{return items;}
      }
      public bool ThemeEnabled
      {
         // Reads false before OnInitialized and after OnDisposed, because settings is null then.
         get{return settings!=null && settings.ThemeEnabled;}
      }
      public bool CanSubmit
      {
         get{return !IsBusy && !IsDisposed;}
      }
      public ThemeColorViewModel CurrentTheme
      {
         get{return currentTheme;}
         private set
         {
            if(currentTheme!=value)
            {
               currentTheme=value;
               OnPropertyChanged("CurrentTheme");
            }
         }
      }
      public ThemeColorViewModel SelectedTheme
      {
         get{return selectedTheme;}
         set
         {
            if(selectedTheme!=value)
            {
               selectedTheme=value;
               OnPropertyChanged("SelectedTheme");
            }
         }
      }
      protected override void OnInitialized()
      {
         Analytics.OnThemeViewed();
         settings=Client.Settings;
         // The subscription is undone in OnDisposed, which also nulls settings.
         settings.PropertyChanged+=OnSettingsPropertyChanged;
         Client.UpdateSettings();
         var values=Enum.GetValues(typeof(Theme)).Cast<Theme>().Distinct();
         items=new ProjectedObservableCollection<Theme,ThemeColorViewModel>(values,c=>new ThemeColorViewModel(c));
         // Indexes by the enum's numeric value: the distinct Theme values run 0..n-1, in the
         // order Enum.GetValues produces (the named themes are aliases of them).
         currentTheme=items[(Int32)settings.Theme];
         selectedTheme=currentTheme;
         // The empty property name notifies bindings that every property changed. This is needed
         // because currentTheme and selectedTheme were set through their fields, which bypasses
         // the setters' notifications.
         OnPropertyChanged(String.Empty);
      }
      protected override void OnDisposed()
      {
         if(settings!=null)
         {
            settings.PropertyChanged-=OnSettingsPropertyChanged;
            settings=null;
         }
         base.OnDisposed();
      }
      /// <summary>
      /// Every notification raised here also re-raises CanSubmit, including the String.Empty one
      /// from OnInitialized, so bindings recheck it whenever any property changes.
      /// </summary>
      protected override void OnPropertyChanged(String propertyName)
      {
         base.OnPropertyChanged(propertyName);
         base.OnPropertyChanged("CanSubmit");
      }
      private void Save()
      {
         // When themes are not enabled, nothing is saved. The user is offered the share view
         // instead, and only the confirm action navigates there.
         if(!settings.ThemeEnabled)
         {
            MessageBox.ShowConfirmation(
               Strings.ThemeShareTitle,
               Strings.ThemeShareDescription,
               Strings.CommandShareApp,
               Strings.CommandNotNow,
               ()=>
               {
                  Navigator.ViewShare();
               }
            );
            return;
         }
         // IsBusy stays true until the callback runs, so CanSubmit reads false while the request
         // is pending.
         IsBusy=true;
         var theme=selectedTheme.Theme;
         Analytics.OnThemeUpdated(theme,true);
         Client.UpdateSettings(theme:theme,callback:(error)=>
         {
            // IsBusy is cleared before the IsDisposed check, so it is reset even when the view
            // model was disposed meanwhile.
            IsBusy=false;
            if(IsDisposed)
            {
               return;
            }
            if(error!=null)
            {
               MessageBox.ShowError(error);
            }
            else
            {
               // CurrentTheme is not set here. It follows the settings' "Theme" notification in
               // OnSettingsPropertyChanged.
               Navigator.Back();
            }
         });
      }
      private void Share()
      {
         Navigator.ViewShare();
      }
      private void OnSettingsPropertyChanged(Object sender,PropertyChangedEventArgs e)
      {
         switch(e.PropertyName)
         {
         case "Theme":
            // Uses the same numeric-value indexing as OnInitialized, so a stored theme outside the
            // item range would throw here.
            CurrentTheme=items[(Int32)settings.Theme];
            break;
         case "ThemeEnabled":
            OnPropertyChanged("ThemeEnabled");
            break;
         }
      }
   }
   public class SoundsViewModel:ViewModel
   {
      private Models.Settings settings;
      /// <summary>
      /// These hold the inverse of the settings' SoundsDisabled and VibrationsDisabled flags.
      /// </summary>
      private Boolean soundsEnabled;
      private Boolean vibrationsEnabled;
      public SoundsViewModel()
      {
      }
      public Boolean SoundsEnabled
      {
         get{return soundsEnabled;}
         set
         {
            if(soundsEnabled!=value)
            {
               // The field is assigned before UpdateSetting, because UpdateSetting reads the new
               // value from it.
               soundsEnabled=value;
               UpdateSetting();
               OnPropertyChanged("SoundsEnabled");
            }
         }
      }
      public Boolean VibrationsEnabled
      {
         get{return vibrationsEnabled;}
         set
         {
            if(vibrationsEnabled!=value)
            {
               vibrationsEnabled=value;
               UpdateSetting();
               OnPropertyChanged("VibrationsEnabled");
            }
         }
      }
      protected override void OnInitialized()
      {
         settings=Client.Settings;
         settings.PropertyChanged+=OnSettingsPropertyChanged;
         soundsEnabled=!settings.SoundsDisabled;
         vibrationsEnabled=!settings.VibrationsDisabled;
         OnPropertyChanged(String.Empty);
         base.OnInitialized();
      }
      protected override void OnDisposed()
      {
         if(settings!=null)
         {
            settings.PropertyChanged-=OnSettingsPropertyChanged;
            settings=null;
         }
         base.OnDisposed();
      }
      /// <summary>
      /// Compares both wanted flags with the stored ones and sends one request for each that
      /// differs. For example, switching sounds off gives sound = true against SoundsDisabled =
      /// false, so only a soundsDisabled:true request goes out, while vibrations send nothing.
      /// </summary>
      private void UpdateSetting()
      {
         var sound=!soundsEnabled;
         var vibrations=!vibrationsEnabled;
         if(sound!=settings.SoundsDisabled)
         {
            Client.UpdateSettings(soundsDisabled:sound,callback:(error)=>
            {
               if(IsDisposed)
               {
                  return;
               }
               if(error!=null)
               {
                  // On failure the field is reverted to the stored value and notified directly.
                  // Going through the setter would issue another UpdateSetting request.
                  soundsEnabled=!settings.SoundsDisabled;
                  OnPropertyChanged("SoundsEnabled");
                  MessageBox.ShowError(Strings.CouldNotSave);
               }
            });
         }
         if(vibrations!=settings.VibrationsDisabled)
         {
            Client.UpdateSettings(vibrationsDisabled:vibrations,callback:(error)=>
            {
               if(IsDisposed)
               {
                  return;
               }
               if(error!=null)
               {
                  vibrationsEnabled=!settings.VibrationsDisabled;
                  OnPropertyChanged("VibrationsEnabled");
                  MessageBox.ShowError(Strings.CouldNotSave);
               }
            });
         }
      }
      private void OnSettingsPropertyChanged(Object sender,PropertyChangedEventArgs e)
      {
         switch(e.PropertyName)
         {
         case "SoundsDisabled":
            // Writes the field rather than the property, so a change that comes from settings is
            // not sent back to Client.
            soundsEnabled=!settings.SoundsDisabled;
            OnPropertyChanged("SoundsEnabled");
            break;
         case "VibrationsDisabled":
            vibrationsEnabled=!settings.VibrationsDisabled;
            OnPropertyChanged("VibrationsEnabled");
            break;
         }
      }
   }
   public class ChoosePinTimeoutViewModel:PickerViewModel<PinTimeout>
   {
      public ChoosePinTimeoutViewModel()
      {
      }
      protected override void OnInitialized()
      {
         // Lists the five timeouts the picker offers. Values is assigned before an initial value
         // is selected.
         Values=new[] { PinTimeout.Immediate,PinTimeout.FiveMinutes,PinTimeout.FifteenMinutes,PinTimeout.ThirtyMinutes,PinTimeout.SixtyMinutes };
         if(HasParameter("InitialValue"))
         {
            // The InitialValue parameter is read as an Int32 and cast to PinTimeout.
            SelectByValue((PinTimeout)GetParameterAsInt32("InitialValue"));
         }
         base.OnInitialized();
      }
   }
   public class DeleteAccountViewModel:ViewModel
   {
      public DeleteAccountViewModel()
      {
      }
      protected override void OnInitialized()
      {
         // The removal starts from a 1 ms Defer rather than directly inside OnInitialized.
         Defer(
            TimeSpan.FromMilliseconds(1),
            ()=>
            {
               var message=GetParameter("Message");
               // Taken before the request, so the 3-second minimum passed to DeferAtLeast counts
               // from when the removal began.
               var start=DateTime.UtcNow;
               Client.RemoveUser(message,error=>
               {
                  if(IsDisposed)
                  {
                     return;
                  }
                  DeferAtLeast(
                     TimeSpan.FromSeconds(3),
                     start,
                     ()=>
                     {
                        if(IsDisposed)
                        {
                           return;
                        }
                        if(error!=null)
                        {
                           // On failure, Navigator.Back is passed along with the error to
                           // MessageBox.ShowError.
                           MessageBox.ShowError(error,Navigator.Back);
                        }
                        else
                        {
                           OnRemoveUserCompleted();
                        }
                     }
                  );
               });
            }
         );
      }
      private void OnRemoveUserCompleted()
      {
         // A fresh start time gives the sign-out step its own 2-second minimum.
         var start=DateTime.UtcNow;
         // The sign-out callback ignores its error, so DeleteAccountCompleted is reached whether
         // or not sign-out failed, unless the view model was disposed.
         Client.SignOut(error=>
         {
            if(IsDisposed)
            {
               return;
            }
            DeferAtLeast(
               TimeSpan.FromSeconds(2),
               start,
               ()=>
               {
                  Navigator.DeleteAccountCompleted();
               }
            );
         });
      }
   }
}
