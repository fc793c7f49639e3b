/*
 * Code-behind for a XAML resource dictionary; the constructor loads its compiled resource entries.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SalonPortal.Styles
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DarkTheme : ResourceDictionary
	{
		public DarkTheme()
		{
			InitializeComponent();
		}
	}
}
