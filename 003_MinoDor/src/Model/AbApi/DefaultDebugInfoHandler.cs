/*
 * Turns the payload of an API debug event into a string-to-string dictionary and writes it to the
 * console between a start banner and an end banner. Prepare must run before ExecuteInternal, which
 * reads the dictionary that Prepare fills, and validation always passes.
 */
using System;
using System.Collections.Generic;
using AbApi.Models;
using Newtonsoft.Json.Linq;

namespace MinoDor.Model.AbApi
{
    /// <summary>
    /// Handler for debug information.
    /// </summary>
    public class DefaultDebugInfoHandler : AbApiEventHandler
    {

        Dictionary<string, string> _debugData;

        /// <inheritdoc />
        public override void Prepare()
        {
            _debugData = this.Data.Data.ToObject<Dictionary<string, string>>();
        }

        /// <inheritdoc />
        public override bool Validate()
        {
            return true;
        }

        /// <inheritdoc />
        public override void ExecuteInternal()
        {
            Console.WriteLine("--- API DEBUG INFORMATION ---");

            foreach (var keyValuePair in _debugData)
            {
                // Each pair prints as the key, a space, a colon, a space, then the value.
                Console.WriteLine(keyValuePair.Key + " : " + keyValuePair.Value);
            }

            Console.WriteLine("--- END OF API DEBUG INFORMATION ---");
        }
    }
}
