using UnityEngine;

/// This is a placeholder class.  This class can have animation events associated with it when animating to show and hide the Grimoire.
namespace Game
{
    /// <summary>
    /// Has no members; the type only marks an animator state.
    /// </summary>
    public class GrimoireShowHide : StateMachineBehaviour
    {
        
    }
}
