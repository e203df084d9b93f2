/*
 * Shows the player profile's ingameCredits on this tk2d text. It writes the value at Start, and
 * again in Update whenever it differs from the last value shown.
 */
using TordeRel;
using UnityEngine;

public class InAppStoreCreditsVisualization : MonoBehaviour
{
	tk2dTextMesh _textMesh;
	PlayerProfile _playerProfile;
	int _currentIngameCredits;

	void Start()
	{
		_textMesh = GetComponent<tk2dTextMesh>();
		
		_playerProfile = SingletonInitializationBehaviour<PlayerProfile>.instance;
		if(_playerProfile != null)
		{
			UpdateIngameCredits();
		}
	}

	void Update()
	{
		if(_playerProfile != null && _currentIngameCredits != _playerProfile.ingameCredits)
		{
			UpdateIngameCredits();
		}
	}

	public void UpdateIngameCredits()
	{
		_currentIngameCredits = _playerProfile.ingameCredits;
		_textMesh.text = _currentIngameCredits.ToString();
		_textMesh.Commit();
	}
}
