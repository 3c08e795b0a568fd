/*
 * A plain data holder with no behavior: public fields for an appearance, skinned renderers, a
 * skeleton, an animator, model visual data, a model and a rebinding flag, plus item and ability
 * lists that start empty rather than null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Stores original character components that are modified during a change form.
    /// </summary>
    public class ChangeFormData
    {
        public NPCAppearance OldAppearance;

        public List<SkinnedMeshRenderer> OldRenderers = new List<SkinnedMeshRenderer>();

        public GameObject OldSkeleton;

        public List<Equippable> Items = new List<Equippable>();

        public Animator OldAnimator;

        public CharacterModelVisualData ModelVisualData;

        public GameObject Model;

        public bool ResetAnimationBinding;

        public List<GenericAbility> Abilities = new List<GenericAbility>();
    }
}
