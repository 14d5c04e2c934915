/*
 * Exposes an album entry's data and its actions as dependency properties. Through them the entry
 * can be bound to an Album, a display name, and the commands that delete, rename, export and move
 * the album up or down. The class holds no logic of its own: each CLR property only reads or
 * writes its registered value.
 */
using System.Windows;
using System.Windows.Input;
using PhotoSort.Model;
using UC = System.Windows.Controls;

namespace PhotoSort.View.Controls
{
    public partial class MenuBarEntry : UC.UserControl
    {
        /// <summary>
        /// Defaults to "New Album", which shows until a value is set or bound.
        /// </summary>
        public static readonly DependencyProperty AlbumNameProperty = DependencyProperty.Register(
            nameof(AlbumName), 
            typeof(string), 
            typeof(MenuBarEntry), 
            new PropertyMetadata("New Album"));

        /// <summary>
        /// Each command property defaults to null; a button bound to a null command stays enabled
        /// but runs nothing.
        /// </summary>
        public static readonly DependencyProperty ExportAlbumCommandProperty = DependencyProperty.Register(
            nameof(ExportAlbumCommand),
            typeof(ICommand),
            typeof(MenuBarEntry),
            new PropertyMetadata(null));

        public static readonly DependencyProperty MoveAlbumUpCommandProperty = DependencyProperty.Register(
            nameof(MoveAlbumUpCommand),
            typeof(ICommand),
            typeof(MenuBarEntry),
            new PropertyMetadata(null));

        public static readonly DependencyProperty MoveAlbumDownCommandProperty = DependencyProperty.Register(
            nameof(MoveAlbumDownCommand),
            typeof(ICommand),
            typeof(MenuBarEntry),
            new PropertyMetadata(null));

        public static readonly DependencyProperty RenameAlbumCommandProperty = DependencyProperty.Register(
            nameof(RenameAlbumCommand),
            typeof(ICommand),
            typeof(MenuBarEntry),
            new PropertyMetadata(null));

        public static readonly DependencyProperty DeleteAlbumCommandProperty = DependencyProperty.Register(
            nameof(DeleteAlbumCommand),
            typeof(ICommand),
            typeof(MenuBarEntry),
            new PropertyMetadata(null));

        /// <summary>
        /// Album has no change callback, so setting it does not update AlbumName; the two are bound
        /// separately.
        /// </summary>
        public static readonly DependencyProperty AlbumProperty = DependencyProperty.Register(
            nameof(Album),
            typeof(Album),
            typeof(MenuBarEntry),
            new PropertyMetadata(null));

        /// <summary>
        /// The CLR wrappers must only call GetValue and SetValue, because bindings set the
        /// dependency property directly and bypass any extra code here.
        /// </summary>
        public string AlbumName 
        { 
            get => (string)GetValue(AlbumNameProperty);
            set => SetValue(AlbumNameProperty, value); 
        }

        public Album Album
        {
            get => (Album)GetValue(AlbumProperty);
            set => SetValue(AlbumProperty, value);
        }
        
        public ICommand DeleteAlbumCommand
        {
            get => (ICommand)GetValue(DeleteAlbumCommandProperty);
            set => SetValue(DeleteAlbumCommandProperty, value);
        }

        public ICommand RenameAlbumCommand
        {
            get => (ICommand)GetValue(RenameAlbumCommandProperty);
            set => SetValue(RenameAlbumCommandProperty, value);
        }

        public ICommand ExportAlbumCommand
        {
            get => (ICommand)GetValue(ExportAlbumCommandProperty);
            set => SetValue(ExportAlbumCommandProperty, value);
        }

        public ICommand MoveAlbumUpCommand
        {
            get => (ICommand)GetValue(MoveAlbumUpCommandProperty);
            set => SetValue(MoveAlbumUpCommandProperty, value);
        }

        public ICommand MoveAlbumDownCommand
        {
            get => (ICommand)GetValue(MoveAlbumDownCommandProperty);
            set => SetValue(MoveAlbumDownCommandProperty, value);
        }

        public MenuBarEntry()
        {
            InitializeComponent();
        }
    }
}
