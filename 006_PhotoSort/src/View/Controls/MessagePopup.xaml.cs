/*
 * Popup content that shows a title and a message through two dependency properties, with no
 * behavior beyond building its XAML part.
 */
using System.Windows;
using UC = System.Windows.Controls;
using MinoDor;
using PritaNix.Controls.Dialogs.AbMessageBox.Interfaces;

namespace PhotoSort.View.Controls
{
    public partial class MessagePopup : UC.UserControl
    {
        //###############
        //# Dependecys #
        //###############
        #region Dependencys  

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            nameof(Title),
            typeof(string),
            typeof(MessagePopup),
            new PropertyMetadata(AbstractApplication.AppInformation.AppName
                ));

        /// <summary>
        /// TitleProperty's default is read from AppInformation.AppName once, when the type's static
        /// fields initialize.
        /// </summary>
        public string Title
        {
            get => (string) GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }


        /// <summary>
        /// Message defaults to an empty string rather than null, so bound text starts out empty.
        /// </summary>
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register(
            nameof(Message),
            typeof(string),
            typeof(MessagePopup),
            new PropertyMetadata(""));

        public string Message
        {
            get => (string)GetValue(MessageProperty);
            set => SetValue(MessageProperty, value);
        }

        #endregion

        //###############
        //# Constructor #
        //###############
        #region Constructor
        
        public MessagePopup()
        {
            InitializeComponent();
        }

        #endregion
    }
}
