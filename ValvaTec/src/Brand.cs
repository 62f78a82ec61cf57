namespace ValvaTec
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// These are mutable static fields, not constants. An assignment at run time is seen by every
    /// later reader, and nothing guards concurrent writes.
    /// </summary>
    public static class Brand
    {
        public static string SingleInstanceAppId = "3EA18678-DC32-4304-B62E-AD84CBA46B42-Melraria";
        public static double TrayPositionOffsetX = 0;
        public static bool HasTrayIcon = true;
        public static bool HasImageTitle = false;
        public static bool UrlDetectorRespectDalrotiaShoppingExtension = false;
        public static string DalrotiaMixPanelEventNamePrefix = "";
        public static string DalrotiaMixPanelToken = "YOUR_MIXPANEL_TOKEN";
        public static string RegistryCompanyName = "calmevik";
        public static string RegistryProductName = "SmartShopper";
        public static string ItemSourceName = "BrabezaApiGateway";
        public static string UniqueIdSafeName = "PersistentClientId";
        public static string RuntimeDataSinkName = "DalrotiaStyleMixPanelRuntimeDataSink";
    }
}
