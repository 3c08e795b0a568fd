/// <summary>
/// Pursuit parameters on a position-and-radius base: a target GameObject, which GetTargetObject
/// returns, plus tether and trigger distances, a decision tree node and tree ID, and a
/// ShouldPopWhenComplete flag, each exposed as a plain get/set property. NodeID starts at -1,
/// meaning no node, and InCombat is true for any other value, e.g. 3. The constructor and Reset set
/// the tether distance to 0, the target to null, NodeID to -1, DecisionTreeID to Guid.Empty and the
/// flag to false; Reset also runs the base reset first.
/// </summary>
public class PursueParams : Onyx.AIPositionRadiusParams
{
    private float m_tetherDistance;
    private float m_triggerDistance;
    private UnityEngine.GameObject m_target;
    private int m_nodeID = -1;
    private System.Guid m_decisionTreeGuid = System.Guid.Empty;
    private bool m_shouldPopWhenComplete;

    public PursueParams()
    {
        m_tetherDistance = 0.0f;
        m_target = null;
        m_nodeID = -1;
        m_decisionTreeGuid = System.Guid.Empty;
        m_shouldPopWhenComplete = false;
    }

    public UnityEngine.GameObject Target
    {
        get
        {
            return m_target;
        }
        set
        {
            m_target = value;
        }
    }

    public float TetherDistance
    {
        get
        {
            return m_tetherDistance;
        }
        set
        {
            m_tetherDistance = value;
        }
    }

    public float TriggerDistance
    {
        get
        {
            return m_triggerDistance;
        }
        set
        {
            m_triggerDistance = value;
        }
    }

    public int NodeID
    {
        get
        {
            return m_nodeID;
        }
        set
        {
            m_nodeID = value;
        }
    }

    public System.Guid DecisionTreeID
    {
        get
        {
            return m_decisionTreeGuid;
        }
        set
        {
            m_decisionTreeGuid = value;
        }
    }

    public bool ShouldPopWhenComplete
    {
        get
        {
            return m_shouldPopWhenComplete;
        }
        set
        {
            m_shouldPopWhenComplete = value;
        }
    }

    public override void Reset()
    {
        base.Reset();
        m_tetherDistance = 0.0f;
        m_target = null;
        m_nodeID = -1;
        m_decisionTreeGuid = System.Guid.Empty;
        m_shouldPopWhenComplete = false;
    }

    public override bool InCombat
    {
        get
        {
            return m_nodeID != -1;
        }
    }

    public override UnityEngine.GameObject GetTargetObject()
    {
        return m_target;
    }
}
