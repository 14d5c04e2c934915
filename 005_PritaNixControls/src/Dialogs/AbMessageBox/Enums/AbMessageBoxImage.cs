namespace PritaNix.Controls.Dialogs.AbMessageBox.Enums
{
    /// <summary>
    /// Symbol of a message box. None is used with custom content, which replaces text and symbol.
    /// </summary>
    public enum AbMessageBoxImage
    {
        None,
        Info
    }
}
