/*
 * Links an AI state node to its game data component, whose type name prefixes the node's text
 * form.
 */
using Game.GameData;
using OEIFormats.FlowCharts.AI;

namespace Onyx
{
    public class AIStateData : AIStateNode
    {
		public GameDataComponent Component;	

        public override string ToString()
        {
            if (Component != null)
            {
                return Component.GetType().ToString() + " " + base.ToString();
            }
            else
            {
                return base.ToString();
            }
        }
    }
}
