// Stand-in for UnityEngine.InputSystem.UI.InputSystemUIInputModule: the module that feeds device input to the UI; callers only import its namespace.
namespace UnityEngine.InputSystem.UI
{
    public class InputSystemUIInputModule : MonoBehaviour
    {
    }
}
