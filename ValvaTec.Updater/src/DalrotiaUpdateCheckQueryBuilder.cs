/*
 * Builds the JSON body for an update check request. The body holds a method name, an API version
 * and a params object carrying the product id, version, language, license number and OS version
 * set through the properties.
 */
using System;
using System.Collections.Generic;

namespace ValvaTec.Updater
{
    public class DalrotiaUpdateCheckQueryBuilder : IUpdateCheckQueryBuilder
    {
        public int ProductId { get; set; }
        public string ProductVersion { get; set; }
        public string ProductLanguage { get; set; }
        public string LicenseNumber { get; set; }
        public string OsVersion { get; set; }

        public string GetUpdateCheckQuery()
        {
            // The root is a dictionary node, and its entries are added by key.
            var root = new JsonPath.Node(JsonPath.Node.Type.Dictionary, null);
            root.Dictionary["method"] = new JsonPath.Node(JsonPath.Node.Type.String, "getUpdateUrl");
            root.Dictionary["ApiVersion"] = new JsonPath.Node(JsonPath.Node.Type.Int, 1);

            var param = new JsonPath.Node(JsonPath.Node.Type.Dictionary, null);
            // ProductId is written as an integer node, while the other product fields are written
            // as string nodes.
            param.Dictionary["productId"] = new JsonPath.Node(JsonPath.Node.Type.Int, ProductId);
            param.Dictionary["productVersion"] = new JsonPath.Node(JsonPath.Node.Type.String, ProductVersion);
            param.Dictionary["productLanguage"] = new JsonPath.Node(JsonPath.Node.Type.String, ProductLanguage);
            param.Dictionary["licenseNumber"] = new JsonPath.Node(JsonPath.Node.Type.String, LicenseNumber);
            param.Dictionary["osVersion"] = new JsonPath.Node(JsonPath.Node.Type.String, OsVersion);
            root.Dictionary["params"] = param;

            return root.ToJson(true, true);
        }
    }
}
