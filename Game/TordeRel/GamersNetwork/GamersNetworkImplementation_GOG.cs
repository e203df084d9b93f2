namespace TordeRel.GamersNetwork
{
    /// <summary>
    /// Adapter for GOG Galaxy, whose client is not on this machine: it is not available, so no
    /// player signs in.
    /// </summary>
    public class GamersNetworkImplementation_GOG : GamersNetworkImplementationBase
    {
        public const string GOG_IMPLEMENTATION_ID = "GOG";

        public override bool allowReportLater
        {
            get { return false; }
        }

        public override string GetImplementationID()
        {
            return GOG_IMPLEMENTATION_ID;
        }

        public override string GetDisplayName()
        {
            return "GOG Galaxy";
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
