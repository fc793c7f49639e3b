/*
 * Collects one new appointment for a chosen employee and time slot and posts it as a query string
 * to a create-appointment endpoint. Start builds the two search pages once and subscribes to their
 * Disappearing events, so a selection flows back here when a search page closes. Load then resets
 * the form for a new slot and must follow Start, because it reads the treatment search page.
 * Picked treatments pile up in a list whose summed minutes give the end time. The walk-in switch
 * decides whether a registered customer or typed walk-in details are sent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SalonPortal
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class AppointmentPage : ContentPage
  {
    private const string _urlCreateAppointment = "https://api.belvibex.example/appointment/[token]/CreateAppointment";

    private CustomerSearchPage _customerSearchPage;
    private TreatmentSearchPage _treatmentSearchPage;

    private Employee _employeeSelected;
    /// <summary>
    /// Treatments in the order they were picked; their minutes are summed for the end time and they
    /// feed the request's treatment parameters.
    /// </summary>
    private List<Treatment> _treatments = new List<Treatment>();

    private DateTime _dateTimeAppointment;
    /// <summary>
    /// Set only when a customer is picked in the search page, and sent as idCustomer when the
    /// walk-in switch is off.
    /// </summary>
    private string _idCustomer = null;

    /// <summary>
    /// Walk-in gender sent as indicatorGender; the two gender buttons switch it between 'F' and
    /// 'M'.
    /// </summary>
    private char _passbyIndicatorGender = 'F';

    private ObservableCollection<string> _data = new ObservableCollection<string>();

    public AppointmentPage() {
      InitializeComponent();
    }

    /// <summary>
    /// The search pages are created once here and reused on every push, so a selection left on them
    /// survives between visits.
    /// </summary>
    public void Start() {
      _customerSearchPage = new CustomerSearchPage();
      _customerSearchPage.Disappearing += CustomerSearchPage_Disappearing;

      _treatmentSearchPage = new TreatmentSearchPage();
      _treatmentSearchPage.Start();
      _treatmentSearchPage.Disappearing += TreatmentSearchPage_Disappearing;
    }

    /// <summary>
    /// Resets the form for a new slot; OnAppearing later reads the employee and date stored here,
    /// so Load must run before the page is shown.
    /// </summary>
    public void Load(DateTime dateTimeSelected, Employee employeeSelected) {
      _dateTimeAppointment = dateTimeSelected;
      timePickerFrom.Time = new TimeSpan(dateTimeSelected.Hour, dateTimeSelected.Minute, 0);
      _employeeSelected = employeeSelected;

      _data.Clear();
      _treatments.Clear();

      entryCustomer.Text = null;

      entryPassbyName.Text = null;
      entryPassbyEmail.Text = null;
      entryPassbyTelephone.Text = null;

      entryRemark.Text = null;

      switchPassby.IsToggled = false;
      switchEmployeePreferred.IsToggled = false;

      TreatmentSearchPage_Disappearing(this, null);
    }

    protected override void OnAppearing() {
      labelDate.Text = "Datum: " + _dateTimeAppointment.ToLongDateString();
      labelEmployee.Text = "Medewerker: " + _employeeSelected.Description;

      // Passing null makes the handler read the switch itself, so the walk-in fields match the
      // state Load left behind.
      SwitchPassby_Toggled(this, null);

      base.OnAppearing();
    }

    private void CustomerSearchPage_Disappearing(object sender, EventArgs e) {
      // Closing the search without a pick keeps the previous customer id and name.
      if (_customerSearchPage.CustomerSelected != null) {
        _idCustomer = _customerSearchPage.CustomerSelected.Id.ToString();
        entryCustomer.Text = _customerSearchPage.CustomerSelected.FullName;
      }
    }

    //Page with the treatment search is closed.
    private void TreatmentSearchPage_Disappearing(object sender, EventArgs e) {
      // Load passes a null EventArgs so this branch resets the treatment rows without adding
      // anything; a null selection (search closed without a pick) resets them and the picks.
      if (_treatmentSearchPage.TreatmentSelected == null || e == null) {
        _data.Clear(); _treatments.Clear();
        entryTreatment1.Text = entryTreatment2.Text = entryTreatment3.Text = entryTreatment4.Text = null;
        entryTreatment2.IsVisible = false;
        entryTreatment3.IsVisible = false;
        entryTreatment4.IsVisible = false;
        labelUntill.IsVisible = false;
        labelTimeUntill.IsVisible = false;
      } else {
        //Add treatment to treatmens list.
        _data.Add(_treatmentSearchPage.TreatmentSelected.Description);
        _treatments.Add(_treatmentSearchPage.TreatmentSelected);
        // Each pick reveals the next empty treatment row, so at most four are shown; the default
        // branch runs on a fifth pick and clears the rows and the picks through the reset branch.
        switch (_treatments.Count) {
          case 1:
            entryTreatment1.Text = _treatmentSearchPage.TreatmentSelected.Description;
            entryTreatment2.IsVisible = true;
            entryTreatment3.IsVisible = false;
            entryTreatment4.IsVisible = false;
            labelUntill.IsVisible = true;
            labelTimeUntill.IsVisible = true;
            break;
          case 2:
            entryTreatment2.Text = _treatmentSearchPage.TreatmentSelected.Description;
            entryTreatment3.IsVisible = true;
            entryTreatment4.IsVisible = false;
            break;
          case 3:
            entryTreatment3.Text = _treatmentSearchPage.TreatmentSelected.Description;
            entryTreatment4.IsVisible = true;
            break;
          case 4:
            entryTreatment4.Text = _treatmentSearchPage.TreatmentSelected.Description;
            break;
          default:
            TreatmentSearchPage_Disappearing(sender, null);
            break;
        }
        // Runs after the fifth-pick reset too; with no treatments left it shows the start time
        // unchanged.
        UpdateTime();
      }
    }

    private void UpdateTime() {
      // End time is the picker's start plus every treatment's minutes, e.g. a 10:00 start with 30
      // and 45 minute treatments shows 11:15.
      labelTimeUntill.Text = (_treatments.Count > 0) ? timePickerFrom.Time.Add(TimeSpan.FromMinutes(_treatments.Sum(s => s.Minutes))).ToString(@"hh\:mm") : timePickerFrom.Time.ToString(@"hh\:mm");
    }

    private void EntryCustomer_Focused(object sender, EventArgs e) {
      // In walk-in mode the customer field gives no search, since a registered customer isn't
      // used.
      if (switchPassby.IsToggled)
        return;

      Navigation.PushAsync(_customerSearchPage);
    }

    private void SwitchPassby_Toggled(object sender, ToggledEventArgs e) {
      // A null argument comes from OnAppearing, so the current switch state is used in place of
      // the event's value.
      bool toggled = (e != null) ? e.Value : switchPassby.IsToggled;

      viewPassby.Height = 50;
      entryCustomer.IsVisible = !toggled;
      // Toggled gives -1 to the walk-in view's height and off gives 0, which collapses it.
      viewPassby.Height = toggled ? -1 : 0;
      layoutPassbyGender.IsVisible = entryPassbyName.IsVisible = entryPassbyTelephone.IsVisible = entryPassbyEmail.IsVisible = toggled;
    }

    private void EntryTreatment_Focused(object sender, FocusEventArgs e) {
      Navigation.PushAsync(_treatmentSearchPage);
    }

    /// <summary>
    /// Checks run in order and stop at the first failure, which alerts and focuses that field;
    /// e-mail is never required.
    /// </summary>
    private bool ValidateEntries() {
      if (switchPassby.IsToggled && string.IsNullOrWhiteSpace(entryPassbyName.Text)) {
        DisplayAlert("Onvolledig", "Voer de naam van de passant in.", "Ok");
        entryPassbyName.Focus();
        return false;
      }

      if (switchPassby.IsToggled && string.IsNullOrWhiteSpace(entryPassbyTelephone.Text)) {
        DisplayAlert("Onvolledig", "Voer het telefoon nummer van de passant in.", "Ok");
        entryPassbyTelephone.Focus();
        return false;
      }

      if (!switchPassby.IsToggled && string.IsNullOrWhiteSpace(entryCustomer.Text)) {
        DisplayAlert("Onvolledig", "Kies eerst een klant of voer in als passant.", "Ok");
        entryCustomer.Focus();
        return false;
      }

      if (string.IsNullOrWhiteSpace(entryTreatment1.Text)) {
        DisplayAlert("Onvolledig", "Kies eerst een behandeling.", "Ok");
        entryTreatment1.Focus();
        return false;
      }

      return true;
    }

    private async void ButtonCreate_Clicked(object sender, EventArgs e) {
      if (!ValidateEntries())
        return;

      // Disabled until the request returns, so a second tap can't send a second request; both
      // outcomes re-enable it.
      buttonCreate.IsEnabled = false;

      // Keeps the date from Load but takes hours and minutes from the picker, which staff may have
      // changed.
      _dateTimeAppointment = new DateTime(_dateTimeAppointment.Year, _dateTimeAppointment.Month, _dateTimeAppointment.Day, timePickerFrom.Time.Hours, timePickerFrom.Time.Minutes, 0);
      _dateTimeAppointment = _dateTimeAppointment.Round(5);

      // The query opens with the treatment parameters and the ISO-formatted start time, and every
      // later parameter is appended with '&'.
      string parameters = string.Format("?{0}&dateTime={1}", _treatments.QueryString(), _dateTimeAppointment.ToISO());

      if (switchEmployeePreferred.IsToggled)
        parameters += "&isPreferred=true";

      // A registered customer is sent by id only; a walk-in is sent with name, gender, phone and
      // e-mail instead, escaped so symbols stay inside their query values.
      if (!switchPassby.IsToggled) {
        parameters = parameters + $"&idCustomer={_idCustomer}";
      } else
        parameters = parameters + $"&customerName={Uri.EscapeDataString(entryPassbyName.Text)}&indicatorGender={_passbyIndicatorGender}&telephone={Uri.EscapeDataString(entryPassbyTelephone.Text)}&email={Uri.EscapeDataString(entryPassbyEmail.Text ?? "")}";

      parameters = parameters + $"&idEmployee={_employeeSelected.Id}";
      // The remark always starts with a fixed prefix line, followed by what staff typed; escaped
      // as one query value.
      parameters = parameters + "&remark=" + Uri.EscapeDataString($"Via Mijn Belvibex{Environment.NewLine}" + entryRemark.Text);
      // Always sent as false, so the request never asks for an availability check.
      parameters = parameters + "&verifyAvailability=false";

      string url = _urlCreateAppointment + parameters;

      bool response = await ConnectionWrapper.PostData(this, url, null, true, ConnectionWrapper.SuppressError.None);

      if (response) {
        await DisplayAlert("Gelukt", "Afspraak gemaakt.", "Ok");
        buttonCreate.IsEnabled = true;
        // On success the page closes; on failure it stays open with the entries kept so the user
        // can try again.
        await Navigation.PopAsync();
      } else {
        await DisplayAlert("Mislukt", "Afspraak maken mislukt.", "Ok");
        buttonCreate.IsEnabled = true;
      }
    }

    /// <summary>
    /// Selects male and swaps the two theme colours so the chosen button looks filled and the other
    /// outlined.
    /// </summary>
    private void ButtonPassbyMale_Pressed(object sender, EventArgs e) {
      _passbyIndicatorGender = 'M';
      buttonPassbyMale.BackgroundColor = (Color)Application.Current.Resources["ButtonBackgroundColor"];
      buttonPassbyMale.TextColor = (Color)Application.Current.Resources["BackgroundColor"];

      buttonPassbyFemale.BackgroundColor = (Color)Application.Current.Resources["BackgroundColor"];
      buttonPassbyFemale.TextColor = (Color)Application.Current.Resources["ButtonBackgroundColor"];
    }

    /// <summary>
    /// Mirror of the male handler: selects female and swaps the same two colours back.
    /// </summary>
    private void ButtonPassbyFemale_Pressed(object sender, EventArgs e) {
      _passbyIndicatorGender = 'F';
      buttonPassbyFemale.BackgroundColor = (Color)Application.Current.Resources["ButtonBackgroundColor"];
      buttonPassbyFemale.TextColor = (Color)Application.Current.Resources["BackgroundColor"];

      buttonPassbyMale.BackgroundColor = (Color)Application.Current.Resources["BackgroundColor"];
      buttonPassbyMale.TextColor = (Color)Application.Current.Resources["ButtonBackgroundColor"];
    }

    /// <summary>
    /// Fires on any picker property change, so the end time follows every new start time.
    /// </summary>
    private void timePickerFrom_PropertyChanged(object sender, PropertyChangedEventArgs e) {
      UpdateTime();
    }
  }
}
