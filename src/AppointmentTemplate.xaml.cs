/*
 * Code-behind for a Grid whose layout comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SalonPortal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppointmentTemplate : Grid
    {
        public AppointmentTemplate()
        {
            // XAML-named children stay null until this runs.
            InitializeComponent();
        }
    }
}
