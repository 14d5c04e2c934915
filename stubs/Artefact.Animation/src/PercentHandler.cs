// Stand-in for the Artefact.Animation library (not served by any registry): the easing delegate.
namespace Artefact.Animation
{
    /// <summary>
    /// Maps the elapsed share of an ease (0 to 1) to the share of the way already covered.
    /// </summary>
    public delegate double PercentHandler(double percent);
}
