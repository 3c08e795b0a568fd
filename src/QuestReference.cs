/*
 * Lazily resolves a quest ID to its QuestData. When nothing is cached, the Data getter calls
 * AssignReference, which runs the base step and asks ResourceManager.QuestDataManager for the ID.
 * A null result leads to a fresh lookup on the next read.
 */
using System;
using OEIFormats.FlowCharts.Quests;
using Game;

[Serializable]
public class QuestReference : Onyx.DataReference
{
    private QuestData m_data = null;

    public QuestReference()
    {
    }

    public QuestData Data
    {
        get
        {
            if( m_data != null )
            {
                return m_data;
            }

            AssignReference();
            return m_data;
        }
    }

    /// <summary>
    /// Reads only the cached data, so Name is the empty string until Data or AssignReference has
    /// loaded it.
    /// </summary>
    public string Name
    {
        get
        {
            if( m_data != null )
            {
                return m_data.Filename;
            }
            return string.Empty;
        }
    }

    #region Delegates
    public delegate QuestData GetQuestData( Guid id );
    #endregion

    #region Overrides (DataReference)
    public override void AssignReference()
    {
        base.AssignReference();
        m_data = ResourceManager.QuestDataManager.GetQuestData( ID );
    }

    public override Onyx.DataObjectType GetDataType()
    {
        return Onyx.DataObjectType.Quest;
    }
    #endregion

    #region Overrides (Object)
    /// <summary>
    /// Like Name, this shows "(Not Set)" until the data has been loaded.
    /// </summary>
    public override string ToString()
    {
        if( m_data != null )
        {
            return m_data.ToString();
        }

        return "(Not Set)";
    }
    #endregion
}
