namespace PhotoSort.Model.Mediator
{
    /// <summary>
    /// Tokens which are used with the mediator for callbacks
    /// </summary>
    public enum MediatorToken
    {
        /// <summary>
        /// Start and stop tokens come in pairs for each loading animation.
        /// </summary>
        StartImportLoadingAnimation,
        StopImportLoadingAnimation,
        StartExportLoadingAnimation,
        StopExportLoadingAnimation
    }
}
