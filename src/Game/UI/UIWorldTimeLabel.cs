using TMPro;
using Onyx;
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// A label that displays world time
    /// </summary>
	public class UIWorldTimeLabel : MonoBehaviour
	{
        public UIWorldTimeLabel() { }

        /// <summary>
        /// What text should this world time be formatted as?
        /// </summary>
        enum Style { JournalTimestampAndDate, CurrentTimeDate, CurrentTimeHhMmDate };

        /// <summary>
        /// What text should this world time be formatted as?
        /// </summary>
		[SerializeField] Style m_style;

        /// <summary>
        /// The label to display to world time with
        /// </summary>
        TextMeshPro m_label;

		void Start()
		{
            m_label = this.GetComponent<TextMeshPro>();
		}

        void Update()
        {
            Reload();
        }

        /// <summary>
        /// Re-display the world time
        /// </summary>
		void Reload()
		{
            // Rebuilt every frame from Update, so the label follows world time without any change
            // event; TextMeshPro is looked up once in Start.
            switch (m_style)
            {
                // For journal timestamps, e.g.
                // 11:32 am
                // Sep 15 112 YE
                case Style.JournalTimestampAndDate:
                    // GuiStringTable entry 264 supplies the time format, with the date placed on a
                    // second line.
                    m_label.text = WorldTime.Instance.CurrentTime.Format(GuiStringTable.GetText(264))
                        + "\n" + WorldTime.Instance.CurrentTime.GetDate();
                    break;
                // For UI elements, e.g.
                // 11:32 pm, Sep 15 112 YE
                case Style.CurrentTimeDate:
                    m_label.text = WorldTime.Instance.CurrentTime.GetTime()
                        + GuiStringTable.Comma() + WorldTime.Instance.CurrentTime.GetDate();
                    break;
                // For UI elements, e.g.
                // 11:32, Sep 15 112 YE
                case Style.CurrentTimeHhMmDate:
                    m_label.text = WorldTime.Instance.CurrentTime.GetTimeHHMM()
                        + GuiStringTable.Comma() + WorldTime.Instance.CurrentTime.GetDate();
                    break;
                default:
                    // A Style value outside the three known cases throws rather than leaving the
                    // label stale.
                    throw new System.ArgumentOutOfRangeException();
            }
        }
	}
}
