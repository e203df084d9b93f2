namespace BridgeConstructorModel.Protocol
{
	// SavegameController imports this namespace but uses none of its types; this keeps the using valid.
	internal static class BridgeConstructorModelPlaceholder
	{
	}
}
