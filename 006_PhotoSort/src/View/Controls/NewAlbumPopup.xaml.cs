/*
 * Collects a name for a new album, or a new name for an existing one, and reports Save or Cancel
 * through ButtonClicked. The constructor either keeps the given album or creates a fresh Album,
 * and it seeds AlbumName before the XAML part loads. AlbumName's setter throws ArgumentException,
 * with text from application resources, for empty, duplicate or path-invalid names. The album
 * itself is renamed only on Save.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using MinoDor;
using PritaNix.Controls.Dialogs.AbMessageBox.Interfaces;
using PhotoSort.Model;
using PhotoSort.ViewModel.ObservableComponent;
using PhotoSort.ViewModel.ViewModels;
using UC = System.Windows.Controls;

namespace PhotoSort.View.Controls
{
    public partial class NewAlbumPopup : UC.UserControl, IAbMessageBoxResultCommand, INotifyPropertyChanged, IDataErrorInfo
    {
        //#####################
        //# Privat Attributes #
        //#####################
        #region Private Attributes

        private Album _album;
        private string _albumName;
        /// <summary>
        /// Set once the name first differs from the album's, and never reset in this class. Until
        /// it is set, the empty and duplicate checks are skipped.
        /// </summary>
        private bool _isDirty;

        private bool _isEdit;

        #endregion

        //#############
        //# Interface #
        //#############
        #region Interface

        public event PropertyChangedEventHandler PropertyChanged;
        public event ButtonClicked ButtonClicked;

        /// <summary>
        /// Both IDataErrorInfo members return null, so this interface reports no errors; the
        /// setter's checks signal problems by throwing instead.
        /// </summary>
        public string Error => null;

        public string this[string columnName] => null;

        #endregion

        //##############
        //# Properties #
        //##############
        #region Properties

        public bool IsDirty
        {
            get => _isDirty;

            set
            {
                _isDirty = value;
                InvokePropertyChanged(nameof(IsDirty));
            }
        }

        public string AlbumName
        {
            get => _albumName;

            set
            {
                // Example: when editing "Trips", typing "Trip" differs from Album.Name and sets
                // IsDirty. The constructor's own assignment equals Album.Name, so the form starts
                // clean.
                if (!string.IsNullOrEmpty(value) && value.Length > 0)
                    if (Album.Name == null || !value.Equals(Album.Name))
                        if (!IsDirty)
                        {
                            IsDirty = true;
                            InvokePropertyChanged(nameof(IsDirty));
                        }
                if (IsDirty && string.IsNullOrWhiteSpace(value))
                    throw new ArgumentException(
                        (string)Application.Current.Resources["PhotoSort.Popup.Validation.AlbumName.Empty"]);
                // The duplicate check uses ordinal, case-sensitive Equals. Example: with "Trips"
                // existing, "trips" passes. An edited album is not matched with itself.
                if (IsDirty && MainViewModel.Instance.Albums.Any(x => x != Album && x.Name.Equals(value)))
                    throw new ArgumentException(
                        (string)Application.Current.Resources["PhotoSort.Popup.Validation.AlbumName.Exists"]);
                if (value != null)
                {
                    // The invalid-character check runs even while the name is clean, so it also
                    // applies to the constructor's assignment.
                    var invalidChars = Path.GetInvalidPathChars();
                    foreach (var invalidChar in invalidChars)
                    {
                        if (value.Contains(invalidChar))
                        {
                            throw new ArgumentException(
                                (string)Application.Current.Resources["PhotoSort.Popup.Validation.InvalidChar"]);
                        }
                    }
                }

                // A value is stored only after it passes every check; a throw keeps the previous
                // name.
                _albumName = value;
                InvokePropertyChanged();
            }
        }

        public Album Album
        {
            get => _album;
            set
            {
                _album = value;
                InvokePropertyChanged();
            }
        }

        #endregion

        //###############
        //# Constructor #
        //###############
        #region Constructor

        public NewAlbumPopup(Album album, bool isEdit)
        {
            _isEdit = isEdit;
            if (isEdit)
            {
                Album = album;
                // Album is set first because the setter compares against Album.Name. Both are set
                // before InitializeComponent.
                AlbumName = album.Name;
            }
            else
            {
                Album = new Album();
                AlbumName = Album.Name;
            }
            InitializeComponent();

            if (isEdit)
            {
                Title.Text = AbstractApplication.Language.GetTranslation("PhotoSort.Popup.NewAlbum.TitleEdit");
            }
            else
            {
                Title.Text = AbstractApplication.Language.GetTranslation("PhotoSort.Popup.NewAlbum.Title");
            }
        }

        #endregion

        //#####################
        //# Private Functions #
        //#####################
        #region Private Functions

        private void SaveClick(object sender, RoutedEventArgs e)
        {
            // The edited name reaches the album only here; Cancel leaves Album.Name unchanged.
            Album.Name = AlbumName;
            ButtonClicked?.Invoke(this,new MessageBoxResultArgs(MessageBoxResult.OK));
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            ButtonClicked?.Invoke(this, new MessageBoxResultArgs(MessageBoxResult.Cancel));
        }

        private void ResetText(object sender, RoutedEventArgs eventArgs)
        {
            var tb = (TextBox)sender;
            // Clears the box only while it still shows the current name, compared ignoring case,
            // unlike the case-sensitive duplicate check.
            if (tb != null && tb.Text.Equals(AlbumName, StringComparison.OrdinalIgnoreCase))
            {
                tb.Text = string.Empty;
            }
        }


        private void SetText(object sender, RoutedEventArgs eventArgs)
        {
            var tb = (TextBox)sender;
            // Restores AlbumName when the box is left empty or whitespace.
            if(tb != null && string.IsNullOrWhiteSpace(tb.Text))
            {
                tb.Text = AlbumName;
                return;
            }
        }
        /// <summary>
        /// CallerMemberName supplies the calling property's name, so setters can call this without
        /// an argument.
        /// </summary>
        protected void InvokePropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
