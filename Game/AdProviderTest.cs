/*
 * Draws a debug IMGUI panel at double scale whose buttons call the static AdProvider. One button
 * opens the more-apps view, and the others show a fullscreen ad or a promotion for each of four
 * AdLocation values.
 */
using UnityEngine;
using TordeRel.AdProvider;

public class AdProviderTest : MonoBehaviour
{
    void OnGUI()
    {
        // save the current matrix
        Matrix4x4 svMat = GUI.matrix;

        Vector3 scale = new Vector3(2f, 2f, 2f);
        // Scales every GUI coordinate by 2 about the screen origin, so a 100-pixel-wide button
        // covers 200 screen pixels. The saved matrix is put back at the end so that later OnGUI
        // drawing is not scaled.
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale);

        float padding = 10;
        GUILayout.Space(padding);

        // Every Begin call here needs its End call in the same OnGUI pass. The row holds the More
        // Games button, then a column of ad buttons and a column of promotion buttons.
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("More Games"))
        {
            AdProvider.ShowMoreApps();
        }

        GUILayout.BeginVertical();
        GUILayout.Space(padding);
        if (GUILayout.Button("Ad: Default"))
        {
            AdProvider.ShowFullscreenAd(AdLocation.Default);
        }

        if (GUILayout.Button("Ad: GameStart"))
        {
            AdProvider.ShowFullscreenAd(AdLocation.GameStart);
        }

        if (GUILayout.Button("Ad: LevelStart"))
        {
            AdProvider.ShowFullscreenAd(AdLocation.LevelStart);
        }
        
        if (GUILayout.Button("Ad: LevelFinished"))
        {
            AdProvider.ShowFullscreenAd(AdLocation.LevelFinished);
        }
        GUILayout.EndVertical();

        GUILayout.BeginVertical();
        GUILayout.Space(padding);
        if (GUILayout.Button("Promo: Default"))
        {
            AdProvider.ShowPromotion(AdLocation.Default);
        }

        if (GUILayout.Button("Promo: GameStart"))
        {
            AdProvider.ShowPromotion(AdLocation.GameStart);
        }

        if (GUILayout.Button("Promo: LevelStart"))
        {
            AdProvider.ShowPromotion(AdLocation.LevelStart);
        }

        if (GUILayout.Button("Promo: LevelFinished"))
        {
            AdProvider.ShowPromotion(AdLocation.LevelFinished);
        }
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();

        // restore the matrix
        GUI.matrix = svMat;
    }
}
