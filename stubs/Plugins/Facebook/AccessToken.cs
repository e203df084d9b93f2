// Stand-in for the Facebook SDK's access token: no one is ever signed in to Facebook here, so
// none is ever made.
namespace Facebook.Unity
{
    public class AccessToken
    {
    }
}
