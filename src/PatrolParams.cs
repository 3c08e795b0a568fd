/// <summary>
/// Patrol parameters that walk a chain of Waypoints linked by NextWaypoint. Setting CurrentWaypoint
/// to a non-null waypoint also makes its GameObject the inherited target object, while null leaves
/// the old target in place. MoveToNextWaypoint advances one link and does nothing at the end of the
/// chain or with no current waypoint, so callers check HasNextWaypoint to detect the last stop.
/// IsOnDestination and ShouldPopWhenComplete are plain flags. NodeID -1 means no decision tree
/// node, and InCombat is true for any other value. Reset restores every field, including NodeID -1
/// and an empty DecisionTreeID.
/// </summary>
public class PatrolParams : Onyx.AIGameObjectRadiusParams
{
    private bool m_isOnDestination;
    private Waypoint m_currentWaypoint;

    private int m_nodeID = -1;
    private System.Guid m_decisionTreeGuid = System.Guid.Empty;
    private bool m_shouldPopWhenComplete;

    public PatrolParams()
    {
        m_isOnDestination = false;
        m_currentWaypoint = null;
        m_nodeID = -1;
        m_decisionTreeGuid = System.Guid.Empty;
        m_shouldPopWhenComplete = false;
    }

    public Waypoint CurrentWaypoint
    {
        get
        {
            return m_currentWaypoint;
        }
        set
        {
            m_currentWaypoint = value;
            if (m_currentWaypoint != null)
            {
                SetTargetObject(m_currentWaypoint.gameObject);
            }
        }
    }

    public bool IsOnDestination
    {
        get
        {
            return m_isOnDestination;
        }
        set
        {
            m_isOnDestination = value;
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

    public void MoveToNextWaypoint()
    {
        if ( this.CurrentWaypoint == null )
        {
            return;
        }

        if ( this.CurrentWaypoint.NextWaypoint )
        {
            this.CurrentWaypoint = this.CurrentWaypoint.NextWaypoint;
        }
    }

    public bool HasNextWaypoint()
    {
        if (this.CurrentWaypoint == null)
        {
            return false;
        }
        return this.CurrentWaypoint.NextWaypoint != null;
    }

    public override void Reset()
    {
        base.Reset();

        m_isOnDestination = false;
        m_currentWaypoint = null;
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
}
