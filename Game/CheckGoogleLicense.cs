/*
 * Declares two private references but adds no methods of its own.
 */
using UnityEngine;

public class CheckGoogleLicense : TordeRel.InitializationBehaviour
{
	private GoogleLVLCheck googleLVL;

	private BridgeConstructorInAppStore inAppStore;
}
