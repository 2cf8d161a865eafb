/*
 * Walks an Enemy cell by cell along a path from the map's Navigation. SetDestination snaps the
 * agent's Rigidbody position to a start cell and stores a path with status PENDING. Each Update,
 * once the last step's delay has run out, the agent either pops the cell it stands on and moves
 * toward the next, or reissues the move and counts a miss. Status becomes SUCCEED when the last
 * cell is popped, and FAIL after a Reset or after more than three misses.
 */
using UnityEngine;
using System.Collections.Generic;

public class NavAgent : MonoBehaviour {

    public enum eStatus {
        SUCCEED,
        FAIL,
        PENDING
    }

    #region Members

    public eStatus		m_WalkStatus;
    float				m_walkTime;
    float				m_WalkDelay;
    List<int>			m_walkList;
    int					m_iFailedSteps;
    bool				m_bEnabled = true;

    #endregion

    #region	Methods
    
    void Start()
    {
    }

    public eStatus GetStatus() 
    {
        return m_WalkStatus;
    }
    
    public void Disable()
    {
        m_bEnabled = false;
    }

    public void Enable()
    {
        m_bEnabled = true;
    }

    /// <summary>
    /// The miss count and delay are cleared and the walk is marked FAIL. The stored path is kept,
    /// but Update ignores it until SetDestination sets PENDING again.
    /// </summary>
    public void Reset()
    {
        m_WalkStatus = eStatus.FAIL;
        m_iFailedSteps = 0;
        m_WalkDelay = 0.0f;
    }

    public bool SetDestination(int target_index, float walkTime)
    {
        if( NUSingletonMonoBehaviour<GameManager>.Instance.GetMap() == null )
            return false;
        if( NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().navigation == null ) 
            return false;
        if( ! NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().navigation.IsUsable( target_index ) )
            return false;
        
        int start_index = NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().navigation.WorldToIndex( GetComponent<Rigidbody>().position );

        m_iFailedSteps = 0;
        m_walkTime = walkTime;
        m_WalkDelay = 0;
        m_WalkStatus = eStatus.PENDING;
        // When the target is reachable, the path begins with the agent's own cell, so the first
        // Update pops it. Otherwise the path holds only the target cell.
        m_walkList = NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().navigation.CalculatePath( start_index, target_index );

        return true;
    }

    void Update() 
    {
        if( !m_bEnabled )
            return;
        if( NUSingletonMonoBehaviour<GameManager>.Instance.GetMap() == null )
            return;
        if( NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().navigation == null ) 
            return;

        if( m_WalkDelay > 0.0f )
            m_WalkDelay -= Time.deltaTime;

        // More than three misses ends the walk and clears the path. Because this check runs before
        // the step, the walk fails on the frame after the fourth reissued move.
        if( m_iFailedSteps > 3 ) {
            m_WalkStatus = eStatus.FAIL;
            m_walkList.Clear();
        }
        // Get Position
        int index = NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().navigation.WorldToIndex( GetComponent<Rigidbody>().position );

        if( m_WalkStatus == eStatus.PENDING && m_walkList != null && m_walkList.Count > 0 && m_WalkDelay <= 0.0f ) {
            // Example: with path [10,11,12] and walkTime 0.5, standing on 10 pops it and moves
            // toward 11, then waits 0.5 s before checking again. Standing on 12 empties the list
            // and sets SUCCEED.
            if( index == m_walkList[0] ) {
                    m_walkList.RemoveAt(0);
                if( m_walkList.Count > 0 ) {
                    GetComponent<Enemy>().MoveTo(NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().navigation.IndexToWorld(m_walkList[0]), m_walkTime);
                    m_WalkDelay = m_walkTime;
                } else {
                    m_WalkStatus = eStatus.SUCCEED;
                }
            } else {
                    GetComponent<Enemy>().MoveTo(NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().navigation.IndexToWorld(m_walkList[0]), m_walkTime);
                    m_WalkDelay = m_walkTime;
                m_iFailedSteps++;
            }
        }
    }

    #endregion
}
