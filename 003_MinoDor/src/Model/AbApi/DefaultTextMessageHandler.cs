/*
 * Shows a message from an API event to the user. Prepare takes the message and title from the
 * payload, Validate requires both to be non-blank, and ExecuteInternal logs the message and opens
 * an information dialog on the GUI thread.
 */
using AbApi.Models;
using AlbeLix.Helper;
using CytaLin.Commons.Interfaces;
using Newtonsoft.Json.Linq;
using System.Windows;

namespace MinoDor.Model.AbApi
{
    /// <summary>
    /// Handler for text messages.
    /// </summary>
    public class DefaultTextMessageHandler : AbApiEventHandler
    {
        private string _message;
        private string _title;

        /// <inheritdoc />
        public override void Prepare()
        {
            JObject jObject = this.Data.Data;
            _message = (string)jObject["message"];
            _title = (string)jObject["title"];
        }

        /// <inheritdoc />
        public override bool Validate()
        {
            return !string.IsNullOrWhiteSpace(_message) && !string.IsNullOrWhiteSpace(_title);
        }

        /// <inheritdoc />
        public override void ExecuteInternal()
        {
            this.Logger?.Debug(this._message);
            ViewHelper.ExecuteOnGuiThread(() =>
            {
                // When no WPF application object exists the dialog is skipped, but the message has
                // already been logged.
                if (Application.Current == null)
                {
                    return;
                }
                MessageBox.Show(this._message, this._title, MessageBoxButton.OK, MessageBoxImage.Information);
            });
        }
    }
}
