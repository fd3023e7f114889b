// Stand-in for CallaviaHardLibrary, the library that reads the USB hardlock (a licence device).
// No device is read here: every call reports that no lock is present. Only the members the
// program calls are declared.
namespace CallaviaHardLibrary
{
    public class hardLock
    {
        public string estado = "00001";
        public string status = "HardLock no detectado";
        public string prdCode = "";
    }

    public static class HardProtection
    {
        public static string getHardLockProductInfo()
        {
            return new hardLock().status;
        }

        public static hardLock getHardLockInfo(bool trial)
        {
            return new hardLock();
        }

        public static string retrieveHardLockInfo(hardLock hlock)
        {
            return "estado: " + hlock.estado + "<br/>status: " + hlock.status + "<br/>";
        }
    }
}
