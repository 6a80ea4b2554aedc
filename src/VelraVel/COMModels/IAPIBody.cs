/*
 * ApiClient sends whatever ToString returns as the UTF-8 JSON request body.
 */
using VelraVel.ApiClient;
using System;

namespace VelraVel.COMModels
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("63E1E246-F33D-42E0-B371-543BB0A3ECA3")]
    public interface IAPIBody
    {
        string ToString();
    }
}
