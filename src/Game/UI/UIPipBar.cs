/*
 * Shows a fraction as a row of pip objects created by UIPopulator: whole pips are active and the
 * last active pip is partly filled. Progress and ActivePips both write to m_progress and then
 * redraw through SetActivePips. OnyxAwake builds the starting pips, and SetPipQuantity rebuilds,
 * redraws and can rescale them to span a fixed width.
 */
using UnityEngine;

namespace Game.UI
{
  public class UIPipBar : UIPopulator
  {
    [SerializeField]
    [Tooltip("If set, the pips will be stretched so the entire with of the bar is this many pixels.")]
    private float m_stretchToWidth;

    [SerializeField]
    [Tooltip("The number of pips on the bar.")]
    private int m_startingPipQuantity;

    #region Behavior Pattern Code :::::::::::::::::::::::::::::::::::::::::::::::::
    /// <summary>
    /// The only fill state; ActivePips is derived from it, so changing the pip quantity keeps the
    /// fraction, not the active count.
    /// </summary>
    private float m_progress = 0.0f;
    #endregion :::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::

    #region Properties - Public ::::::::::::::::::::::::::::::::::::::::::::::::::
    /// <summary>
    /// Gets or sets a value indicating how full the bar is from 0 to 1,
    /// where 1 is full and 0 is empty.
    /// </summary>
    public float Progress
    {
      set
      {
        m_progress = Mathf.Clamp01(value);
        SetActivePips(ActivePips);
      }
      get { return m_progress; }
    }

    /// <summary>
    /// Gets or sets a value indicating the number of active pips.
    /// </summary>
    public int ActivePips
    {
      set  
      {
        // Turns a count into a fraction, e.g. 3 active of 5 pips stores 0.6.
        m_progress = Mathf.Clamp01((float)value/(float)ActiveChildCount);
        SetActivePips(ActivePips);
      }
      get
      {
        // Rounds up so a partly filled pip counts as active: 0.5 of 5 pips is 2.5, giving 3.
        return Mathf.CeilToInt(m_progress*ActiveChildCount);
      }
    }

    #endregion :::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::

    #region Methods - Unity ::::::::::::::::::::::::::::::::::::::::::::::::::::::
    protected override void OnyxAwake()
    {
      base.OnyxAwake();
      SetPipQuantity(m_startingPipQuantity);
    }
    #endregion :::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::

    #region Methods - Public :::::::::::::::::::::::::::::::::::::::::::::::::::::
    public void SetPipQuantity(int quantity)
    {
      Populate(quantity);
      SetActivePips(ActivePips);

      // Stretch to width if specified.
      if(m_stretchToWidth != 0.0f)
      {
        var  table          = GetComponent<UITable>();
        var  tablePaddingX  = table == null ? 0.0f : table.padding.x;
        // Subtracts the gaps between pips from the target width and splits the rest, e.g. width
        // 100, 4 pips, padding 4 gives (100 - 3*4)/4 = 22 as each pip's x scale.
        var  pipScale       = (m_stretchToWidth - ((quantity - 1)*tablePaddingX))/quantity;
        for(var i = 0; i < ActiveChildCount; ++i)
        {
          var pip = m_clones[i].GetComponent<UIPipBarPip>();
          pip.transform.localScale = new Vector3(pipScale,
                                                 pip.transform.localScale.y,
                                                 pip.transform.localScale.z);
        }
      }
    }

    private void SetActivePips(int quantity)
    {
      for(var i = 0; i < ActiveChildCount; ++i)
      {
        var pip = m_clones[i].GetComponent<UIPipBarPip>();
        pip.IsActive = i < quantity;

        // Set sub progress on the last pip.
        if(i == (quantity - 1))
        {
          var pipProg = m_progress*ActiveChildCount;
          // Fill of the last active pip, e.g. pipProg 2.5 gives 2.5 - 3 + 1 = 0.5, and a whole 3.0
          // gives 1.0.
          var subProg = pipProg - Mathf.Ceil(pipProg) + 1.0f;
          pip.SubProgress = subProg;
        }
        else
        {
          // Pips other than the last active one are shown either full or empty.
          pip.SubProgress = pip.IsActive ? 1.0f : 0.0f;
        }
      }
    }

    /// <summary>
    /// Sets the active pip sprite color on all pips in the collection.
    /// </summary>
    public void SetPipActiveColor(Color color)
    {
      foreach(var gameObject in m_clones)
      {
        var pip = gameObject.GetComponent<UIPipBarPip>();
        pip.SetActiveColor(color);
      }
      {
        // The root populated object is colored as well as the clones.
        var pip = RootPopulatedObject.GetComponent<UIPipBarPip>();
        pip.SetActiveColor(color);
      }
    }
    #endregion :::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::
  }
}
