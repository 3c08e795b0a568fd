/*
 * Concrete conditional display attributes. Each reads named parameters of a ConditionalCall to
 * build the tag text shown beside a conversation response, and some also decide whether, and in
 * which style, the response is shown. Most read values through the base class's GetParameterValue
 * helpers. GlobalExpressionAttribute and SameGameDataRequirementAttribute instead index
 * call.Data.Parameters directly and parse GUIDs from it. The item and reputation attributes rely
 * on StatRequirementAttribute, using its constructor and NormalizeCheck.
 */
using System;
using OEIFormats.FlowCharts;
using OEIFormats.GlobalScripts;
using UnityEngine;

namespace Game
{
    [AttributeUsage(AttributeTargets.Method)]
    public class AbilityRequirementAttribute : ConditionalDisplayAttribute
    {
        /// <summary>
        /// Stores the name of the parameter that holds the ability, not the ability itself.
        /// </summary>
        public AbilityRequirementAttribute(string paramAbilityIdName)
        {
            ParamAbilityIdName = paramAbilityIdName;
        }

        public string ParamAbilityIdName { get; private set; }

        public override string GetTag(ConditionalCall call, ConditionalExpressionTagFormat tagFormat)
        {
            // A missing parameter, or a value that is not an IDisplayName, converts to null and
            // shows as "*null*".
            IDisplayName ability = GetParameterValue<IDisplayName>(call, ParamAbilityIdName);
            return ability == null ? "*null*" : ability.GetName();
        }

