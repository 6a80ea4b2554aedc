using VelraVel.COMModels;
using System.Web.Script.Serialization;

namespace VelraVel.ApiClient
{
    public class APIJsonBody : IAPIBody
    {
        public override string ToString()
        {
            var serializer = new JavaScriptSerializer();            
            var jsonString = serializer.Serialize(this);
            return jsonString;
        }
    }
}
