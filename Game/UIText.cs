/*
 * Base for components whose Text shows a string from an injected service of type T, fetched by
 * serviceName during AwakeEx. Every service change calls UpdateText, which takes the string from
 * the subclass's GetText override.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using TordeRel;

/// <summary>
/// Provides text from a registered singleton.
/// The text to show is determined by the singleton's 'GetText(arg)' method.
/// </summary>
public class UIText<T> : InitializationBehaviour {
    protected Text unityText;

    [SerializeField]
    private string serviceName;

    [Injected]
    protected T service;

    protected override IEnumerable AwakeEx() {
        unityText = GetComponent<Text>();

        return WaitAll(base.AwakeEx(), GetService(out service, serviceName));
    }

    protected override void OnServiceChanged() {
        base.OnServiceChanged();
        UpdateText();
    }

    protected void UpdateText() {
        string text = GetText(service).Unescape();
        // A null result leaves the currently displayed text unchanged.
        if (text == null) {
            return;
        }


        unityText.text = text;

        // Disabling and re-enabling the Text component runs its OnDisable and OnEnable handling
        // after the new text is set.
        unityText.enabled = false;
        unityText.enabled = true;
    }

    protected virtual string GetText(T service) {
        throw new NotImplementedException();
    }
}
