// Stand-in for Unity's Standard Assets first-person controller: an empty behaviour whose enabled
// flag stands for the player's controls.
namespace UnityStandardAssets.Characters.FirstPerson
{
    public class FirstPersonController : UnityEngine.MonoBehaviour { }
}
