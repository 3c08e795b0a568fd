/*
 * Gathers stat checks reported through the static Report methods while IsListening is true, then,
 * on UpdateResultsAfterNodeChange, hands them to the single live Instance to display. Show removes
 * duplicates, groups checks that collapse together, shows a portrait only when one checker made
 * every check, labels the overall outcome, plays its audio and scrolls the widget in. If the
 * widget is still partly shown, the checks are queued, it scrolls out, and the tween-finished
 * callback shows the queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.GameData;

namespace Game.UI
{
	/// <summary>
	/// Manages the display and interaction with the list of successes and failures
	/// that were gained as a result of a scripted interaction.
	/// </summary>
	public class UIScriptedInteractionSuccessNotification : MonoBehaviour
	{
		public static UIScriptedInteractionSuccessNotification Instance { get; private set; }

		[Tooltip("Manager object for the list of stat checks.")]
		public UIScriptedInteractionStatChecks StatChecks;
		[Tooltip("Texture displaying the portrait of the checking character.")]
		public UITexture PortraitTexture;
		[Tooltip("Parent object of the portrait and related widgets.")]
		public GameObject PortraitParent;
		[Tooltip("Tween that shows and hides the widget.")]
		public UITweenerAggregator ScrollTweener;
		[Tooltip("The label to display the type of success.")]
		public TMPro.TextMeshPro SuccessTypeLabel;

		/// <summary>
		/// A copy of checks waiting for the scroll-out to finish. It is copied because the caller
		/// clears the list it passed to Show.
		/// </summary>
		private List<InteractionStatCheck> m_queuedCheck = new List<InteractionStatCheck>();

		private void Awake()
		{
			Instance = this;
			// Subscribe before playing backwards so that the first scroll-out can also report
			// completion; the widget starts hidden.
			ScrollTweener.OnAllFinished += OnScrollTweenComplete;
			ScrollTweener.Play(false);
		}

		private void OnDestroy()
		{
			// Only clears the reference when it still points here, so a newer instance that set
			// itself in Awake is not lost.
			if (Instance == this)
			{
				Instance = null;
			}
		}

		private void Show(List<InteractionStatCheck> checks)
		{
			if ((checks == null) || (checks.Count == 0))
			{
				ScrollTweener.Play(false);
				return;
			}
			// Any tween factor above zero means the widget is at least partly shown.
			if (ScrollTweener.tweenFactor > 0f)
			{
				// Partially scrolled in, ensure it scrolls all the way out then updates and scrolls all the way back in.
				ScrollTweener.Play(false);
				m_queuedCheck.Clear();
				m_queuedCheck.AddRange(checks);
				return;
			}
			// Walks from the end and removes each check equal to an earlier one, keeping the first
			// occurrence. This changes the caller's list: [A, B, A] becomes [A, B].
			for(int i=checks.Count-1;i>=0;--i)
			{
				for(int j=i-1;j>=0;--j)
				{
					if(checks[i].Equals(checks[j]))
					{
						checks.RemoveAt(i);
						break;
					}
				}
			}
			// Each check joins the first collection whose first check it collapses with; otherwise
			// it starts a new collection.
			List<InteractionStatCheckCollection> collections = new List<InteractionStatCheckCollection>();
			for (int i = 0; i < checks.Count; ++i)
			{
				bool addedToCollection = false;
				for (int j = 0; j < collections.Count; ++j)
				{
					if (checks[i].CollapsesWith(collections[j].StatChecks[0]))
					{
						collections[j].StatChecks.Add(checks[i]);
						addedToCollection = true;
						break;
					}
				}
				if (!addedToCollection)
				{
					collections.Add(new InteractionStatCheckCollection(checks[i]));
				}
			}
			StatChecks.Load(collections);
			// Stays set only if every check has the same Checker reference; any difference leaves
			// it null.
			IDisplayName sameChecker = null;
			for (int i = 0; i < checks.Count; ++i)
			{
				if (sameChecker == null)
				{
					sameChecker = checks[i].Checker;
				}
				else if (checks[i].Checker != sameChecker)
				{
					sameChecker = null;
					break;
				}
			}
			// A checker that is not a MonoBehaviour is passed as null; a null texture hides the
			// whole portrait group.
			Texture2D texture = Portrait.GetTexture(sameChecker as MonoBehaviour, Portrait.Style.Small);
			if (texture == null)
			{
				PortraitParent.SetActive(false);
			}
			else
			{
				PortraitParent.SetActive(true);
				PortraitTexture.mainTexture = texture;
			}
			uint successes = 0;
			uint failures = 0;
			for (int i = 0; i < checks.Count; ++i)
			{
				if (checks[i].IsSuccess)
				{
					successes++;
				}
				else
				{
					failures++;
				}
			}
			ScriptedInteractionSuccessType successType;
			// Examples: 0 successes and 2 failures give Failure; 3 and 0 give CompleteSuccess; 3
			// and 1 give PartialSuccess; 1 and 0 give Success. Zero checks already returned early.
			if ((successes == 0) && (failures > 0))
			{
				successType = ScriptedInteractionSuccessType.Failure;
			}
			else if ((successes > 1) && (failures == 0))
			{
				successType = ScriptedInteractionSuccessType.CompleteSuccess;
			}
			else if ((successes > 0) && (failures > 0))
			{
				successType = ScriptedInteractionSuccessType.PartialSuccess;
			}
			else if ((successes == 1) && (failures == 0))
			{
				successType = ScriptedInteractionSuccessType.Success;
			}
			else
			{
				UIDebug.LogOnScreenWarning("Programming logic error: UIScriptedInteractionSuccessNotification", UIDebug.Department.Programming, 10f);
				successType = ScriptedInteractionSuccessType.Success;
			}
			SuccessTypeLabel.text = GetSuccessTypeString(successType);
			ScrollTweener.Play(true);

			UIAudioManager.Instance.PlayScriptedInteractionCheck(successType, checks);
		}

		private void OnScrollTweenComplete(UITweenerAggregator tween)
		{
			// Only a finished backwards play with work queued re-runs Show. The tween factor is
			// then zero, so Show proceeds instead of queueing again. The queue is cleared only
			// after Show has read it.
			if(!tween.forward && (m_queuedCheck.Count>0))
			{
				Show(m_queuedCheck);
				m_queuedCheck.Clear();
			}
		}

		/// <summary>
		/// Maps each outcome to its GUI string table entry. An unknown value yields a visibly
		/// marked string instead of throwing.
		/// </summary>
		public static string GetSuccessTypeString(ScriptedInteractionSuccessType success)
		{
			switch (success)
			{
				case ScriptedInteractionSuccessType.CompleteSuccess:
					return GuiStringTable.GetText(2551);
				case ScriptedInteractionSuccessType.PartialSuccess:
					return GuiStringTable.GetText(2552);
				case ScriptedInteractionSuccessType.Success:
					return GuiStringTable.GetText(2553);
				case ScriptedInteractionSuccessType.Failure:
					return GuiStringTable.GetText(2554);
				default:
					return "*Bad ScriptedInteractionSuccessType '" + success.ToString() + "'*";
			}
		}


		/// <summary>
		/// Shared by all Report methods and emptied after each display or by
		/// ClearOutstandingChecks.
		/// </summary>
		private static List<InteractionStatCheck> s_outstandingStatChecks = new List<InteractionStatCheck>();

		public static void ReportSkillCheck(CharacterStats character, SkillGameData skill, int target, StatBreakdown breakdown, Operator op)
		{
			// Reports arriving while not listening are dropped.
			if (!IsListening)
			{
				return;
			}
			switch (op)
			{
				case Operator.GreaterThan:
				case Operator.GreaterThanOrEqualTo:
					// Only greater-than comparisons are recorded, after NormalizeCheck rewrites
					// target and operator in place; any other operator is ignored.
					StatRequirementAttribute.NormalizeCheck(ref target, ref op);
					s_outstandingStatChecks.Add(new InteractionSkillCheck()
						{
							Checker = character,
							Target = target,
							Breakdown = breakdown,
							Operator = op,
							Skill = skill
						});
					break;
				default:
					return;
			}
		}

		/// <summary>
		/// Same gate and operator filter as ReportSkillCheck, recording a character attribute
		/// check.
		/// </summary>
		public static void ReportAttributeCheck(CharacterStats character, AttributeType attribute, int target, StatBreakdown breakdown, Operator op)
		{
			if (!IsListening)
			{
				return;
			}
			switch (op)
			{
				case Operator.GreaterThan:
				case Operator.GreaterThanOrEqualTo:
					StatRequirementAttribute.NormalizeCheck(ref target, ref op);
					s_outstandingStatChecks.Add(new InteractionAttributeCheck()
					{
						Checker = character,
						Target = target,
						Breakdown = breakdown,
						Operator = op,
						Attribute = attribute
					});
					break;
				default:
					return;
			}
		}

		/// <summary>
		/// Same pattern, recording a ship attribute check with the ship as checker.
		/// </summary>
		public static void ReportShipAttributeCheck(ShipConfiguration ship, ShipAttributeType attribute, int target, StatBreakdown breakdown, Operator op)
		{
			if (!IsListening)
			{
				return;
			}
			switch (op)
			{
				case Operator.GreaterThan:
				case Operator.GreaterThanOrEqualTo:
					StatRequirementAttribute.NormalizeCheck(ref target, ref op);
					s_outstandingStatChecks.Add(new InteractionShipAttributeCheck()
					{
						Checker = ship,
						Target = target,
						Breakdown = breakdown,
						Operator = op,
						Attribute = attribute
					});
					break;
				default:
					return;
			}
		}

		/// <summary>
		/// Same pattern, recording a crew rank check for one job type.
		/// </summary>
		public static void ReportShipCrewRanksCheck(ShipConfiguration ship, ShipCrewJobType jobType, int target, StatBreakdown breakdown, Operator op)
		{
			if (!IsListening)
			{
				return;
			}
			switch (op)
			{
				case Operator.GreaterThan:
				case Operator.GreaterThanOrEqualTo:
					StatRequirementAttribute.NormalizeCheck(ref target, ref op);
					s_outstandingStatChecks.Add(new InteractionShipCrewRanksCheck()
					{
						Checker = ship,
						Target = target,
						Breakdown = breakdown,
						Operator = op,
						JobType = jobType
					});
					break;
				default:
					return;
			}
		}

		public static bool IsListening { get; set; }

		public static void UpdateResultsAfterNodeChange()
		{
			// With no Instance the checks are kept and stay in the list for the next call.
			if (Instance)
			{
				Instance.Show(s_outstandingStatChecks);
				s_outstandingStatChecks.Clear();
			}
		}

		public static void ClearOutstandingChecks()
		{
			s_outstandingStatChecks.Clear();
		}
	}
}
