namespace BridgeBuilderModel
{
	// GameInputController imports this namespace but uses none of its types yet; this keeps the using valid.
	internal static class BridgeBuilderModelPlaceholder
	{
	}
}
