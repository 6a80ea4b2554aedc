/*
 * Contract for the header list ApiClient copies onto each request; the enum overload turns a known
 * header into its hyphenated name.
 */
using VelraVel.ApiClient;
using System;

namespace VelraVel.COMModels
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("DAB38E58-52F3-40A0-9B4E-DF533BEF5AA7")]
    public interface IAPIHeader
    {
        /// <summary>
        /// Liste des headers
        /// </summary>
        ApiHeader[] Headers { get; }

        void AddHeader(string name, string value);

        void AddHeader(System.Net.HttpRequestHeader header, string value);
    }
}
