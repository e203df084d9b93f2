namespace TordeRel.GamersNetwork
{
    /// <summary>
    /// The implementation for debugging, with no service behind it: it is not available, so no
    /// player signs in.
    /// </summary>
    public class GamersNetworkImplementation_Debug : GamersNetworkImplementationBase
    {
        public const string DEBUG_IMPLEMENTATION_ID = "Debug";

        public override bool allowReportLater
        {
            get { return false; }
        }

        public override string GetImplementationID()
        {
            return DEBUG_IMPLEMENTATION_ID;
        }

        public override string GetDisplayName()
        {
            return "Debug";
        }

        public override GamersNetworkImplementationFeatures GetSupportedFeatures()
        {
            return new GamersNetworkImplementationFeatures();
        }

        public override GamersNetworkError Initialize(GamersNetwork gamersNetwork, GamersNetwork.Callbacks callbacks)
        {
            _gamersNetwork = gamersNetwork;
            _callbacks = callbacks;
            return GamersNetworkError.NotAvailable;
        }
    }
}
