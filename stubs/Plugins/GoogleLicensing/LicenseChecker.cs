// Stand-in for Google Play's licensing service and its dialog: the licence server always refuses
// (NOT_LICENSED, response code 1), and a dialog is written to the log. A test may have the check
// fail instead, with an error code; none gives a licence.
using UnityEngine;

namespace GoogleLicensing
{
    public static class LicenseChecker
    {
        public const int NotLicensed = 1;

        /// <summary>
        /// The error the check meets instead of the server's answer, set by a test: no valid
        /// response (-1) or one of the error codes from 3 on; else none.
        /// </summary>
        public static int Failure;

        public static int CheckAccess(string publicKey)
        {
            return Failure == -1 || Failure >= 3 ? Failure : NotLicensed;
        }

        public static void ShowDialog(string title, string text)
        {
            Debug.Log("[" + title + "] " + text);
        }
    }
}
