
/*
 * Defines a void callback type that receives an ability and its combat event arguments.
 */
namespace Game
{
	public delegate void AbilityEventHandler( GenericAbility ability, CombatEventArgs args );
}
