/*
 * Lets the user search customers by name and pick one. Each text change clears the list, requests
 * matches for the escaped text from the backend, and binds the parsed JSON list to the results
 * view. Selecting an item stores it in the field behind CustomerSelected and pops the page, so the
 * choice stays readable after the page is gone.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SalonPortal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerSearchPage : ContentPage
    {
        private const string _urlSearchCustomers = "https://api.salon-backend.example/customer/[token]/Search?name={0}";

        protected List<Customer> _customers;
        private Customer _selectedCustomer;

        public Customer CustomerSelected
        {
            get { return _selectedCustomer; }
        }

        public CustomerSearchPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Setting null also raises ItemSelected; the null check in that handler keeps it from
            // popping the page.
            searchResults.SelectedItem = null;
            searchCustomer.Text = "";
            searchCustomer.Focus();
        }

        private async void searchCustomer_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Cleared before awaiting, so old results never show for new text, and blank text
            // leaves an empty list.
            searchResults.ItemsSource = null;

            if (String.IsNullOrWhiteSpace(e.NewTextValue)) return;

            // Request errors are suppressed here; an unparsable response is only logged below,
            // leaving the list empty.
            String response = await ConnectionWrapper.GetData(this, String.Format(_urlSearchCustomers, Uri.EscapeDataString(e.NewTextValue)), ConnectionWrapper.SuppressError.All);

            // An answer to an earlier text, which came back after the text changed, is dropped.
            if (searchCustomer.Text != e.NewTextValue) return;

            try
            {
                _customers = JsonConvert.DeserializeObject<List<Customer>>(response);

                searchResults.ItemsSource = _customers;
            }
            catch (Exception ex)
            {
                LogService.LogError(ex, null);
            }
        }

        private void SearchResults_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            _selectedCustomer = searchResults.SelectedItem as Customer;

            if (_selectedCustomer == null) return;

            // Only a real selection leaves the page.
            Navigation.PopAsync();
        }
    }
}
