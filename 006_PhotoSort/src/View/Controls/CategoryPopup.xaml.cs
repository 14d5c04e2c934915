/*
 * Backs a pop-up for creating or editing an album category, with the name, color, error text and
 * dirty flag exposed as properties that raise PropertyChanged. The name setter runs ValidateName,
 * which throws ArgumentException with a resource message for a blank, duplicate or invalid-path
 * name. The color setter ignores null. On save the trimmed name and the chosen brush are written
 * into NewCategory, and ButtonClicked reports OK; cancel reports Cancel. The selectable colors are
 * read from the active album on each access.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using AlbeLix.Commands;
using PritaNix.Controls.Dialogs.AbMessageBox.Interfaces;
using PhotoSort.Model;
using PhotoSort.ViewModel.ViewModels;

namespace PhotoSort.View.Controls
{
  /// <summary>
  /// Interaction logic for CategoryPopup.xaml
  /// </summary>
  public partial class CategoryPopup : UserControl, IAbMessageBoxResultCommand, INotifyPropertyChanged
  {
    private Boolean _isDirty;
    private String _categoryName;
    private String _colorBoxError;
    private SolidColorBrush _selectedColor;
    /// <summary>
    /// True only when an existing category was passed in, which lets the name stay equal to that
    /// category's own name.
    /// </summary>
    private Boolean isEditable;

    public event ButtonClicked ButtonClicked;

    /// <summary>
    ///   Gets and sets the title of the pop-up window
    /// </summary>
    public String PopupTitle { get; set; }

    /// <summary>
    /// Gets and sets the state of the current pop-up      
    /// </summary>
    public Boolean IsDirty
    {
      get
      {
        return _isDirty;
      }
      set
      {
        _isDirty = value;
        InvokePropertyChanged();
      }
    }

    public String CategoryName
    {
      get
      {
        return _categoryName;
      }
      set
      {
        // A false result (new and current name both null) leaves the old value; names that fail
        // the checks throw instead, so the field is also unchanged.
        if( ValidateName( value ) )
        {
          _categoryName = value;
          InvokePropertyChanged();
        }
      }
    }

    public String ColorBoxError
    {
      get
      {
        return _colorBoxError;
      }
      set
      {
        _colorBoxError = value;
        InvokePropertyChanged();
      }
    }

    /// <summary>
    ///   Gets and sets the save-command
    /// </summary>
    public RelayCommand SaveCommand { get; set; }

    /// <summary>
    ///   Gets the selectable colors
    /// </summary>
    public ObservableCollection<SolidColorBrush> Colors => MainViewModel.Instance.ActiveAlbum.AvailableColors;

    public SolidColorBrush SelectedColor
    {
      get
      {
        return _selectedColor;
      }
      set
      {
        // A null brush is ignored and the previous selection is kept.
        if( ValidateColor( value ) )
        {
          _selectedColor = value;
        }
      }
    }

    /// <summary>
    /// Starts with the placeholder resource text as its name. When editing, the constructor
    /// replaces it with the passed category, so saving changes that object in place.
    /// </summary>
    public Category NewCategory { get; set; } = new Category( (String)Application.Current.Resources["PhotoSort.Popup.Category.NewCategory"] );

    public CategoryPopup( Boolean isNewCategory = true, Category editableCategory = null )
    {
      if( isNewCategory )
      {
        PopupTitle = (String)Application.Current.Resources["PhotoSort.Popup.Category.Title.New"];
      }
      else
      {
        PopupTitle = (String)Application.Current.Resources["PhotoSort.Popup.Category.Title.Edit"];
      }
      // With no album colors, SelectedColor stays null and SaveActive shows the empty-color error.
      if( Colors.Count() > 0 )
      {
        SelectedColor = Colors.First();
      }
      if( editableCategory != null )
      {
        isEditable = true;
        NewCategory = editableCategory;
        // Runs before InitializeComponent, with isEditable already set, so the category's
        // unchanged name passes validation.
        CategoryName = NewCategory.Name;

        // Compares color values, not brush references, and writes the field directly. If nothing
        // matches, the first album color stays selected.
        foreach( var color in Colors )
          if( color.Color == NewCategory.Color.Color )
          {
            _selectedColor = color;
            break;
          }
      }
      InitializeComponent();
      // Raised after InitializeComponent so that bindings created there see the edited category
      // and color. Setting IsDirty makes later name checks run in full.
      if( editableCategory != null )
      {
        IsDirty = true;
        InvokePropertyChanged( "NewCategory" );
        InvokePropertyChanged( "SelectedColor" );
      }
    }

    private Boolean ValidateName( String categoryNameValue )
    {
      // Returning false here lets the setter silently ignore null; otherwise a null input falls
      // back to the current name.
      if( categoryNameValue == null && CategoryName == null )
      {
        return false;
      }
      if( categoryNameValue == null )
      {
        categoryNameValue = CategoryName;
      }
      // Marks dirty once the name is non-empty and differs from NewCategory's name. Nothing shown
      // resets the flag.
      if( !String.IsNullOrEmpty( categoryNameValue ) && categoryNameValue.Length > 0 )
      {
        if( NewCategory.Name == null || !categoryNameValue.Equals( NewCategory.Name ) )
        {
          IsDirty = true;
        }
      }
      if( IsDirty )
      {
        // These checks run only when dirty, so an untouched form reports nothing until a change or
        // a save.
        if( String.IsNullOrWhiteSpace( categoryNameValue ) )
        {
          throw new ArgumentException( (String)Application.Current.Resources["PhotoSort.Popup.Validation.CategoryName.Empty"] );
        }
        // For a new category, NewCategory's name is the placeholder text, so keeping it is
        // rejected as already existing.
        if( NewCategory.Name.Equals( categoryNameValue ) )
        {
          if( !isEditable )
          {
            throw new ArgumentException( (String)Application.Current.Resources["PhotoSort.Popup.Validation.CategoryName.Exists"] );
          }
        }
        // Duplicates are matched on the name as it is saved, spaces trimmed, ignoring case, so
        // " Beach" clashes with "beach"; an edited category is not matched with itself.
        if( MainViewModel.Instance.ActiveAlbum.Categories.Any( x => x != NewCategory && x.Name.Equals( categoryNameValue.Trim( ' ' ), StringComparison.OrdinalIgnoreCase ) ) )
        {
          throw new ArgumentException( (String)Application.Current.Resources["PhotoSort.Popup.Validation.CategoryName.Exists"] );
        }
      }
      // The check for characters from Path.GetInvalidPathChars runs whether or not the form is
      // dirty.
      if( categoryNameValue != null )
      {
        var invalidPathChars = Path.GetInvalidPathChars();
        foreach( char c in invalidPathChars )
        {
          if( categoryNameValue.Contains( c ) )
          {
            throw new ArgumentException( (String)Application.Current.Resources["PhotoSort.Popup.Validation.InvalidChar"] );
          }
        }
      }
      return true;
    }

    private Boolean ValidateColor( SolidColorBrush color )
    {
      return color != null;
    }

    private void SaveActive( object sender, RoutedEventArgs e )
    {
      // Forces the full name checks even if the user never typed.
      IsDirty = true;
      if( SelectedColor == null )
      {
        ColorBoxError = (String)Application.Current.Resources["PhotoSort.Popup.Validation.Color.Empty"];
        InvokePropertyChanged( "ColorBoxError" );
        return;
      }
      ColorBoxError = String.Empty;
      if( ValidateName( CategoryName ) && ValidateColor( SelectedColor ) )
      {
        // Trims only space characters, so "  Beach " is saved as "Beach", but tabs are kept.
        NewCategory.Name = CategoryName.TrimEnd( ' ' ).TrimStart( ' ' );
        NewCategory.Color = SelectedColor;
        ButtonClicked?.Invoke( this, new MessageBoxResultArgs( MessageBoxResult.OK ) );
      }
    }

    private void CancelClick( object sender, RoutedEventArgs e )
    {
      ButtonClicked?.Invoke( this, new MessageBoxResultArgs( MessageBoxResult.Cancel ) );
    }

    private void ResetText( object sender, RoutedEventArgs eventArgs )
    {
      var box = (TextBox)sender;
      // Clears the box while it still shows the placeholder text, compared ignoring case.
      if( box != null && box.Text.Equals( (String)Application.Current.Resources["PhotoSort.Popup.Category.NewCategory"], StringComparison.OrdinalIgnoreCase ) )
      {
        box.Text = String.Empty;
      }
    }

    private void SetText( object sender, RoutedEventArgs eventArgs )
    {
      var box = (TextBox)sender;
      // Puts the placeholder back when the box is empty or holds only whitespace.
      if( box != null && String.IsNullOrWhiteSpace( box.Text ) )
      {
        box.Text = (String)Application.Current.Resources["PhotoSort.Popup.Category.NewCategory"];
      }
    }

    /// <summary>
    /// CallerMemberName fills in the calling property's name when no name is passed.
    /// </summary>
    protected void InvokePropertyChanged( [CallerMemberName] String name = null )
    {
      PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( name ) );
    }

    public event PropertyChangedEventHandler PropertyChanged;
  }
}
