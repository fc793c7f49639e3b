/*
 * Sets up the app by registering the Syncfusion license, choosing a light or dark resource
 * dictionary from the OS theme, and showing MainPage inside a black navigation bar; on start it
 * moves stored accounts into secure storage.
 */
using SalonPortal.Pages;
using SalonPortal.Styles;
using Xamarin.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SalonPortal
{
    public partial class App : Application
    {
        public static string Version
        {
            get { return "1.0.0.5"; }
        }
        public static string AppName
        {
            get { return "nl.belvibex.salonportal"; }
        }
        public static Theme AppTheme { get; set; }

        public App()
        {
            Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");
            InitializeComponent();
            // The theme is read once here, so AppTheme does not follow later OS theme changes.
            AppTheme = RequestedTheme == OSAppTheme.Dark ? Theme.Dark : Theme.Light;
            // The cast gives both branches of the conditional one common type.
            Resources.MergedDictionaries.Add(AppTheme == Theme.Dark ? (ResourceDictionary)new DarkTheme() : new LightTheme());
            MainPage = new NavigationPage(new MainPage()) {BarTextColor = Color.Gainsboro, BarBackgroundColor = Color.Black};
        }

        protected override async void OnStart()
        {
            var store = AccountStore.Create();
            // AppName is the service id, so only accounts saved under that name are found and
            // migrated.
            var accounts = store.FindAccountsForService(App.AppName);
            await SecureStorageAccountStore.MigrateAllAccountsAsync(App.AppName, accounts);
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }

        public enum Theme
        {
            Light,
            Dark
        }
    }
}
