/*
 * Shows a login popup whose username field, password field and button animate in and out, and
 * posts the license, username and password as JSON to a login endpoint. OnAppearingAnimationBegin
 * sets the fields' starting state and OnAppearingAnimationEndAsync animates them into place.
 * OnDisappearingAnimationBeginAsync fades them out and collapses the frame before the popup
 * closes. A successful login stores the credentials through the static helpers, which also read
 * and clear them without an instance, and then starts the main page.
 */
using Rg.Plugins.Popup.Pages;
using SalonPortal.Pages;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Auth;
using System.Linq;

namespace SalonPortal
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPopupPage : PopupPage
	{
		private const string _urlLogin = @"https://api.salonbackend.example/employee/[token]/Login";

		private MainPage _mainPage;

		public Employee Employee { get; private set; }

		public LoginPopupPage (MainPage mainPage)
		{
			_mainPage = mainPage;

			InitializeComponent ();
		}

        protected override void OnAppearingAnimationBegin()
        {
            base.OnAppearingAnimationBegin();

			// reset height
			this.FrameContainer.HeightRequest = -1;

			// The end animation returns early when animations are off, so the fields get their
			// final state here; otherwise they start small, transparent and shifted 10 units left
			// for that animation to bring in.
			if (!IsAnimationEnabled)
            {
                this.LoginButton.Scale = 1;
                this.LoginButton.Opacity = 1;
                this.UsernameEntry.TranslationX = this.PasswordEntry.TranslationX = 0;
                this.PasswordEntry.Opacity = this.UsernameEntry.Opacity = 1;
            }
            else
            {
                this.LoginButton.Scale = 0.3;
                this.LoginButton.Opacity = 0;
                this.UsernameEntry.TranslationX = this.PasswordEntry.TranslationX = -10;
                this.PasswordEntry.Opacity = this.UsernameEntry.Opacity = 0;
            }
        }

        protected async override Task OnAppearingAnimationEndAsync()
        {
            if (!IsAnimationEnabled) return;

            // The username slides and fades at once, the password follows 200 ms later, and the
            // button scales in only after both entries finish.
            uint translateLength = 400;
            await Task.WhenAll(
                this.UsernameEntry.TranslateTo(0, 0, translateLength, Easing.SpringOut),
                this.UsernameEntry.FadeTo(1, 250),
                new Func<Task>(async () => {
                    await Task.Delay(200);
                    await Task.WhenAll(
                        this.PasswordEntry.TranslateTo(0, 0, translateLength, Easing.SpringOut),
                        this.PasswordEntry.FadeTo(1, 250)
                    );
                })()
            );
            await Task.WhenAll(
                this.LoginButton.ScaleTo(1, 250),
                this.LoginButton.FadeTo(1, 250)
            );
        }

        protected async override Task OnDisappearingAnimationBeginAsync()
        {
            if (!IsAnimationEnabled) return;
            // The frame animation reports its end through a callback rather than a Task; this
            // source bridges it, so the popup stays until the collapse and a further 300 ms delay
            // finish.
            TaskCompletionSource<bool> taskSource = new TaskCompletionSource<bool>();

			// Taken before the fade so the height animation runs from the current rendered height
			// down to 170 over 250 ms in 16 ms steps.
			var currentHeight = FrameContainer.Height;

			await Task.WhenAll(
                this.UsernameEntry.FadeTo(0, 250),
                this.PasswordEntry.FadeTo(0, 250),
                this.LoginButton.FadeTo(0, 250)
            );
			FrameContainer.Animate(
				"HideAnimation", 
				d => { FrameContainer.HeightRequest = d; }, 
				currentHeight, 
				170,
				16U,
				250,
				null,
				async (d, b) => {
					await Task.Delay(300);
					taskSource.TrySetResult(true);
                });

            await taskSource.Task;
        }


        public async Task<Employee> Login(Page page, string license, string username, string password)
		{
			// The shared token is set from the license before posting.
			ConnectionWrapper.Token = license;
			var content = JsonConvert.SerializeObject(new { Username = username, Password = password });
			var response = await ConnectionWrapper.PostData(page, _urlLogin, content, ConnectionWrapper.SuppressError.None);

			// Any deserialization exception yields null instead of propagating.
			try
			{
				Employee = JsonConvert.DeserializeObject<Employee>(response);
			}
			catch
			{
				Employee = null;
			}

			return Employee;
		}

		/// <summary>
		/// Returns only the first account stored under App.AppName, or null when there is none; its
		/// keys match the properties SaveLogin writes.
		/// </summary>
		public static async Task<Dictionary<string, string>> FetchExistingLogin()
        {
			List<Account> accounts = await SecureStorageAccountStore.FindAccountsForServiceAsync(App.AppName);
			Account account = null;
			if (accounts != null && accounts.Count > 0)
				account = accounts.FirstOrDefault();

			if (account == null)
            {
                return null;
            }
			else
			{
				var results = new Dictionary<string, string>();
				results.Add("SerialNumber", account.Properties["SerialNumber"]);
				results.Add("Username", account.Username);
				results.Add("Password", account.Properties["Password"]);
				return results;
			}
		}

		/// <summary>
		/// Declared async void, so callers cannot await it and OnLogin goes on to Start before the
		/// save completes; errors from SaveAsync are discarded.
		/// </summary>
		public async static void SaveLogin(string serialNumber, string username, string password)
        {
			Account account = new Account() { Username = username };
			account.Properties.Add("SerialNumber", serialNumber);
			account.Properties.Add("Password", password);
			try
			{
				await SecureStorageAccountStore.SaveAsync(account, App.AppName);
			}
			catch
			{

			}
		}

        /// <summary>
        /// Clears every secure-storage entry of the app, not only the saved account.
        /// </summary>
        public static void Logout()
        {
            SecureStorage.RemoveAll();
        }

        private async void OnLogin(object sender, EventArgs e)
		{
            // Rejects empty input and any length other than exactly seven characters; digits are
            // not checked.
            if (this.SerialNumberEntry.Text == null || this.SerialNumberEntry.Text.Length < 7 || this.SerialNumberEntry.Text.Length > 7)
            {
                await DisplayAlert("Ongeldig licentienummer", "Het ingevulde licentienummer is onjuist, het licentienummer is een 7 cijferig getal in de statusbalk van Belvibex Kassa, helemaal onderin.", "Ok");
                return;
            }

            Employee = await Login(this, this.SerialNumberEntry.Text, this.UsernameEntry.Text, this.PasswordEntry.Text);
			// Null means the response did not parse to an employee; the popup stays open and
			// nothing is saved.
			if (Employee == null)
				return;

            try
            {
                SaveLogin(this.SerialNumberEntry.Text, this.UsernameEntry.Text, this.PasswordEntry.Text);
            }
            catch (System.Exception)
            {

            }

			// The popup is not closed here.
			_mainPage.Start();
		}

		private void OnCloseButtonTapped(object sender, EventArgs e)
		{
			CloseAllPopup();
		}

		/// <summary>
		/// Pops every popup on the stack, not only this one.
		/// </summary>
		private async void CloseAllPopup()
		{
			await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();
		}
	}
}
