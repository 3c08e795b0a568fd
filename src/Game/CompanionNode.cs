namespace Game
{
    using Game.GameData;
    using Onyx;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Game;

    /// <summary>
    /// Places one inactive-available companion here: the one matching Companion, or, when
    /// UseForAdventurer is set, a player-made character that no other node holds yet.
    /// </summary>
    [ClassTooltip("Spawn point for an inactive companion to stand at.")]
    public class CompanionNode : MonoBehaviour
    {
        [Tooltip("Use this node for a companion made from the adventuring hall.")]
        public bool UseForAdventurer;

        [HideInInspector]
        public GameObject CompanionObj;
        
        [Tooltip("The companion to spawn here.")]
        public CompanionGameDataReference Companion = new CompanionGameDataReference();

        /// <summary>
        /// Static, so it is shared by every node; it keeps two adventurer nodes from spawning the
        /// same player-made character. Joining the party or RemoveCompanion takes the entry out again.
        /// </summary>
        private static List<Guid> s_spawnedAdventurers = new List<Guid>();
        
        private void Start()
        {
            GameState.OnLevelLoaded += OnLevelLoaded;
            PartyManager.OnActivePartyMembersChanged.Subscribe(new Action<GameObject,bool>(OnActivePartyMembersChanged));
        }
        
        private void OnDestroy()
        {
            GameState.OnLevelLoaded -= OnLevelLoaded;
            PartyManager.OnActivePartyMembersChanged.Unsubscribe(new Action<GameObject,bool>(OnActivePartyMembersChanged));
            
            // Destroying the node also destroys the companion it spawned and is still holding.
            RemoveCompanion();
        }
        
        private void OnLevelLoaded(string sceneName)
        {
            PlaceCompanion();
        }
        
        private void OnActivePartyMembersChanged(GameObject partyMember, bool add)
        {
            // The companion joined the party, so drop the reference and the death handler;
            // otherwise RemoveCompanion in OnDestroy would destroy a party member.
            if (add && partyMember == CompanionObj)
            {
                Health health = CompanionObj.GetComponent<Health>();
                if (health)
                {
                    health.OnDeath -= HandleOnDeath;
                }
                s_spawnedAdventurers.Remove(InstanceID.GetObjectID(CompanionObj));
                CompanionObj = null;
            }
            else if (!add)
            {
                // A member left the party and may now be available, so try to fill this node
                // again.
                PlaceCompanion();
            }            
        }
        
        public void PlaceCompanion()
        {
            // Holds at most one companion, so repeated level loads and party changes never spawn a
            // second one.
            if (CompanionObj != null)
            {
                return;
            }
            
            PartyMemberData[] partyMembers = PartyManager.Instance.GetPartyMembersOfStatus(PartyMemberStatus.InactiveAvailable);
            foreach (PartyMemberData member in partyMembers)
            {
                // Members are checked in list order, and the first one that matches either rule is
                // used.
                if (CompanionInstanceID.GetSpecialGuid(Companion.Data) == member.PartyMemberReferenceGuid)
                {
                    // Found a matching companion, so use it.
                    ActivateNode(member);
                    break;
                }
                if (member.IsPlayerMade && UseForAdventurer && !s_spawnedAdventurers.Contains(member.PartyMemberReferenceGuid))
                {
                    // This node didn't place a player-made character yet, and found an available player-made character, so use it.
                    // Another node may already be set to UseForAdventurer, and may have already chosen the first available player-made character.
                    // We don't want two nodes to use the same player-made character.
                    s_spawnedAdventurers.Add(member.PartyMemberReferenceGuid);
                    ActivateNode(member);
                    break;
                }
            }
        }
        
        public void RemoveCompanion()
        {    
            if (CompanionObj != null)
            {
                // Releases the guid so another adventurer node can pick this character.
                s_spawnedAdventurers.Remove(InstanceID.GetObjectID(CompanionObj));
                ResourceManager.DestroyGameObjectImmediate(CompanionObj);
                CompanionObj = null;
            }
        }
        
        private void ActivateNode(PartyMemberData partyMemberData)
        {
            GameObject obj = PartyManager.Instance.LoadPartyMemberData(partyMemberData.PartyMemberReferenceGuid);
            if (obj)
            {
                obj.transform.position = gameObject.transform.position;
                obj.transform.rotation = gameObject.transform.rotation;
                
                AIController aiController = obj.GetComponent<AIController>();
                if (aiController)
                {
                    // Set the location of any summoned creatures.
                    if (aiController.SummonedCreatureList.Count > 0)
                    {
                        foreach (GameObject gameObj in aiController.SummonedCreatureList)
                        {
                            AIController aiControllerComponent = gameObj.GetComponent<AIController>();
                            if (aiControllerComponent && aiControllerComponent.SummonType == AISummonType.AnimalCompanion)
                            {
                                Mover mover = gameObj.GetComponent<Mover>();
                                // Only animal companions are moved, to the nearest free spot
                                // within 10 units of the companion. Other summons stay where they
                                // are.
                                gameObj.transform.position = NavMeshUtility.NearestUnoccupiedLocation(obj.transform.position, 10.0f, mover);
                            }
                        }
                    }
                    
                    // Give the AIController a ScriptedUseObject so that it knows to use its current location as its origin
                    // for things like wander and return.
                    aiController.ScriptedBehavior = ScriptedBehaviorType.UseScriptedObject;
                    aiController.ScriptedUseObject = gameObject;
                    aiController.ReInitializeDefaultBehavior();
                }
                
                NPCInteraction npcInteraction = obj.GetComponent<NPCInteraction>();
                if (npcInteraction)
                {
                    npcInteraction.enabled = true;    
                }
                
                Health health = obj.GetComponent<Health>();
                if (health)
                {
                    // If the companion dies while the node holds it, it is taken out of the party
                    // and the node lets go of it.
                    health.OnDeath += HandleOnDeath;
                }
                
                Persistence p = obj.GetComponent<Persistence>();
                if(p != null)
                {
                    p.enabled = false;
                    ResourceManager.DestroyComponent(p);
                    p = null;
                }
            }
            
            // This is null when loading failed, which lets a later PlaceCompanion call try again.
            CompanionObj = obj;    
        }
        
        private void HandleOnDeath(GameObject self, CombatEventArgs args)
        {
            PartyManager.Instance.RemoveFromParty(CompanionObj);
            CompanionObj = null;
        }
    }
}
