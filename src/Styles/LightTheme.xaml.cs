/*
 * Loads the light theme's resource dictionary from its compiled markup when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SalonPortal.Styles {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LightTheme : ResourceDictionary {
        public LightTheme() {
            InitializeComponent();
        }
    }
}
