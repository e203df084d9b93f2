// Stand-in for the IronSource SDK's error argument. The stand-in SDK reports no error.
public class IronSourceError
{
}
