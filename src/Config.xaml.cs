/*
 * ResourceDictionary whose entries come from compiled XAML, loaded when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SalonPortal{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Config : ResourceDictionary
	{
		public Config(){

			InitializeComponent();
		}
	}
}
