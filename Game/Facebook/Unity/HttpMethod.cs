/*
 * Enumerates three HTTP verbs, GET, POST and DELETE, numbered from zero.
 */
namespace Facebook.Unity
{
    public enum HttpMethod
    {
        GET,
        POST,
        DELETE,
    }
}
