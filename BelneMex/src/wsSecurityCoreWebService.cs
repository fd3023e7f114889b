/*
 * Exposes web methods that return hardlock product and lock information from CallaviaHardLibrary,
 * plus reference strings taken from a one-element list holding a fixed private value. The
 * reference methods rebuild that list on every call, so both count and index are bounded by a list
 * length of one.
 */
using System.Web.Services;
using System.Collections.Generic;
using System;
using CallaviaHardLibrary;
namespace BelneMex
{
    [WebService(Namespace = "BelneMexServices")]
    public class wsSecurityCoreWebService
    {
        public wsSecurityCoreWebService()
        {

        }
        [WebMethod(Description = "Get security product information reference codes")]
        public string wmxGetSecurityProductInfo()
        {
            string result = "";
            result = CallaviaHardLibrary.HardProtection.getHardLockProductInfo();
            return result;
        }

        [WebMethod(Description = "Get security hardlock reference information")]
        public string wmxGetSecurityHardLockInfo()
        {
            string result = "";
            // The lock object returned for the false argument is passed straight to
            // retrieveHardLockInfo, which supplies the returned string.
            CallaviaHardLibrary.hardLock lock_info = CallaviaHardLibrary.HardProtection.getHardLockInfo(false);
            result = CallaviaHardLibrary.HardProtection.retrieveHardLockInfo(lock_info);
            return result;
        }
        [WebMethod(Description = "Gets (count) references")]
        public string[] wmxGetSecurityReferences(string prefixText, int count)
        {
            IList<string> hardlockreferences = new List<string> { wmxGetSecurityReferenceData() };
            string[] hl_array;
            // A count of zero or less gives null rather than an empty array; prefixText is never
            // read.
            if (count > 0)
            {
                // Length is capped at the list size, so count 5 gives an array of length 1.
                hl_array = new string[Math.Min(count, hardlockreferences.Count)];
            }
            else
            {
                hl_array = null;
            }
            if (hl_array == null)
            {
                return hl_array;
            }
            for (int k = 0; k < hl_array.Length; k++)
            {
                hl_array[k] = hardlockreferences[k];
            }
            return hl_array;
        }

        [WebMethod(Description = "Gets reference by index")]
        public string wmxGetSecurityReferenceByIndex(int index)
        {
            IList<string> hardlockreferences = new List<string> { wmxGetSecurityReferenceData() };
            // Only index 0 passes; index 1 meets the upper bound of 1 and returns an empty string.
            if (index < 0 || index >= hardlockreferences.Count)
            {
                return "";
            }
            else
            {
                return hardlockreferences[index];
            }
        }
        /// <summary>
        /// Supplies the only entry used by both reference methods.
        /// </summary>
        private string wmxGetSecurityReferenceData()
        {
            return "wsSecurityCoreWebServices";
        }
    }
}
