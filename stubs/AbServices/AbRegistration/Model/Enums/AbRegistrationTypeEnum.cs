// Stand-in for the maker's registration (sign-in) library (AbRegistration), which no registry serves.
namespace AbRegistration.Model.Enums
{
    /// <summary>
    /// Whether the user must register before using the application.
    /// </summary>
    public enum AbRegistrationTypeEnum
    {
        /// <summary>The user may skip the registration.</summary>
        Optional,

        /// <summary>The user must register.</summary>
        Mandatory
    }
}
