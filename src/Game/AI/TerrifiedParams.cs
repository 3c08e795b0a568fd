/*
 * Status-effect parameters for a terrified state, whose position accessors read and write
 * TargetPosition; HomePosition is stored alongside but not used by them.
 */
namespace Game.AI
{
    public class TerrifiedParams : StatusEffectInstanceParams
    {
        public UnityEngine.Vector3 HomePosition;
        public UnityEngine.Vector3 TargetPosition;

        public TerrifiedParams()
        {
        }

        public override UnityEngine.Vector3 GetPosition()
        {
            return TargetPosition;
        }

        public override void SetPosition( UnityEngine.Vector3 position )
        {
            TargetPosition = position;
        }
    }
}
