/*
 * Grid whose layout comes from compiled XAML, loaded when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SalonPortal{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BreakTemplate : Grid {

		public BreakTemplate() {

			InitializeComponent();
		}
	}
}
