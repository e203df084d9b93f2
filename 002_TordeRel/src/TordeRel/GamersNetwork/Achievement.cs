namespace TordeRel.GamersNetwork
{
    // An achievement as the gamers network knows it: its title and the progress reported so far.
    public class Achievement
    {
        public string title;
        public float percent;
    }
}
