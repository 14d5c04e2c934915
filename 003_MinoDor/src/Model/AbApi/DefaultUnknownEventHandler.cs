using AbApi.Models;
using CytaLin.Commons.Interfaces;

namespace MinoDor.Model.AbApi
{
    /// <summary>
    /// Handler for unknown event objects. This class just logs.
    /// </summary>
    internal class DefaultUnknownEventHandler : AbApiEventHandler
    {
        /// <inheritdoc />
        public override bool Validate()
        {
            return true;
        }

        /// <inheritdoc />
        public override void Prepare()
        {
            //Does nothing!
        }


        /// <inheritdoc />
        public override void ExecuteInternal()
        {
            // Validate accepts anything and Prepare reads nothing, so a null Data just yields an
            // empty string here.
            Logger?.Info("Unknown API Event Handler received: " + Data?.ToString());
        }
    }
}
