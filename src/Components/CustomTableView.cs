/*
 * Adds no members to TableView, so it behaves as a plain TableView.
 */
using Xamarin.Forms;

namespace SalonPortal.Components {
    public class CustomTableView : TableView {
    }
}
