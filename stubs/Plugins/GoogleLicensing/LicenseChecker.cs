// Stand-in for Google Play's licensing service and its dialog: the licence server always refuses
// (NOT_LICENSED, response code 1), and a dialog is written to the log.
using UnityEngine;

namespace GoogleLicensing
{
    public static class LicenseChecker
    {
        public const int NotLicensed = 1;

        public static int CheckAccess(string publicKey)
        {
            return NotLicensed;
        }

        public static void ShowDialog(string title, string text)
        {
            Debug.Log("[" + title + "] " + text);
        }
    }
}
