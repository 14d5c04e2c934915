// Stand-in for the maker's API event library (AbApi.Models), which no registry serves.
using AbApi.Interfaces;
using CytaLin.Commons.Interfaces;

namespace AbApi.Models
{
    /// <summary>
    /// Base of the handlers of API events: an event is prepared from its data, validated and, when valid, executed.
    /// </summary>
    public abstract class AbApiEventHandler : IAbApiEventHandler
    {
        /// <inheritdoc />
        public AbApiEventData Data { get; set; }

        /// <inheritdoc />
        public ICytaLin Logger { get; set; }

        /// <summary>
        /// Reads what the handler needs from <see cref="Data"/>.
        /// </summary>
        public abstract void Prepare();

        /// <summary>
        /// Tells whether the prepared values allow executing the event.
        /// </summary>
        public abstract bool Validate();

        /// <summary>
        /// Carries out the event.
        /// </summary>
        public abstract void ExecuteInternal();

        /// <inheritdoc />
        public bool Execute()
        {
            Prepare();
            if (!Validate())
            {
                Logger?.Warn("Invalid API event, not executed: " + Data);
                return false;
            }

            ExecuteInternal();
            return true;
        }
    }
}
