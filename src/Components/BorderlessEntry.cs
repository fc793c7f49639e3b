using Xamarin.Forms;

namespace SalonPortal.Components {
    public class BorderlessEntry : Entry {
        /// <summary>
        /// Lets the ViewCell that holds this entry take its new size; does nothing while there is none.
        /// </summary>
        public void ViewCellSizeChange() {
            Element element = Parent;
            while (element != null && !(element is ViewCell))
                element = element.Parent;

            (element as ViewCell)?.ForceUpdateSize();
        }
    }
}
