/*
 * Wraps a borderless entry and an error label in a list cell and exposes the entry's settings as
 * the cell's own properties. Most properties pass straight through to the inner entry, while the
 * mask and error text are kept here and announced by change notification. Toggling visibility or
 * the error line recomputes the row and label heights and then calls ViewCellSizeChange on the
 * entry. Focus and text events from the entry are re-raised with the cell as sender.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SalonPortal.Behaviors;
namespace SalonPortal.Components {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomEntry : ViewCell {
        /// <summary>
        /// Pass-through properties like this one read and write the inner entry directly and raise
        /// no change notification of their own.
        /// </summary>
        public string Text {
            get => borderlessEntry.Text;
            set => borderlessEntry.Text = value;
        }

        public Color TextColor {
            get => borderlessEntry.TextColor;
            set => borderlessEntry.TextColor = value;
        }

        private string _mask = null;
        public string Mask {
            get => _mask;
            set {
                _mask = value;
                // Clearing first keeps a single mask behavior on the entry, but it also drops any
                // other behavior attached to it.
                borderlessEntry.Behaviors.Clear();
                borderlessEntry.Behaviors.Add(new MaskedBehavior() { Mask = _mask });
                OnPropertyChanged(nameof(Mask));
            }
        }

        private string _errorText = null;
        public string ErrorText {
            get {
                return _errorText;
            }
            set {
                // The error text lives only here, so the notification is what lets bound markup
                // show it.
                _errorText = value;
                OnPropertyChanged(nameof(ErrorText));
            }
        }

        public string Placeholder {
            get => borderlessEntry.Placeholder;
            set => borderlessEntry.Placeholder = value;
        }

        public Keyboard Keyboard {
            get => borderlessEntry.Keyboard;
            set => borderlessEntry.Keyboard = value;
        }

        public bool IsPassword {
            get => borderlessEntry.IsPassword;
            set => borderlessEntry.IsPassword = value;
        }

        public bool IsVisible {
            get => borderlessEntry.IsVisible;
            set {
                borderlessEntry.IsVisible = value;
                // Hiding sets the row's height and padding to zero so it takes no space; showing
                // sets them back to 44 (20 without the error line) and 15,12.
                layoutEntry.HeightRequest = value ? (_isErrorVisible ? 44 : 20) : 0;
                layoutEntry.Padding = value ? new Thickness(15, 12) : new Thickness(0);
                OnPropertyChanged(nameof(IsVisible));

                // Runs after the new heights are set, so whatever it does sees the updated layout.
                borderlessEntry.ViewCellSizeChange();
            }
        }

        public bool IsEnabled {
            get => borderlessEntry.IsEnabled;
            set => borderlessEntry.IsEnabled = value;
        }

        /// <summary>
        /// Starts true so that the constructor's assignment of false gets past the equality check
        /// and actually hides the label.
        /// </summary>
        private bool _isErrorVisible = true;
        public bool IsErrorVisible {
            get {
                return _isErrorVisible;
            }
            set {
                // An unchanged value returns early, skipping the layout work and the notification.
                if (_isErrorVisible == value)
                    return;

                _isErrorVisible = value;

                labelError.IsVisible = _isErrorVisible;
                labelError.HeightRequest = _isErrorVisible ? 17 : 0;
                // A shown row is 44 high with the error line shown and 20 without, a hidden one 0;
                // the label itself gets 17 or 0.
                layoutEntry.HeightRequest = !IsVisible ? 0 : _isErrorVisible ? 44 : 20;

                OnPropertyChanged(nameof(IsErrorVisible));

                borderlessEntry.ViewCellSizeChange();
            }
        }

        public LayoutOptions VerticalOptions {
            get => borderlessEntry.VerticalOptions;
            set => borderlessEntry.VerticalOptions = value;
        }

        public int DynamicHeight { get; set; } = 20;

        public CustomEntry() {
            InitializeComponent();

            // Bindings in the cell's markup then resolve against this object's own properties.
            BindingContext = this;

            // Taking the row from its initial state to the error-free one gives a hidden label of
            // height 0 and a row of 20 while the entry is visible.
            IsErrorVisible = false;

            OnPropertyChanged();
        }

        public void Focus() {
            borderlessEntry.Focus();
        }

        public event System.EventHandler<FocusEventArgs> Unfocused;
        public event System.EventHandler<FocusEventArgs> Focused;
        public event System.EventHandler<TextChangedEventArgs> TextChanged;

        /// <summary>
        /// These handlers re-raise the entry's events with this cell as sender, so subscribers
        /// never see the inner entry.
        /// </summary>
        private void borderlessEntry_TextChanged(object sender, TextChangedEventArgs e) {
            TextChanged?.Invoke(this, e);
        }

        private void borderlessEntry_Unfocused(object sender, FocusEventArgs e) {
            Unfocused?.Invoke(this, e);
        }

        private void borderlessEntry_Focused(object sender, FocusEventArgs e) {
            Focused?.Invoke(this, e);
        }
    }
}
