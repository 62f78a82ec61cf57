// Stand-in for the coupon-code service: GET /couponcode/ID answers
// {"_type":"CouponCodeResult","code":...} with the code that the catalogue's "couponCodes" holds for
// ID, or {"_type":"Error","message":...} for an unknown ID.
using System.Net;
using Newtonsoft.Json.Linq;

namespace ValvaTec.Stubs
{
    public class CouponCodeStub
    {
        private readonly StubServer m_Server;

        public CouponCodeStub(StubServer server)
        {
            m_Server = server;
        }

        public bool Handle(HttpListenerRequest request, string body, HttpListenerResponse response)
        {
            var path = request.Url.AbsolutePath;
            if (!path.StartsWith("/couponcode/"))
            {
                return false;
            }
            var id = path.Substring("/couponcode/".Length);
            var code = (string)m_Server.Catalogue["couponCodes"]?[id];
            var answer = code != null
                ? new JObject { ["_type"] = "CouponCodeResult", ["code"] = code }
                : new JObject { ["_type"] = "Error", ["message"] = $"No coupon {id}" };
            StubServer.Write(response, 200, "application/json", answer.ToString());
            return true;
        }
    }
}
