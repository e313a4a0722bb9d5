/*
 * Drives a scrolling background. Init gathers the child BackgroundItems and the largest MaxZ among
 * them. UpdateScroll then advances each item, plus the spawned star, coin, finish and friend
 * objects, with the same speed and that MaxZ. Spawned objects are parented under the first
 * BackgroundItem, placed at a local z of 50 or more, and scrolled once with speed 0 so they start
 * in place. Init must run before UpdateScroll or any Create method, since those read
 * m_backgroundItems and m_maxZ.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundPrefab : MonoBehaviour {
    #region SubClass
    /// <summary>
    /// Pairs a spawned coin with its particle effect, so the coin's end callback can find and play
    /// that effect.
    /// </summary>
    [System.Serializable]
    public class CoinData
    {
        public BackgroundObject Object;
        public GameObject Effect;

        public CoinData(BackgroundObject obj, GameObject effect)
        {
            Object = obj;
            Effect = effect;
        }
    }
    #endregion

    private Transform m_selfTransform;
    public Transform SelfTransform
    {
        // Caches the transform on first access.
        get { if (m_selfTransform == null) { m_selfTransform = transform; } return m_selfTransform; }
    }

    public Transform m_vanishingPoint;
    public Transform vanishingPosition
    {
        get { return m_vanishingPoint; }
    }
    public GameObject[] m_starObjectPrefabs;
    public GameObject[] m_starEffectPrefabs;
    public GameObject m_friendObjectPrefab;
    public GameObject m_coinObjectPrefab;
    public GameObject m_coinEffectPrefab;
    public GameObject m_finishObjectPrefab;

    public Transform m_bossSharkPivot;
    public Transform bossSharkPivot { get { return m_bossSharkPivot; } }

    public Animator m_skyAnimator;

    private BackgroundObject m_starObject;
    private float m_starObjectTime;

    private List<CoinData> m_coinObjectList = new List<CoinData>();
    private ObjectPool m_coinObjectPool = new ObjectPool();

    private List<BackgroundObject> m_friendObjectList = new List<BackgroundObject>();

    private BackgroundObject m_finishObject;
    public GameObject m_finishPreviewObject;
    
    /// <summary>
    /// Largest MaxZ of all BackgroundItems, found in Init and passed to every UpdateScroll call.
    /// </summary>
    private float m_maxZ = 0f;
    private float m_speed = 0f;
    private BackgroundItem[] m_backgroundItems;

    /// <summary>
    /// Last direction given to MoveVanishingPoint.
    /// </summary>
    private PATH_DIRECTION m_direction = PATH_DIRECTION.CENTER;

    /// <summary>
    /// Tweens the vanishing point's local x to 0, -2 or 2 over 3 seconds and keeps its y and z; any
    /// other direction keeps the current position as the target.
    /// </summary>
    public void MoveVanishingPoint(PATH_DIRECTION dir)
    {
        m_direction = dir;

        Vector3 vector = m_vanishingPoint.localPosition;

        switch(dir)
        {
            case PATH_DIRECTION.CENTER:
                vector = new Vector3(0, m_vanishingPoint.localPosition.y, m_vanishingPoint.localPosition.z);
            break;
            case PATH_DIRECTION.LEFT:
                vector = new Vector3(-2, m_vanishingPoint.localPosition.y, m_vanishingPoint.localPosition.z);
                break;
            case PATH_DIRECTION.RIGHT:
                vector = new Vector3(2, m_vanishingPoint.localPosition.y, m_vanishingPoint.localPosition.z);
                break;
        }

        iTween.MoveTo(m_vanishingPoint.gameObject, iTween.Hash(
            "position", vector,
            "time", 3f,
            "islocal", true
            ));
    }


    public void Init()
    {
        // Collects BackgroundItems on this object and its active children; index 0 later serves as
        // the parent of every spawned object.
        m_backgroundItems = GetComponentsInChildren<BackgroundItem>();

        for (int i = 0; i < m_backgroundItems.Length; ++i)
        {
            if (m_backgroundItems[i] == null)
                continue;
            m_backgroundItems[i].Init(this, vanishingPosition);

            // m_maxZ starts at 0, so it stays 0 if there are no items or every item's MaxZ is
            // negative.
            if (m_maxZ < m_backgroundItems[i].MaxZ)
                m_maxZ = m_backgroundItems[i].MaxZ;
        }
    }

    public void UpdateScroll(float speed)
    {
        for (int i = 0; i < m_backgroundItems.Length; ++i)
        {
            if (m_backgroundItems[i] == null)
                continue;
            m_backgroundItems[i].UpdateScroll(speed, m_maxZ);
        }

        // The star lives for 3 seconds of scroll updates, counted down by frame delta, and is then
        // destroyed.
        if (null != m_starObject)
        {
            m_starObject.UpdateScroll(speed, m_maxZ);

            m_starObjectTime -= Time.deltaTime;
            if (m_starObjectTime < 0)
            {
                DestroyStarObject();
            }
        }

        for (int i = 0; i < m_coinObjectList.Count; ++i)
        {
            m_coinObjectList[i].Object.UpdateScroll(speed, m_maxZ);
        }
        
        if(null != m_finishObject)
        {
            m_finishObject.UpdateScroll(speed, m_maxZ);
        }

        for(int i =0;i< m_friendObjectList.Count;++i)
        {
            m_friendObjectList[i].UpdateScroll(speed, m_maxZ);
        }
    }


    /// <summary>
    /// star is a 1-based index: star 1 uses element 0 of both star arrays, so it must lie between 1
    /// and the array lengths. The old star is destroyed first, so only one star exists at a time.
    /// </summary>
    public void CreateStarObject(int star)
    {
        // 별 오브젝트 생성
        DestroyStarObject();

        m_starObject = Instantiate(m_starObjectPrefabs[star - 1]).GetComponent<BackgroundObject>();
        m_starObject.SelfTransform.parent = m_backgroundItems[0].SelfTransform;
        m_starObject.SelfTransform.localPosition = new Vector3(-0.01f, 0.83f, 50f);
        m_starObject.Init(this, m_backgroundItems[0], vanishingPosition, true, StarObjectEndHandler);
        m_starObject.UpdateScroll(0, m_maxZ);

        var effect = Instantiate(m_starEffectPrefabs[star - 1]);
        effect.transform.parent = m_backgroundItems[0].SelfTransform;
        effect.transform.localPosition = new Vector3(0, -1.39f, 0);
        effect.transform.localRotation = Quaternion.Euler(-90,0,0);
        effect.transform.localScale = Vector3.one;

        // Restarts the countdown checked in UpdateScroll.
        m_starObjectTime = 3f;
    }

    void StarObjectEndHandler(BackgroundObject obj)
    {
        obj.gameObject.SetActive(false);
    }

    void DestroyStarObject()
    {
        if(null != m_starObject)
        {
            Destroy(m_starObject.gameObject);
        }
    }
    
    /// <summary>
    /// Coins are spaced 10 units apart from z 50: a count of 3 gives z 50, 60 and 70.
    /// </summary>
    public void CreateCoinObject(int count)
    {
        // 코인 오브젝트 생성
        for(int i = 0; i < count; ++i)
        {
            CreateCoinObject(50f + i * 10f);
        }
    }

    void CreateCoinObject(float z)
    {
        BackgroundObject coinObject = null;
        // Reuses a pooled coin when the pool has one; otherwise it instantiates a new one.
        if (!m_coinObjectPool.isEmpty)
        {
            coinObject = m_coinObjectPool.Get(-1).GetComponent<BackgroundObject>();
        }
        else
        {
            coinObject = CreateNewCoinObject();
        }

        coinObject.gameObject.SetActive(true);

        coinObject.SelfTransform.parent = m_backgroundItems[0].SelfTransform;
        coinObject.SelfTransform.localPosition = new Vector3(-0.01f, -0.05f, z);
        coinObject.Init(this, m_backgroundItems[0], vanishingPosition, false, CoinObjectEndHandler);
        coinObject.UpdateScroll(0, m_maxZ);
        
        var effect = Instantiate(m_coinEffectPrefab);
        effect.transform.parent = m_backgroundItems[0].SelfTransform;
        effect.transform.localPosition = new Vector3(0, 0, 0.71f);
        effect.transform.localRotation = Quaternion.Euler(-90, 0, 0);
        effect.transform.localScale = Vector3.one;

        // Each coin gets its own effect, and the pair is kept for scrolling and for the end
        // handler.
        m_coinObjectList.Add(new CoinData(coinObject, effect));
    }

    /// <summary>
    /// Plays the effect of every entry whose coin matches; the coin itself stays active.
    /// </summary>
    void CoinObjectEndHandler(BackgroundObject obj)
    {
        foreach (CoinData data in m_coinObjectList)
        {
            if (data.Object == obj)
            {
                data.Effect.GetComponent<ParticleSystem>().Play();
            }
        }
    }

    BackgroundObject CreateNewCoinObject()
    {
        return Instantiate(m_coinObjectPrefab).GetComponent<BackgroundObject>();
    }

    /// <summary>
    /// Enabling the animator starts the sky animation. Both sky methods do nothing when no animator
    /// is assigned.
    /// </summary>
    public void StartSkyAnimator() {
        if(m_skyAnimator == null)
        {
            return;
        }
        m_skyAnimator.enabled = true;
    }

    public void FinishSkyAnimator()
    {
        if (m_skyAnimator == null)
        {
            return;
        }
        m_skyAnimator.SetBool("finish", true);
    }

    /// <summary>
    /// Hides every coin before placing the finish object at z 50. The coin entries stay in the list
    /// and keep receiving UpdateScroll while hidden.
    /// </summary>
    public void CreateFinishObject()
    {
        foreach (CoinData data in m_coinObjectList)
        {
            data.Object.gameObject.SetActive(false);
        }

        m_finishObject = Instantiate(m_finishObjectPrefab).GetComponent<BackgroundObject>();
        m_finishObject.SelfTransform.parent = m_backgroundItems[0].SelfTransform;
        m_finishObject.SelfTransform.localPosition = new Vector3(0,2.9f,50f);
        // The finish object registers no end handler.
        m_finishObject.Init(this, m_backgroundItems[0], vanishingPosition, false, null);
        m_finishObject.UpdateScroll(0, m_maxZ);

        // 결승선 퍼즐에 표시 하지 않도록
        m_finishPreviewObject.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reads m_finishObject, so CreateFinishObject must have run first; the BackgroundFinishLine
    /// component on it is optional.
    /// </summary>
    public void FinishLinePassed()
    {
        BackgroundFinishLine finishLine = m_finishObject.GetComponent<BackgroundFinishLine>();
        if (null != finishLine)
        {
            finishLine.FinishLinePassed();
        }
    }

    /// <summary>
    /// Friend objects start at z 50 and stay in m_friendObjectList; their end handler only
    /// deactivates them.
    /// </summary>
    public void CreateFriendObject(FriendInfo friendInfo)
    {
        BackgroundObject obj = Instantiate(m_friendObjectPrefab).GetComponent<BackgroundObject>();
        obj.SelfTransform.parent = m_backgroundItems[0].SelfTransform;
        obj.SelfTransform.localPosition = new Vector3(0f, 3.236f, 50f);

        var direction = Random.Range(0, 2) == 0 ? 1f : -1f;
        direction = 1f;
        var posx = 1.3f;

        // Sets every active descendant, not only direct children, to local x = 1.3 and keeps its y
        // and z; the root is skipped.
        foreach (var child in obj.GetComponentsInChildren<Transform>())
        {
            if (child == obj.transform)
            {
                continue;
            }
            child.localPosition = new Vector3(direction * posx, child.localPosition.y, child.localPosition.z);
        }

        obj.Init(this, m_backgroundItems[0], vanishingPosition, false, FriendObjectEndHandler);
        obj.UpdateScroll(0, m_maxZ);

        m_friendObjectList.Add(obj);

        // SetFriend runs last and may deactivate the object, which still remains in the list.
        var friend = obj.GetComponent<BackgroundFriend>();
        friend.SetFriend(friendInfo);
    }

    void FriendObjectEndHandler(BackgroundObject obj)
    {
        obj.gameObject.SetActive(false);
    }
}
