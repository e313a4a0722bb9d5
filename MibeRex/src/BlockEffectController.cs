/*
 * Shared base for pooled board effects. It stores the blocks and parameters one effect run needs,
 * registers the effect as a game observer, and on Destroy unregisters it and returns it to the
 * object pool. Each Init overload first clears the per-run settings, then fills the fields it
 * takes and registers the observer. Only after that does it call the OnInit hook, so subclasses
 * can read their parameters there. Subclasses move themselves in Update, return early while
 * IsFinished is true, and end by calling Destroy.
 */
using UnityEngine;
using MibeRex;

public class BlockEffectController : GameObserverMonobehaviourClass
{
    Transform m_transform;
    //settings
    protected BlockController m_startBlockController;
    protected BlockController m_endBlockController;
    protected BlockData m_blockDataParam;
    protected int m_intParam;
    protected bool m_boolParam;
    Delegate_OnDestroy m_onDestroy;

    protected BlockDataInfo m_blockDataInfo;
    protected BlockController m_extraBlockController;
    protected BlockData m_extraBlockData;
    /// <summary>
    /// Set by Destroy and cleared by ClearParams; subclass Update methods return early while it is
    /// true.
    /// </summary>
    bool m_isFinished;

    //Getter
    public Transform SelfTransform
    {
        get
        {
            // Looks up the Transform on first access; later calls return the cached reference.
            if (m_transform == null)
            {
                m_transform = transform;
            }

            return m_transform;
        }
    }
    public BlockController startBlockController
    {
        get { return m_startBlockController; }
    }
    public BlockController endBlockController
    {
        get { return m_endBlockController; }
    }

    public BlockData blockDataParam
    {
        get { return m_blockDataParam; }
    }
    public BlockDataInfo blockDataInfo
    {
        get { return m_blockDataInfo; }
    }
    public void SetBlockDataInfo(BlockDataInfo info)
    {
        m_blockDataInfo = info;
    }

    /// <summary>
    /// Resets the values each Init overload sets, plus the finished flag, so a pooled object does
    /// not carry over the previous run's values. m_blockDataInfo and the extra block fields are not
    /// reset here; they change only through their setters or the second Init overload.
    /// </summary>
    void ClearParams()
    {
        m_startBlockController = null;
        m_endBlockController = null;
        m_blockDataParam = null;
        m_intParam = 0;
        m_boolParam = false;
        m_onDestroy = null;

        m_isFinished = false;
    }

    public delegate void Delegate_OnDestroy( BlockEffectController blockEffect );
    public void Init( BlockController startBlockController, BlockController endBlockController, int intParam = 0, bool boolParam = false, Delegate_OnDestroy del = null )
    {
        ClearParams();
        m_startBlockController = startBlockController;
        m_endBlockController = endBlockController;
        m_intParam = intParam;
        m_boolParam = boolParam;
        m_onDestroy = del;

        XCSingleton<ObserverManager>.instance.AddGameObserver(this);
        OnInit();
    }
    /// <summary>
    /// The only overload that sets start, end, block data and block data info together.
    /// </summary>
    public void Init(BlockController startBlockController, BlockController endBlockController, BlockData blockData, BlockDataInfo blockDataInfo, Delegate_OnDestroy del = null)
    {
        ClearParams();
        m_startBlockController = startBlockController;
        m_endBlockController = endBlockController;
        m_blockDataParam = blockData;
        m_blockDataInfo = blockDataInfo;
        m_onDestroy = del;

        XCSingleton<ObserverManager>.instance.AddGameObserver(this);
        OnInit();
    }
    /// <summary>
    /// Overload without a start block: m_startBlockController stays null after ClearParams.
    /// </summary>
    public void Init( BlockController endBlockController, BlockData blockData, int intParam, Delegate_OnDestroy del = null )
    {
        ClearParams();
        m_endBlockController = endBlockController;
        m_blockDataParam = blockData;
        m_intParam = intParam;
        m_onDestroy = del;

        XCSingleton<ObserverManager>.instance.AddGameObserver(this);
        OnInit();
    }
    /// <summary>
    /// The value is stored before the hook runs, so overrides see the new extra block.
    /// </summary>
    public void SetExtraBlockController(BlockController block)
    {
        m_extraBlockController = block;

        OnSetExtraBlockController();
    }
    protected virtual void OnSetExtraBlockController()
    {
    }

    public void SetExtraBlockData(BlockData blockData)
    {
        m_extraBlockData = blockData;

        OnSetExtraBlockData();
    }
    protected virtual void OnSetExtraBlockData()
    {
    }

    //Override Functions
    public virtual void OnInit()
    {
    }

    public bool IsFinished
    {
        get { return m_isFinished; }
    }

    /// <summary>
    /// The callback runs first and can still read this effect's fields. The effect is then marked
    /// finished, removed from the observers and handed back to the pool.
    /// </summary>
    public void Destroy()
    {
        if (m_onDestroy != null) m_onDestroy(this);
        m_isFinished = true;

        XCSingleton<ObserverManager>.instance.RemoveGameObserver(this);
        XCSingleton<XCObjectPool>.instance.Destroy( gameObject );
    }
    public virtual void OnDestroy()
    {
    }
}
