/*
 * Binds the generic tooltip widget to BridgeTooltip and its Tip values, and adds nothing of its
 * own.
 */
using UnityEngine;

[AddComponentMenu("TordeRel/Bridge/GUI/BridgeTooltipWidget")]
public class BridgeTooltipWidget : TooltipWidget<BridgeTooltip.Tip, BridgeTooltip>
{ }
