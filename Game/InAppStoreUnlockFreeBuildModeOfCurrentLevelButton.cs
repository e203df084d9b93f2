/*
 * Enables the unlock button for the current level only while the player holds at least the
 * per-level cost in credits, re-checking whenever the credit balance changes.
 */
using TordeRel;
using UnityEngine;
using UnityEngine.UI;

public class InAppStoreUnlockFreeBuildModeOfCurrentLevelButton : MonoBehaviour {

PlayerProfile _playerProfile;
int _currentIngameCredits;

void Start () {
    _playerProfile = SingletonInitializationBehaviour<PlayerProfile>.instance;

    UpdateTextColor();
}

void Update() {
    // The cached balance makes the check run only on change: spending 5 of 7 credits leaves 2,
    // below the cost of 5, which disables the button.
    if (_currentIngameCredits != _playerProfile.ingameCredits) {
        UpdateTextColor();
    }
}

public void UpdateTextColor() {
    _currentIngameCredits = _playerProfile.ingameCredits;

    if (_currentIngameCredits < SingletonMonoBehaviour<InAppStoreManager>.Instance.GetFreeBuildModeCostPerLevel()) {
        GetComponent<SpriteButton>().isEnabled = false;
        return;
    }
    
    GetComponent<SpriteButton>().isEnabled = true;
}
}
