using UnityEngine;

namespace TorriVik.JalmeLin
{
    /// <summary>
    /// Marks the main menu's bottom tab bar (MainMenuHandler.RBTabManager); the tabs themselves
    /// are driven by their own handlers.
    /// </summary>
    public class RBBottomTabManager : MonoBehaviour
    {
    }
}
