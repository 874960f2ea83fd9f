// Stand-in for the host UI framework's colour themes (UIFramework.ApplicationTheme): the light
// theme is current; a change of a property of the current theme is announced.
using System.ComponentModel;
using System.Drawing;

namespace UIFramework
{
    public class ApplicationTheme : INotifyPropertyChanged
    {
        public static ApplicationTheme LightTheme { get; } = new ApplicationTheme { ActiveTabBackgroundColor = Color.FromArgb(0xF5, 0xF5, 0xF5) };
        public static ApplicationTheme DarkTheme { get; } = new ApplicationTheme { ActiveTabBackgroundColor = Color.FromArgb(0x3B, 0x44, 0x53) };
        public static ApplicationTheme FullDarkTheme { get; } = new ApplicationTheme { ActiveTabBackgroundColor = Color.FromArgb(0x2E, 0x33, 0x3D) };
        public static ApplicationTheme CurrentTheme { get; set; } = LightTheme;

        private Color m_activeTabBackgroundColor;

        public Color ActiveTabBackgroundColor
        {
            get => m_activeTabBackgroundColor;
            set
            {
                m_activeTabBackgroundColor = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ActiveTabBackgroundColor)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
