/*
 * On Start, copies the product line, the code versions and the free or full app ID into
 * ServiceCodeHandling's static settings. The application's demo flag chooses the app ID. It then
 * parses the application version string into major and minor numbers there.
 */
using TordeRel;
using TordeRel.UnlockCode;
using System.Text.RegularExpressions;
using UnityEngine;

public class SetAppIDForUnlockCodeSystem : MonoBehaviour {
    public string productLine;
    public int appId_FULL;
    public int appId_FREE;
    public int codeVersion;
    public int codeVersionSecret;

    void Start()
    {       
        if (SingletonInitializationBehaviour<TordeRelApplication>.instance.isDemoVersion)
        {
            ServiceCodeHandling.appID = appId_FREE;  
        }
        else
        {
            ServiceCodeHandling.appID = appId_FULL;
        }
        ServiceCodeHandling.productLine = productLine;
        ServiceCodeHandling.codeVersion = codeVersion;
        ServiceCodeHandling.codeVersionSecret = codeVersionSecret;

        SetVersionNumber(SingletonInitializationBehaviour<TordeRelApplication>.instance.applicationVersion);
    }

    public static void SetVersionNumber(string version)
    {
        RegexOptions options = RegexOptions.None;
        Regex Rx1 = new Regex(@"[^0-9 .]", options);
        Regex Rx2 = new Regex(@"[ ]{2,}", options);
        // Keeps only digits, dots and spaces, then collapses runs of spaces: "v1.4 beta 2" becomes
        // "1.4  2", then "1.4 2", which splits into 1, 4, 2, giving major 1 and minor 4. int.Parse
        // throws FormatException on an empty part, as with "1. 2" or a string with no digits.
        var versionCleaned = Rx1.Replace(version, "");        
        versionCleaned = Rx2.Replace(versionCleaned, @" ");            
        var versionSplit = versionCleaned.Trim().Split(new char[2] { '.', ' ' });          
        ServiceCodeHandling.appVersionMajor = versionSplit.Length > 0 ? int.Parse(versionSplit[0]) : 0 ;
        ServiceCodeHandling.appVersionMinor = (versionSplit.Length > 1) ? int.Parse(versionSplit[1]) : 0 ;
    }

}
