// Stand-in for the Facebook plug-in's two namespaces: logic.cs imports them and uses nothing in them.
namespace Facebook
{
    internal class Placeholder
    {
    }
}

namespace Facebook.MiniJSON
{
    internal class Placeholder
    {
    }
}
