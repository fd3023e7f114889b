// Stand-in for NexoHardLibrary, the library that reads the USB hardlock (a licence device).
// No device is read here: every call reports that no lock is present, so the licence check
// of the program always refuses. Only the members the program calls are declared.
namespace NexoHardLibrary
{
    public class hardLock
    {
        public string estado = "00001";
        public string status = "HardLock no detectado";
        public string prdCode = "";
        public string licGlo = "0";
        public string licExe = "0";
        public string modules = new string('0', 32);
        public string locKey = null;
        public string locKnl = null;
    }

    public static class PRODUCT_KEY
    {
        public const string NEXOCDX_ID = "CDX";
        public const string NEXONPS_ID = "NPS";
        public const string NEXOPRD_ID = "PRD";
    }

    public static class HardProtection
    {
        public static hardLock getHardLockInfo(bool trial)
        {
            return new hardLock();
        }

        public static hardLock setHardLockInfo(int category)
        {
            return new hardLock();
        }

        public static string retrieveHardLockInfo(hardLock hlock)
        {
            return "estado: " + hlock.estado + "<br/>status: " + hlock.status + "<br/>";
        }
    }
}
