/*
 * Declares the COM-visible parameter contracts; ApiParameterType decides where ApiClient places
 * each value in the request address.
 */
using System;

namespace VelraVel.COMModels
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("817DD609-40A5-4C70-8B81-96EC2B1051E3")]
    public enum ApiParameterType
    {
        /// <summary>
        /// Becomes a '/'-prefixed segment appended right after the endpoint.
        /// </summary>
        Path = 0,
        /// <summary>
        /// Joins the query string, with '?' before the first entry and '&amp;' before each later
        /// one.
        /// </summary>
        Url = 1
    }

    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("C04E203C-B7DB-4307-9010-776AC7B8CCD7")]
    public interface IAPIParameter
    {
        ApiParameterType Type { get; set; }
        string Parameter { get; set; }
       }

    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("D643A4CA-8F98-4A03-BB96-3950E94087F6")]
    public interface IAPIParameters
    {
        IAPIParameter[] Parameters { get; }

        void AddParameters(ApiParameterType typeparam, string param);
    }
}
