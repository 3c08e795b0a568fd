/*
 * Fills a skill assist panel for one skill. It computes the assisted skill total for the
 * breakdown's primary character, then writes the icons, the total, a base-skill-plus-assist text,
 * the pip bar and the bonus labels, and passes the breakdown to the party member populator. Every
 * serialized widget is optional and is skipped when unassigned.
 */
using System.IO;
using UnityEngine;
using TMPro;
using Onyx;

namespace Game.UI
{
	public class UISkillAssistContent : OnyxBehavior
	{
		[SerializeField] private UISprite m_basicIcon;
		[SerializeField] private TextMeshPro m_basicLabel;
		[SerializeField] private TextMeshPro m_currentAssistBonusLabel;
		[SerializeField] private TextMeshPro m_nextAssistBonusLabel;
		[SerializeField] private UISprite m_advancedIcon;
		[SerializeField] private TextMeshPro m_advancedTotalLabel;
		[SerializeField] private TextMeshPro m_advancedBreakdownLabel;
		[SerializeField] private UISkillAssistPopulator m_advancedPartyMemberPopulator;
		[SerializeField] private UIPipBar m_advancedAssistProgressBar;

		public bool UseShort = false;
		string m_assistColorOpen;

		public bool UseAssistColor = true;


		protected override void InitializeDefaultValues()
		{
			base.InitializeDefaultValues();

			// The color open tag is built once here and reused on every Set.
			m_assistColorOpen = TextTagging.CreateColorTag( UIGlobalColor.Instance.SkillAssist );
		}

		/// <summary>
		/// skillChange is added both in the assisted total and in the base skill text, so the two
		/// stay consistent.
		/// </summary>
		public void Set( AssistBreakdown breakdown, Color borderColor, int skillChange )
		{
			var statList = breakdown.PrimaryCharacter.GetComponent<CharacterStats>();
			var statBreakdown = new StatBreakdown( breakdown.Skill );
			
			int modifier;
			int numAssists;
			int numUsableAssists;
			// Fills modifier, numAssists and numUsableAssists, which drive the labels and pips
			// below, and records the parts into statBreakdown.
			statBreakdown.Total = statList.CalculateSkillWithAssists( breakdown.Skill, out modifier, out numAssists,
			                                                          out numUsableAssists, skillChange, statBreakdown );

			if ( m_advancedIcon )
			{
				// Sprite names are the icon path without folder or extension, e.g.
				// "Icons/Lore.png" gives "Lore".
				m_advancedIcon.spriteName = Path.GetFileNameWithoutExtension( breakdown.Skill.Icon );
			}
			if ( m_basicIcon )
			{
				m_basicIcon.spriteName = Path.GetFileNameWithoutExtension( breakdown.Skill.Icon );
			}

			// The "#0" format prints at least one digit and no decimals.
			string strTotal = string.Format( "{0:#0}", statBreakdown.Total );
			string strSkill = ( statList.CalculateSkill( breakdown.Skill ) + skillChange ) + " " + GuiStringTable.GetText( (int)GameString.FormStringIDs.SKILL );
			string strAssists = TextUtils.NumberBonus( modifier );
			if ( UseAssistColor )
			{
				// Only the assist bonus number is colored; the assist word is appended after the
				// closing tag.
				strAssists = m_assistColorOpen + strAssists + "</color>";
			}
			strAssists += " " + GuiStringTable.GetText( UseShort ? (int)GameString.FormStringIDs.ASSIST_SHORT : (int)GameString.FormStringIDs.SKILL_ASSIST );

			if ( m_basicLabel )
			{
				// The basic label puts the total before a localized summary made of the skill and
				// assist texts joined by a localized comma.
				m_basicLabel.text = strTotal + GuiStringTable.Format( (int)GameString.FormStringIDs.ASSIST_SUMMARY_FORMAT, strSkill + GuiStringTable.Comma() + strAssists );
			}
			if ( m_advancedTotalLabel )
			{
				m_advancedTotalLabel.text = strTotal;
			}
			if ( m_advancedBreakdownLabel )
			{
				m_advancedBreakdownLabel.text = strSkill + "\n" + strAssists;
			}
			if ( m_advancedAssistProgressBar )
			{
				// The bar has numUsableAssists + numAssists pips with numAssists of them lit, e.g.
				// 2 and 1 give three pips with one active.
				m_advancedAssistProgressBar.SetPipQuantity( ( numUsableAssists + numAssists ) );
				m_advancedAssistProgressBar.ActivePips = numAssists;
			}
			if ( m_currentAssistBonusLabel )
			{
				m_currentAssistBonusLabel.text = TextUtils.NumberBonus( modifier, "#0" );
			}
			if ( m_nextAssistBonusLabel )
			{
				// The next label shows the bonus one step higher, e.g. a modifier of 2 shows 3 in
				// NumberBonus's format.
				m_nextAssistBonusLabel.text = TextUtils.NumberBonus( modifier + 1, "#0" );
			}
			if ( m_advancedPartyMemberPopulator )
			{
				m_advancedPartyMemberPopulator.Set( breakdown, borderColor );
			}
		}
	}
}
