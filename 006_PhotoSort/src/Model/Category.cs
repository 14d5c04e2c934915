using System;
using System.Windows.Controls;
using System.Windows.Media;
using PhotoSort.ViewModel.ObservableComponent;

namespace PhotoSort.Model
{
    /// <summary>
    /// A category of an album. Categories made by the user have a colour; the filter entries of the
    /// sort view (no filter, favourites, no category) are categories with an icon instead.
    /// </summary>
    public class Category : ObservableObject
    {
        private string _name;
        private SolidColorBrush _color;
        private Control _icon;

        public Guid Id { get; set; } = Guid.NewGuid();

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public SolidColorBrush Color
        {
            get => _color;
            set => SetProperty(ref _color, value);
        }

        public Control Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }

        public Category()
        {
        }

        public Category(string name)
        {
            Name = name;
        }
    }
}
