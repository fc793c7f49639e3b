using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace SalonPortal.Behaviors {
    /// <summary>
    /// Keeps an entry's text in the form of Mask: each 'X' takes the next typed character, every other
    /// mask character is put in by itself, e.g. "XX-XX" turns "1234" into "12-34".
    /// </summary>
    public class MaskedBehavior : Behavior<Entry> {
        public string Mask { get; set; }

        protected override void OnAttachedTo(Entry entry) {
            entry.TextChanged += Entry_TextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry) {
            entry.TextChanged -= Entry_TextChanged;
            base.OnDetachingFrom(entry);
        }

        private void Entry_TextChanged(object sender, TextChangedEventArgs e) {
            if (string.IsNullOrEmpty(Mask) || string.IsNullOrEmpty(e.NewTextValue))
                return;

            string typed = new string(e.NewTextValue.Where(c => !Mask.Contains(c) || c == 'X').ToArray());
            var text = new StringBuilder();
            int next = 0;
            foreach (char m in Mask) {
                if (next >= typed.Length)
                    break;
                text.Append(m == 'X' ? typed[next++] : m);
            }

            if (text.ToString() != e.NewTextValue)
                ((Entry)sender).Text = text.ToString();
        }
    }
}
