using Xamarin.Forms;

namespace MeldeTia.Components
{
    /// <summary>
    /// An entry drawn as a single line in BorderColor.
    /// </summary>
    public class LineEntry : Entry
    {
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(LineEntry), Color.Default);

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }
    }
}
