/*
 * Empty subclass that takes all of its behaviour from AdProviderImplementation_AdMob.
 */
using TordeRel;
using TordeRel.AdProvider;
using UnityEngine;

public class AdProviderImplementation_AdMob_FREE_Android : AdProviderImplementation_AdMob
{
}
