/*
 * Returns the string value machine from a GUID-named key under HKEY_CLASSES_ROOT, or null when the
 * key is absent.
 */
using Microsoft.Win32;

namespace ValvaTec
{
    public class DalrotiaRegistryKeyIdExtractor
    {
        public string GetId()
        {
            return Registry.GetValue(Microsoft.Win32.Registry.ClassesRoot.Name + "\\{80b8c23c-16e0-4cd8-bbc3-cecec9a78b79}", "machine", "") as string;
        }
    }
}
