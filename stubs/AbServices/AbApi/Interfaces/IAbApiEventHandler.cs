// Stand-in for the maker's API event library (AbApi.Interfaces), which no registry serves.
using AbApi.Models;
using CytaLin.Commons.Interfaces;

namespace AbApi.Interfaces
{
    /// <summary>
    /// A handler of one type of API event.
    /// </summary>
    public interface IAbApiEventHandler
    {
        /// <summary>
        /// The event to handle.
        /// </summary>
        AbApiEventData Data { get; set; }

        /// <summary>
        /// The log the handler writes to.
        /// </summary>
        ICytaLin Logger { get; set; }

        /// <summary>
        /// Handles <see cref="Data"/>.
        /// </summary>
        /// <returns>Whether the event was valid and has been executed.</returns>
        bool Execute();
    }
}
