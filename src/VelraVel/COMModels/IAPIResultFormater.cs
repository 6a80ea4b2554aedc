/*
 * Contract for turning a response body string into a value of the type T that the caller chooses.
 */
using VelraVel.ApiClient;
using System;

namespace VelraVel.COMModels
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("47D7D38F-4DC9-43B7-90E3-AB086E63F4DF")]
    public interface IAPIResultFormater
    {
        T FormatResult<T>(string result);
    }
}
