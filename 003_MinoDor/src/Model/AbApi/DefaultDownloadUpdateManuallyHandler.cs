/*
 * Handles an API event announcing an update that the user must fetch by hand. Prepare reads the
 * URL, version and app name, Validate accepts only an absolute http or https URL, and
 * ExecuteInternal passes all three to the manual-update message helper.
 */
using System;
using System.Windows;
using AbApi.Models;
using MinoDor.Helper;
using CytaLin.Commons.Interfaces;
using Newtonsoft.Json.Linq;

namespace MinoDor.Model.AbApi
{
    /// <summary>
    /// Handler for manual update downloads.
    /// </summary>
    public class DefaultDownloadUpdateManuallyHandler : AbApiEventHandler
    {
        private string _url;
        private string _version;
        private string _programName;

        /// <inheritdoc />
        public override void Prepare()
        {
            var jObject = Data.Data;
            _programName = Data.AppName;
            _url = (string)jObject["url"];
            _version = (string)jObject["version"];
            Logger?.Info("Preparing manual update. Version: " + _version);
        }

        /// <inheritdoc />
        public override bool Validate()
        {
            // A null, relative or malformed URL fails TryCreate and rejects the event; a version
            // is not required.
            if (!Uri.TryCreate(_url, UriKind.Absolute, out var uri))
            {
                return false;
            }

            return uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps;
        }

        /// <inheritdoc />
        public override void ExecuteInternal()
        {
            UpdateMessageHelper.ShowManualUpdateAvailable(this._programName,this._url, this._version, this.Logger);
        }
    }
}
