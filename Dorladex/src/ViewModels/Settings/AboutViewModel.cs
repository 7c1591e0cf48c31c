using System;
using System.ComponentModel;
using System.Windows.Input;
using Dorladex.Models;

namespace Dorladex.ViewModels.Settings
{
  public class AboutViewModel : ViewModel
  {
    private readonly ICommand websiteCommand;
    private readonly ICommand securityCommand;
    private readonly ICommand termsCommand;
    private readonly ICommand privacyCommand;
    private readonly ICommand legalCommand;
    private Models.Settings settings;

    public AboutViewModel()
    {
      websiteCommand = new Command(() => Launch(Resources.Strings.UrlWebsite));
      securityCommand = new Command(() => Navigator.ViewSecurity());
      termsCommand = new Command(() => Navigator.ViewTerms());
      privacyCommand = new Command(() => Navigator.ViewPrivacy());
      legalCommand = new Command(() => Navigator.ViewLegal());
    }

    public ICommand WebsiteCommand
    {
      get { return websiteCommand; }
    }

    public ICommand SecurityCommand
    {
      get { return securityCommand; }
    }

    public ICommand TermsCommand
    {
      get { return termsCommand; }
    }

    public ICommand PrivacyCommand
    {
      get { return privacyCommand; }
    }

    public ICommand LegalCommand
    {
      get { return legalCommand; }
    }

    public String Version
    {
      get { return String.Format(Resources.Strings.AboutVersionFormat, AppInfo.Version); }
    }

    public String VersionValue
    {
      get { return AppInfo.Version; }
    }

    public String Date
    {
      get { return String.Format(Resources.Strings.AboutDateFormat, AppInfo.Date); }
    }

    public String DateValue
    {
      // The "d" specifier gives the current culture's short date pattern, unlike Date, which uses
      // the resource format.
      get { return String.Format("{0:d}", AppInfo.Date); }
    }

    public String CopyrightNotice
    {
      get
      {
        if (settings != null)
          return String.Format(Resources.Strings.AboutCopyrightFormat, settings.CompanyName);

        // Before initialization a single space is returned rather than null or empty text.
        return " ";
      }
    }

    protected override void OnInitialized()
    {
      settings = Client.Settings;
      settings.PropertyChanged += OnSettingsPropertyChanged;
      // An empty property name tells bindings that every property may have changed.
      OnPropertyChanged("");
    }

    private void Launch(String url)
    {
      Navigator.Launch(url);
    }

    private void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      OnPropertyChanged("");
    }
  }
}
