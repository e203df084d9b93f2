/*
 * Singleton with an iterator that runs Shader.Find on each name in shaders and creates a Material
 * for each shader found. It reports progress from 0 to 1 through ProgressChanged. After each
 * shader it yields until the end of the frame, so the caller drives the loading over several
 * frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShaderReferences : TordeRel.SingletonMonoBehaviour<ShaderReferences>
{
    [SerializeField]
    private bool logDebug;

    public string[] shaders;
    private Material[] materials;

    public event Action<float> ProgressChanged;

    public IEnumerable LoadShaders()
    {
        float progress = 0.0f;
        UpdateProgressIndicator(progress);

        int shaderCount = shaders.Length;

        materials = new Material[shaderCount];

        for (int i = 0; i < shaderCount; i++)
        {
            string name = shaders[i];

            if (logDebug) Debug.Log("[ShaderReference] Loading shader \"" + name + "\"");

            Shader shader = Shader.Find(name);
            // A name that is not found leaves a null entry at its index but still counts toward
            // progress.
            if (shader != null)
            {
                materials[i] = new Material(shader);
            }

            // With 4 shaders, progress goes 0, 0.25, 0.5, 0.75, 1; with none the loop is skipped
            // and only 0 is reported.
            progress = (float)(i + 1) / shaderCount;
            UpdateProgressIndicator(progress);
            
            yield return new WaitForEndOfFrame();
        }

        yield return null;

        if (logDebug) Debug.Log("[ShaderReference] All shaders loaded.");
    }

    private void UpdateProgressIndicator(float progress)
    {
        if (ProgressChanged != null)
        {
            ProgressChanged(progress);
        }
    }
}
