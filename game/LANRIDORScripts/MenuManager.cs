using UnityEngine;

namespace LANRIDORScripts
{
    public class MenuManager : MonoBehaviour
    {
        // The sound volume set in the menu.
        public static float soundValue = 1f;
    }
}
