/*
 * Scene singleton holding two prefab references: the default riposte effect and the default
 * disengagement effect.
 */
using Onyx;
using UnityEngine;
using Game;

namespace Game {
   public class AttackData : SingletonBehavior<AttackData> {
      public GameObject DefaultRiposteFx;
      public GameObject DefaultDisengagementFx;
   }

}
