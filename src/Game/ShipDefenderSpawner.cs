/*
 * Places a ship defender on this spawner when a random-encounter map loads, and can send it into
 * combat later. InitializeDefaultValues subscribes to level loads. OnLevelLoaded asks
 * ShipCrewManager for an unspawned defender and passes it to Spawn. Spawn stores the defender and
 * its object, which EnterCombat and OnyxDestroy then use.
 */
namespace Game
{
    public class ShipDefenderSpawner : Onyx.OnyxBehavior
    {
        private UnityEngine.GameObject m_spawnedObject;
        private ShipDefender m_defender;


        protected override void InitializeDefaultValues()
        {
            base.InitializeDefaultValues();

            GameState.OnLevelLoaded += OnLevelLoaded;
        }

        /// <summary>
        /// This function is called when the MonoBehaviour will be destroyed.
        /// </summary>
        protected override void OnyxDestroy()
        {
            if (m_spawnedObject)
            {
                m_spawnedObject.SetActive(false);
            }
            if (m_defender != null)
            {
                m_defender.Reset();
            }
            
            GameState.OnLevelLoaded -= OnLevelLoaded;
            base.OnyxDestroy();
        }

        private void OnLevelLoaded(string sceneName)
        {
            base.OnyxAwake();

            // Maps that are not random-encounter maps, or a missing current map, spawn nothing.
            if (GameState.Instance.CurrentMap == null || !GameState.Instance.CurrentMap.IsRandomEncounterMap)
            {
                return;
            }

            var unspawnedShipDefender = Onyx.SingletonBehavior<Game.ShipCrewManager>.Instance.GetUnspawnedShipDefemder();
            if (unspawnedShipDefender != null)
                Spawn(unspawnedShipDefender);
        }

        /// <summary>
        /// The defender is stored before the null check, so OnyxDestroy still resets it even when
        /// it has no game object.
        /// </summary>
        private void Spawn(ShipDefender defender)
        {
            m_defender = defender;
            m_spawnedObject = defender.GetGameObject();
            if (m_spawnedObject == null)
                return;

            // Marking HasSpawned here makes the defender count as spawned from this point on.
            m_defender.HasSpawned = true;

            m_spawnedObject.transform.position = transform.position;
            m_spawnedObject.transform.rotation = transform.rotation;
            m_spawnedObject.SetActive(true);

            AIController ai = m_spawnedObject.GetComponent<AIController>();
            if (ai)
            {
                // The AI treats the spawner's own object as its scripted target, so the defender
                // stays anchored to this spawner.
                ai.ScriptedBehavior = Game.GameData.ScriptedBehaviorType.UseScriptedObject;
                ai.ScriptedUseObject = gameObject;

                ai.ReInitializeDefaultBehavior();

                // Some bodies might not be able to get their decision trees the first go-around because the enemy
                // body controllers are initialized after all allies.
                // Calling it again here to ensure we're good to go.
                if (ai.DecisionTrees.Count == 0)
                {
                    ai.SetClassDecisionTrees();
                }
            }

            Faction faction = m_spawnedObject.GetComponent<Faction>();
            if (faction)
            {
                // The defender always fights on the player's side, whatever faction its prefab
                // carries.
                faction.SetToPlayerTeam();
            }

            //never gib ship defenders
            Health health = m_spawnedObject.GetComponent<Health>();
            if (health)
                health.NeverGib = true;
        }

        /// <summary>
        /// Does nothing if no defender was spawned.
        /// </summary>
        public void EnterCombat()
        {
            if (m_spawnedObject == null)
                return;

            AIController ai = m_spawnedObject.GetComponent<AIController>();
            if (ai)
            {
                // Looks for the nearest enemy within 30 units and pushes a preparing-to-act
                // behavior aimed at it.
                var preferredTarget = Game.GameUtilities.NearestEnemy(m_spawnedObject, ai, 30.0f);
                var pactb = AIBehaviorManager.AllocatePreparingToActBehaviorWithPreferredTarget(ComponentUtils.GetComponent<Faction>(preferredTarget));
                ai.BehaviorStack.PushBehavior(pactb, true);
            }
        }
    }
}
