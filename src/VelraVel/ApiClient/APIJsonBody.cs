/*
 * Serializes the runtime object's public properties to JSON with JavaScriptSerializer, so an
 * instance can serve as a request body.
 */
using VelraVel.COMModels;
using System.Web.Script.Serialization;

namespace VelraVel.ApiClient
{
    public class APIJsonBody : IAPIBody
    {
        public override string ToString()
        {
            var serializer = new JavaScriptSerializer();            
            return serializer.Serialize(this);
        }
    }
}
