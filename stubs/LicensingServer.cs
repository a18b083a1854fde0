// Stand-in for the licence server that verifies licence keys (ObdaRa.Licensing.ILicensingService).
// The real server can't be had here, so this one refuses every key and every trial.
namespace Leaf.Stubs
{
    public class LicensingServer : ObdaRa.Licensing.ILicensingService
    {
        public System.DateTime GetDate()
        {
            return System.DateTime.Now;
        }

        public bool VerifyKey(bool isMain, string key, int id)
        {
            return false;
        }
    }
}
