// Stand-in for the modernhttpclient package, which NuGet does not serve here: the platform's own
// HTTP handler.
using System.Net.Http;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
    }
}
