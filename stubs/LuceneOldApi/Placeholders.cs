// Stand-in, not Lucene.Net 1.9: PlayerPal imports these two old namespaces but uses nothing in
// them; each needs one type so that the imports compile.
namespace Lucene.Net.Store
{
    internal static class Placeholder
    {
    }
}

namespace Lucene.Net.Util
{
    internal static class Placeholder
    {
    }
}
