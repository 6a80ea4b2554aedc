/*
 * Collects name/value header pairs in insertion order; ApiClient copies them onto the HttpClient
 * it creates for each request.
 */
using VelraVel.COMModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace VelraVel.ApiClient
{
    public class ApiHeader
    {
        public string Name { get; set; }
        public string Value { get; set; }

        public ApiHeader(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }

    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("266A6CC5-E88B-4AA5-B821-F4ECF750EAC4")]
    public class ApiStandardHeader : IAPIHeader
    {
        private List<ApiHeader> headers = new List<ApiHeader>();

        public ApiHeader[] Headers { get
            {
                // Returns a new array copy, so later additions do not show up in an array already
                // handed out.
                return headers.ToArray();
            }
        }

        public void AddHeader(string name, string value)
        {
            headers.Add(new ApiHeader(name, value));
        }

        public void AddHeader(System.Net.HttpRequestHeader header, string value)
        {
            // Builds a header name from the enum name by inserting a hyphen wherever a lowercase
            // letter is followed by a capital, e.g. ContentType becomes Content-Type and UserAgent
            // becomes User-Agent.
            headers.Add(new ApiHeader(Regex.Replace(header.ToString(), "(?<=[a-z])(?=[A-Z])", "-"), value));
        }
    }
}
