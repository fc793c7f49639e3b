/*
 * Lets the user pick a treatment from a list fetched by Start and filtered as they type. Start
 * must be called before the filter has anything to work on. Until then, typing just returns.
 * Choosing an item stores it in TreatmentSelected and pops the page, so the caller reads the
 * choice after navigation returns.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SalonPortal
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TreatmentSearchPage : ContentPage
	{
		private const string _urlFetchTreatments = "https://api.salonservice.example/appointment/[token]/FetchTreatments?allTreatments=true";
		protected List<Treatment> _treatments;
		private Treatment _selectedTreatment;

		public Treatment TreatmentSelected { get { return _selectedTreatment; } }

		public TreatmentSearchPage()
		{
			InitializeComponent();
		}

		public async void Start()
		{
			string response = await ConnectionWrapper.GetData(this, _urlFetchTreatments, ConnectionWrapper.SuppressError.All);

			try
			{
				// If parsing throws, _treatments keeps its previous value, which is null before
				// any successful load.
				_treatments = JsonConvert.DeserializeObject<List<Treatment>>(response);

				searchResults.ItemsSource = _treatments;
			}
			catch (Exception ex)
			{
				LogService.LogError(ex, null);
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// Clearing the selection lets the same item be picked again when the page reappears.
			searchResults.SelectedItem = null;

			searchTreatment.Text = "";
			searchTreatment.Focus();
		}

		private void SearchTreatment_TextChanged(object sender, TextChangedEventArgs e)
		{
			searchResults.ItemsSource = _treatments;

			if (string.IsNullOrWhiteSpace(e.NewTextValue) || _treatments == null)
				return;

			string lowerCaseSearch = e.NewTextValue.ToLowerInvariant();
			var result = new List<Treatment>();

			foreach (var treatment in _treatments)
			{
				// This is a case-insensitive substring match, so "nail" matches "Gel Nails".
				if (treatment.Description.ToLowerInvariant().Contains(lowerCaseSearch))
					result.Add(treatment);
			}

			// A search with no matches shows the full list rather than an empty one.
			searchResults.ItemsSource = result.Count > 0 ? result : _treatments;
		}

		private void SearchResults_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			_selectedTreatment = searchResults.SelectedItem as Treatment;

			// Clearing SelectedItem in OnAppearing raises this event with null, which must not pop
			// the page.
			if (_selectedTreatment == null)
				return;

			Navigation.PopAsync();
		}
	}
}
