using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Plays a character's animator parameters for its AnimationController: every parameter set
	/// here goes to the bound animator and to each attached animator (mirrored children such as
	/// equipment with its own rig), and is remembered so a newly attached animator can be brought
	/// up to date.
	/// </summary>
	public class AnimationPlayer
	{
		private Animator m_animator = null;
		private RuntimeAnimatorController m_defaultController = null;
		private List<Animator> m_attachments = new List<Animator>();
		private Dictionary<string, float> m_floatParameters = new Dictionary<string, float>();

		/// <summary>
		/// The runtime controller the animator had when it was bound.
		/// </summary>
		public RuntimeAnimatorController DefaultController
		{
			get { return m_defaultController; }
		}

		public void Bind(Animator animator)
		{
			m_animator = animator;
			m_defaultController = animator != null ? animator.runtimeAnimatorController : null;
			// A rebound animator starts from the parameters already played.
			if (m_animator != null)
			{
				foreach (KeyValuePair<string, float> parameter in m_floatParameters)
				{
					m_animator.SetFloat(parameter.Key, parameter.Value);
				}
			}
		}

		public void SetFloat(string name, float value)
		{
			m_floatParameters[name] = value;
			if (m_animator != null)
			{
				m_animator.SetFloat(name, value);
			}
			for (int i = 0; i < m_attachments.Count; ++i)
			{
				if (m_attachments[i] != null)
				{
					m_attachments[i].SetFloat(name, value);
				}
			}
		}

		public float GetFloat(string name)
		{
			float value;
			return m_floatParameters.TryGetValue(name, out value) ? value : 0f;
		}

		public void SetTrigger(string name)
		{
			if (m_animator != null)
			{
				m_animator.SetTrigger(name);
			}
			for (int i = 0; i < m_attachments.Count; ++i)
			{
				if (m_attachments[i] != null)
				{
					m_attachments[i].SetTrigger(name);
				}
			}
		}

		public void AddAttachment(Animator animator)
		{
			if (animator != null && !m_attachments.Contains(animator))
			{
				m_attachments.Add(animator);
			}
		}

		public void RemoveAttachment(Animator animator)
		{
			m_attachments.Remove(animator);
		}

		/// <summary>
		/// Gives the destination animator the parameter values played on the source animator.
		/// </summary>
		public void CopyAnimatorParameters(Animator source, Animator destination)
		{
			if (source == null || destination == null)
			{
				return;
			}
			destination.speed = source.speed;
			foreach (KeyValuePair<string, float> parameter in m_floatParameters)
			{
				destination.SetFloat(parameter.Key, source.GetFloat(parameter.Key));
			}
		}
	}
}
