// Stand-in for the Facebook SDK for Unity: the namespaces that src imports without using a member.
namespace Facebook.Unity
{
    public enum HttpMethod
    {
        GET,
        POST,
        DELETE,
    }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
    }
}
