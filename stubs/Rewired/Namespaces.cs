// Stand-in for the Rewired.Data, Rewired.ComponentControls and Rewired.Integration.UnityUI namespaces: the game imports them, and calls nothing in them.
namespace Rewired.Data
{
    static class UserData
    {
    }
}

namespace Rewired.ComponentControls
{
    static class ComponentControl
    {
    }
}

namespace Rewired.Integration.UnityUI
{
    static class RewiredStandaloneInputModule
    {
    }
}
