using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// A status effect that changes its target into another form: the new look, animations and sounds, and the abilities and equipment the form has.
    /// </summary>
    public class ChangeFormEffectGameData : StatusEffectGameData
    {
        public ChangeFormEffectGameData()
            : base()
        {
        }

        private static ChangeFormEffectGameData s_empty;
        public new static ChangeFormEffectGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new ChangeFormEffectGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public ChangeFormEffectComponent ChangeFormEffectComponent { get; private set; }

        public string NewFormAppearance { get { return ChangeFormEffectComponent.NewFormAppearance; } }
        public AnimationAudioEventListGameData AnimationAudio { get { return ChangeFormEffectComponent.AnimationAudio; } }
        public string AnimationController { get { return ChangeFormEffectComponent.AnimationController; } }
        public string StateName { get { return ChangeFormEffectComponent.StateName; } }
        public List<GenericAbilityGameData> TempAbilities { get { return ChangeFormEffectComponent.TempAbilities; } }
        public List<EquippableGameData> TempEquipment { get { return ChangeFormEffectComponent.TempEquipment; } }
        public FormVariationGameData FormVariation { get { return ChangeFormEffectComponent.FormVariation; } }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            ChangeFormEffectComponent = GetComponent(typeof(ChangeFormEffectComponent)) as ChangeFormEffectComponent;
            if (ChangeFormEffectComponent == null)
            {
                ChangeFormEffectComponent = Game.GameData.ChangeFormEffectComponent.Empty;
            }
        }
    }
}
