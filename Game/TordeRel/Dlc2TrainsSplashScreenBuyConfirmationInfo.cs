/*
 * On start, fills this object's tk2d text mesh with the localized purchase message, replacing
 * {coins} with Dlc2Trains.freeCoinsAddedOnPurchase, then runs it through LocalizedLabel formatting
 * and commits the mesh.
 */
using UnityEngine;

namespace TordeRel
{
    public class Dlc2TrainsSplashScreenBuyConfirmationInfo : MonoBehaviour
    {
        void Start()
        {
            string text = Localizer.Text("LC_Message_Dlc2Trains_Purchased").Replace("{coins}", SingletonMonoBehaviour<Dlc2Trains>.Instance.freeCoinsAddedOnPurchase.ToString());
            tk2dTextMesh textMesh = GetComponent<tk2dTextMesh>();
            textMesh.text = GetComponent<LocalizedLabel>().GetFormattedText(text);
            textMesh.Commit();
        }
    }
}
