using AlbeLix.Helper;
using System.Windows;
using System.Windows.Controls;

namespace PritaNix.Controls.Dialogs.AbMessageBox.View
{
    /// <summary>
    /// Represents a panel which is used to collaps MessageBoxes into one control
    /// </summary>
    public class AbMessageBoxPanel : ContentControl
    {
        #region Properties, Indexers

        /// <summary>
        /// Gets or sets the current level (0 is the highest level).
        /// </summary>
        internal int Level { get; set; }

        /// <summary>
        /// Gets the main panel.
        /// </summary>
        public AbMessageBoxGrid MainPanel { get; }

        /// <summary>
        /// Gets a value indicating whether this instance has children.
        /// </summary>
        public bool HasChildren
        {
            // Because this is a dependency property, styles and triggers can react to whether a
            // box is open, for example to show a dimming layer.
            get { return (bool)GetValue(HasChildrenProperty); }
            set { SetValue(HasChildrenProperty, value); }
        }


        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        public string Identifier
        {
            // This is the name matched by panelName in AbMessageBox. The match is ordinal and
            // case-sensitive.
            get { return (string)GetValue(IdentifierProperty); }
            set { SetValue(IdentifierProperty, value); }
        }

        #endregion // Properties, Indexers

        #region Members

        /// <summary>
        /// The has children property
        /// </summary>
        public static readonly DependencyProperty HasChildrenProperty = DependencyProperty.Register("HasChildren", typeof(bool), typeof(AbMessageBoxPanel));
        /// <summary>
        /// The identifier property
        /// </summary>
        public static readonly DependencyProperty IdentifierProperty = DependencyProperty.Register("Identifier", typeof(string), typeof(AbMessageBoxPanel));

        #endregion // Members

        #region Constructor

        /// <summary>
        /// Alignment is set to Stretch so the overlay covers the whole area of its host.
        /// </summary>
        public AbMessageBoxPanel()
        {
            // In the designer the panel is collapsed so it does not hide the design surface.
            if (DebugHelper.IsDesignTime())
            {
                Visibility = Visibility.Collapsed;
            }

            VerticalAlignment = VerticalAlignment.Stretch;
            HorizontalAlignment = HorizontalAlignment.Stretch;

            MainPanel = new AbMessageBoxGrid();
            // This is subscribed before the grid is used, so HasChildren tracks every later
            // change.
            MainPanel.ChildrenChanged += MainPanel_ChildrenChanged;

            Content = MainPanel;
        }

        /// <summary>
        /// Called when [children changed].
        /// </summary>
        /// <param name="visualAdded">The visual added.</param>
        /// <param name="visualRemoved">The visual removed.</param>
        private void MainPanel_ChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            // Any addition marks the panel as occupied, even when other boxes are already open.
            if (visualAdded != null)
            {
                HasChildren = true;
            }
            else if (visualRemoved != null && MainPanel.Children.Count == 1)
            {
                HasChildren = false;
            }
        }

        #endregion // Constructor

        #region Functions

        /// <summary>
        /// Returns the panelname and level as a string
        /// </summary>
        /// <returns>Panelname and level</returns>
        public override string ToString()
        {
            var result = Identifier;

            // Panels without an identifier fall back to the type name, giving, for example,
            // "…AbMessageBoxPanel, 0".
            if (string.IsNullOrWhiteSpace(result)) result = base.ToString();

            return result + ", " + Level;
        }

        #endregion // Functions
    }
}
