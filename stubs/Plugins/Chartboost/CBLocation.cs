// Stand-in for the Chartboost SDK's named ad location.
public class CBLocation
{
    public static CBLocation locationFromName(string name)
    {
        return new CBLocation();
    }
}
