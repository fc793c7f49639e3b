// Stand-in for the Rg.Plugins.Popup package (not served here): the popup page, its scale
// animation settings and the popup navigation, written from what the app calls.
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions
    {
        Center,
        Bottom
    }
}

namespace Rg.Plugins.Popup.Animations
{
    using Rg.Plugins.Popup.Enums;

    /// <summary>
    /// The settings of a popup's scale animation; with the device's animations off it only holds them.
    /// </summary>
    public class ScaleAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; }
        public double ScaleOut { get; set; }
        public uint DurationIn { get; set; }
        public Easing EasingIn { get; set; }
    }
}

namespace Rg.Plugins.Popup.Pages
{
    using Rg.Plugins.Popup.Animations;

    /// <summary>
    /// A page shown above the current page; PopupNavigation runs its animation hooks.
    /// </summary>
    public class PopupPage : ContentPage
    {
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;

        public ScaleAnimation Animation { get; set; }

        public bool IsAnimationEnabled { get; set; } = true;

        protected internal virtual void OnAppearingAnimationBegin() { }

        protected internal virtual Task OnAppearingAnimationEndAsync() => Task.CompletedTask;

        protected internal virtual Task OnDisappearingAnimationBeginAsync() => Task.CompletedTask;
    }
}

namespace Rg.Plugins.Popup.Services
{
    using Rg.Plugins.Popup.Pages;

    /// <summary>
    /// Keeps the open popups, in the order they were opened.
    /// </summary>
    public class PopupNavigation
    {
        private readonly List<PopupPage> _popups = new List<PopupPage>();

        public static PopupNavigation Instance { get; } = new PopupNavigation();

        public async Task PushAsync(PopupPage page, bool animate = true)
        {
            // The platform shows a popup on its next turn, after the page that opened it.
            await Task.Yield();
            _popups.Add(page);
            // Under the application, so the popup finds its resources and the device sees it appear.
            page.Parent = Application.Current;
            page.OnAppearingAnimationBegin();
            ((IPageController)page).SendAppearing();
            await page.OnAppearingAnimationEndAsync();
        }

        public async Task PopAllAsync(bool animate = true)
        {
            // The popups open now, the last opened first.
            for (int i = _popups.Count - 1; i >= 0; i--)
            {
                PopupPage page = _popups[i];
                _popups.RemoveAt(i);
                await page.OnDisappearingAnimationBeginAsync();
                ((IPageController)page).SendDisappearing();
                page.Parent = null;
            }
        }
    }
}
