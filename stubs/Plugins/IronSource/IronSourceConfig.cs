// Stand-in for the IronSource SDK's configuration. No SDK calls back here, so its settings change
// nothing.
public class IronSourceConfig
{
    public static IronSourceConfig Instance { get; } = new IronSourceConfig();

    public void setClientSideCallbacks(bool status)
    {
    }
}
