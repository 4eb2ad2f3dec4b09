// Stand-in for the product's licence protection (WTRegistryProtection, WTKeyLicense,
// ModuleLicense), which can't be had. It always refuses: the licence is never Professional and
// no serial passes.
namespace GalviDex.Base
{
    public enum WTKeyLicense
    {
        None,
        Professional
    }

    public class WTRegistryProtection
    {
        public static WTRegistryProtection GetInstance()
        {
            return new WTRegistryProtection();
        }

        public WTKeyLicense GetLicense()
        {
            return WTKeyLicense.None;
        }
    }

    public static class ModuleLicense
    {
        public static bool CheckSerial(string serial)
        {
            return false;
        }
    }
}