        public override Conversation.PlayerResponseDisplayStyle GetResponseTextDisplayStyle()
        {
            // Overrides the base Standard style.
            return Conversation.PlayerResponseDisplayStyle.WithQualifiersHideText;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class FactionReputationRequirementAttribute : StatRequirementAttribute
    {
        #region Constructors
        /// <summary>
        /// Axis, operator and value parameter names go to StatRequirementAttribute with an empty
        /// object name. The faction parameter name is kept here.
        /// </summary>
        public FactionReputationRequirementAttribute(string paramAxisName, string paramOperatorName, string paramValueName, string paramFactionName)
            : base(paramAxisName, paramOperatorName, paramValueName, string.Empty, true, string.Empty)
        {
            ParamFactionName = paramFactionName;
        }
        #endregion

        #region Properties
        public string ParamFactionName { get; private set; }
        #endregion

        #region Public Methods
        public override string GetTag(ConditionalCall call, ConditionalExpressionTagFormat tagFormat)
        {
            object typeObj = GetParameterValue(call, ParamTypeName);
            object valueObj = GetParameterValue(call, ParamValueName);
            object factionObj = GetParameterValue(call, ParamFactionName);
            // Builds "faction: type value", each part through GetPlayerStatString. The operator
            // parameter is not read, so it never appears in the tag.
            return GuiStringTable.GetPlayerStatString(factionObj) + ": " + GuiStringTable.GetPlayerStatString(typeObj) + " " + GuiStringTable.GetPlayerStatString(valueObj);
        }

        public override bool GetShowIfUnqualified(ConditionalCall call)
        {
            // Responses guarded by a faction reputation check are hidden when the player does not
            // qualify, overriding the base default of true.
            return false;
        }
        #endregion
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class GlobalExpressionAttribute : ConditionalDisplayAttribute
    {
        public GlobalExpressionAttribute(string paramExpressionIdName)
        {
            ParamExpressionIdName = paramExpressionIdName;
        }

        public string ParamExpressionIdName { get; private set; }

        public override string GetTag(ConditionalCall call, ConditionalExpressionTagFormat tagFormat)
        {
            // Reads the raw parameter string and parses it as a GUID instead of going through
            // GetParameterValue.
            int index = ScriptManager.GetIndexOfParameter(call, ParamExpressionIdName);
            Guid expressionId = ScriptManager.StringToGuid(call.Data.Parameters[index]);
            GlobalExpressionData globalExpressionData = ResourceManager.GlobalScriptDataManager.GetGlobalExpressionData(expressionId);
            // Null or empty expression data falls through to "*null*".
            if (!Onyx.DataObject.IsNullOrEmpty(globalExpressionData))
            {
                // An expression with three or more components shows the generic text 4435. One or
                // two components get a full tag from Conversation.GetConditionalExpressionTag,
                // with tagFormat passed through unchanged.
                if (globalExpressionData.Expression.Components.Count > 2)
                {
                    return GuiStringTable.GetText(4435);
                }
                return Conversation.GetConditionalExpressionTag(globalExpressionData.Expression, tagFormat);
            }
            return "*null*";
        }
    }

    /// <summary>
    /// AllowMultiple lets one method carry several of these, each naming a different parameter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class GlobalVariableRequirementAttribute : ConditionalDisplayAttribute
    {
        public readonly string ParamName;

        public GlobalVariableRequirementAttribute(string paramName)
        {
            ParamName = paramName;
        }

        public override bool GetShowIfUnqualified(ConditionalCall call)
        {
            // Never shown when the player does not qualify.
            return false;
        }

        public override string GetTag(ConditionalCall call, ConditionalExpressionTagFormat tagFormat)
        {
            string varName = GetParameterValue<string>(call, ParamName);
            // Only a variable that IsPillars1Variable accepts gets a tag. The tag is a
            // string-tooltip link keyed "gui/4493" wrapping the "poe1_reactivity" sprite; every
            // other variable gives an empty tag.
            if (GlobalVariables.IsPillars1Variable(varName))
            {
                return TextTagging.CreateLinkText(TextTagging.LinkProtocol.StringTooltip,
                    "gui/" + IntUtils.ToStringInvariant(4493),
                    TextTagging.CreateSpriteTag("poe1_reactivity"));
            }
            else
            {
                return string.Empty;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ItemRequirementAttribute : ConditionalDisplayAttribute
    {
        /// <summary>
        /// Hold the names of the parameters carrying the item, the comparison operator and the
        /// quantity, not their values.
        /// </summary>
        private string m_itemParamName;
        private string m_operatorParamName;
        private string m_quantityParamName;

        public ItemRequirementAttribute(string itemParamName, string operatorParamName, string quantityParamName)
        {
            m_itemParamName = itemParamName;
            m_operatorParamName = operatorParamName;
            m_quantityParamName = quantityParamName;
        }

        public override bool GetShouldDisplay(ConditionalCall call)
        {
            // A missing or unconvertible item parameter yields null and hides the requirement.
            var item = GetParameterValue<GameData.ItemGameData>(call, m_itemParamName);
            // Never show the requirement for an item that's not adventuring
            if (item == null || !item.IsAdventuringItem)
            {
                return false;
            }

            var op = GetParameterValue<Game.GameData.Operator>(call, m_operatorParamName);
            int quantity = GetParameterValue<int>(call, m_quantityParamName);
            // NormalizeCheck may rewrite both quantity and op through ref, so the display decision
            // uses the normalized pair.
            StatRequirementAttribute.NormalizeCheck(ref quantity, ref op);
            // Only show item requirements that can succeed. If a script is checking to not have an item, then don't display anything
            return op == GameData.Operator.GreaterThanOrEqualTo;
        }

        public override string GetTag(ConditionalCall call, ConditionalExpressionTagFormat tagFormat)
        {
            var item = GetParameterValue<GameData.ItemGameData>(call, m_itemParamName);
            var op = GetParameterValue<Game.GameData.Operator>(call, m_operatorParamName);
            int quantity = GetParameterValue<int>(call, m_quantityParamName);
            // Normalized the same way as in GetShouldDisplay, so the quantity shown matches the
            // check that was judged displayable.
            StatRequirementAttribute.NormalizeCheck(ref quantity, ref op);
            // We don't show an alternate item requirements that fail, so don't mention the operator
            if (quantity > 1)
            {
                return quantity.ToString() + " " + (item != null ? item.GetName() : "*null*");
            }
            else
            {
                return item != null ? item.GetName() : "*null*";
            }
        }

        public override Conversation.PlayerResponseDisplayStyle GetResponseTextDisplayStyle()
        {
            return Conversation.PlayerResponseDisplayStyle.WithQualifiersShowText;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class MoneyRequirementAttribute : ConditionalDisplayAttribute
    {
        public MoneyRequirementAttribute()
        {
        }

        public override string GetTag(ConditionalCall call, ConditionalExpressionTagFormat tagFormat)
        {
            // The parameter name is fixed as "amount". A missing or non-integer value logs an
            // error and formats as 0 through string 3844.
            int amount = GetParameterValue<int>(call, "amount");
            return GuiStringTable.Format(3844, amount);
        }

        public override Conversation.PlayerResponseDisplayStyle GetResponseTextDisplayStyle()
        {
            return Conversation.PlayerResponseDisplayStyle.WithQualifiersShowText;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ObjectReputationRequirementAttribute : StatRequirementAttribute
    {
        #region Constructors
        /// <summary>
        /// The object parameter name goes to the base constructor, unlike the faction variant,
        /// which keeps its extra name locally.
        /// </summary>
        public ObjectReputationRequirementAttribute(string paramAxisName, string paramOperatorName, string paramValueName, string paramObjectName)
            : base(paramAxisName, paramOperatorName, paramValueName, paramObjectName, true, string.Empty)
        {
        }
        #endregion

        #region Public Methods
        public override string GetTag(ConditionalCall call, ConditionalExpressionTagFormat tagFormat)
        {
            // Produces no tag text for object reputation checks.
            return string.Empty;
        }
        #endregion
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class SameGameDataRequirementAttribute : ConditionalDisplayAttribute
    {
        public readonly string ParamName1;
        public readonly string ParamName2;

        public SameGameDataRequirementAttribute(string paramName1, string paramName2)
        {
            ParamName1 = paramName1;
            ParamName2 = paramName2;
        }

        /// <summary>
        /// Of the two GUID parameters, if one is the interaction-selected special ID, the other
        /// one's display name is shown. Example: param1 is the special ID and param2 is an item's
        /// ID, giving the item's name.
        /// </summary>
        public override string GetTag(ConditionalCall call, ConditionalExpressionTagFormat tagFormat)
        {
            int index1 = ScriptManager.GetIndexOfParameter(call, ParamName1);
            int index2 = ScriptManager.GetIndexOfParameter(call, ParamName2);
            Guid gdId1 = ScriptManager.StringToGuid(call.Data.Parameters[index1]);
            Guid gdId2 = ScriptManager.StringToGuid(call.Data.Parameters[index2]);
            Guid specialId = Guid.Empty;

            // Checked first, so when both parameters are the special ID, specialId takes gdId2,
            // which is that special ID again.
            if(gdId1 == SpecialGameDataID.InteractionSelectedGameDataGuid)
            {
                specialId = gdId2;
            }
            else if(gdId2 == SpecialGameDataID.InteractionSelectedGameDataGuid)
            {
                specialId = gdId1;
            }

            var displayName = ResourceManager.GetGameDataObject(specialId) as IDisplayName;

            // A lookup result that is not an IDisplayName, including the case where neither
            // parameter matched, gives an empty string.
            return displayName == null ? string.Empty : displayName.GetName();
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ShipDuelActionAttribute : ConditionalDisplayAttribute
    {
        public readonly string ParamParticipantName;
        public readonly string ParamActionName;

        public ShipDuelActionAttribute(string participantParamName, string actionParamName)
        {
            ParamParticipantName = participantParamName;
            ParamActionName = actionParamName;
        }

        public override bool GetShowIfUnqualified(ConditionalCall call)
        {
            // Shown while unqualified only if GetTag, with the default format, finds a reason to
            // report.
            return !string.IsNullOrEmpty(GetTag(call));
        }

        public override string GetTag(ConditionalCall call, ConditionalExpressionTagFormat tagFormat)
        {
            var participant = GetParameterValue<ShipDuelParticipant>(call, ParamParticipantName);
            var action = GetParameterValue<GameData.ShipDuelActionType>(call, ParamActionName);

            // Depends on ShipDuelManager.Instance and its current state to resolve the
            // participant's ship.
            var ship = ShipDuelManager.Instance.CurrentState.GetShip(participant);

            // Fire actions are explained by the minimum cannon not-ready reason, and the five
            // movement actions by the cannot-move reason. Any other action, or any reason not
            // listed, falls through to an empty string.
            switch (action)
            {
                case GameData.ShipDuelActionType.FireCannons:
                    switch (ship.GetMinimumCannonNotReadyReason())
                    {
                        case CannonNotReadyReason.InsufficientAmmo:
                            return GuiStringTable.GetText(4557);
                        case CannonNotReadyReason.NoCannoneer:
                            return GuiStringTable.GetText(4556);
                        case CannonNotReadyReason.Reloading:
                            return GuiStringTable.GetText(4555);
                    }
                    break;
                case GameData.ShipDuelActionType.SailFull:
                case GameData.ShipDuelActionType.SailHalf:
                case GameData.ShipDuelActionType.TurnPort:
                case GameData.ShipDuelActionType.TurnReverse:
                case GameData.ShipDuelActionType.TurnStarboard:
                    switch (ship.GetWhyCannotMoveReason(action))
                    {
                        case ShipCannotMoveReason.NoDeckhand:
                            return GuiStringTable.GetText(4559);
                        case ShipCannotMoveReason.NoHelmsman:
                            return GuiStringTable.GetText(4560);
                        case ShipCannotMoveReason.SailsDestroyed:
                            return GuiStringTable.GetText(4561);
                    }
                    break;
            }
            return string.Empty;
        }

        public override Conversation.PlayerResponseDisplayStyle GetResponseTextDisplayStyle()
        {
            return Conversation.PlayerResponseDisplayStyle.WithQualifiersShowText;
        }
    }
}
