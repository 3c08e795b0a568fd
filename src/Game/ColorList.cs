using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A palette of engine colours made from a list of data colours (ColorListManager keeps one per
    /// colour type and subrace). Set refills it in place, so holders see the new colours.
    /// </summary>
    public class ColorList : IEnumerable<Color>
    {
        private List<Color> m_colors = new List<Color>();

        public ColorList(List<OEIFormats.OEIColor> colors)
        {
            Set(colors);
        }

        public int GetNumColors()
        {
            return m_colors.Count;
        }

        public Color this[int index]
        {
            get { return m_colors[index]; }
        }

        public void Set(List<OEIFormats.OEIColor> colors)
        {
            m_colors.Clear();
            if (colors == null)
            {
                return;
            }
            for (int i = 0; i < colors.Count; ++i)
            {
                m_colors.Add(new Color(colors[i].R, colors[i].G, colors[i].B, colors[i].A));
            }
        }

        public IEnumerator<Color> GetEnumerator()
        {
            return m_colors.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
