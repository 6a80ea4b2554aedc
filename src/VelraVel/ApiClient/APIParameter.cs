/*
 * Holds request parameters for COM callers: each entry pairs a string with a type that says
 * whether ApiClient puts it in the URL path or in the query string. ApiParameters keeps entries in
 * insertion order, and ApiClient appends them to the address in that order.
 */
using VelraVel.COMModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelraVel.ApiClient
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.Guid("94D24D38-E8FE-4EC2-BEDB-A87D368B3AAC")]
    public class APIParameter : IAPIParameter
    {
        public ApiParameterType Type {get; set;}
        public string Parameter { get; set; }

        public APIParameter(ApiParameterType type, string param)
        {
            Type = type;
            Parameter = param;
        }
    }

    /// <summary>
    /// Liste des parametre de l'API
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.Guid("5DE11A42-B540-4384-9DD4-5C41594D1E6B")]
    public class ApiParameters : IAPIParameters
    {
        private List<APIParameter> _param = new List<APIParameter>();

        public IAPIParameter[] Parameters
        {
            get
            {
                // ToArray returns a new array each time, so callers get a snapshot and changing
                // that array does not change the stored list.
                return _param.ToArray();
            }
        }

        /// <summary>
        /// Duplicates are kept and the value is not checked, so null or empty strings are stored as
        /// given.
        /// </summary>
        public void AddParameters(ApiParameterType typeparam, string param)
        {
            _param.Add(new APIParameter(typeparam, param));
        }
    }

}
