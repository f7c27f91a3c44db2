/*
 * Creates and recycles pooled game entities. Render objects and logic objects each get one pool
 * per bubble type, and everything else gets one pool per entity type. During setup, LoadObjectPool
 * samples each pool from the pool manager to learn which slot it fills. The Spawn methods then
 * take an object from the matching pool and call OnSpawn. DespawnEntity either returns an entity
 * at once or queues it; Update counts down a visible phase on the disable list, then a hidden
 * phase on the despawn list, before OnDespawn and return to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using SolneDex;
using SolneDex.Bubble.Play;

namespace SolneDex.Bubble
{
[DisallowMultipleComponent]
public class BubbleEntityFactory : SystemService
{
    public override int InitPriority
    {
        get
        {
            return -1000;
        }
    }
    /// <summary>
    /// Entities waiting on the disable list stay active; those on the despawn list have already
    /// been deactivated.
    /// </summary>
    LinkedList<EntityBase> m_disableList = new LinkedList<EntityBase>();
    LinkedList<EntityBase> m_despawnList = new LinkedList<EntityBase>();

    FastPool[] m_bubbleRenderPools = new FastPool[BubbleType.MAX_BUBBLE_TYPE];
    FastPool[] m_bubbleLogicPools = new FastPool[BubbleType.MAX_BUBBLE_TYPE];
    /// <summary>
    /// Indexed by entity type value but sized by the bubble type count, so any pooled entity type
    /// value must stay below that count.
    /// </summary>
    FastPool[] m_entityPools = new FastPool[BubbleType.MAX_BUBBLE_TYPE];


    public override IEnumerator PreSetupAsync()
    {
        OnFinishPreSetup();
        yield break;
    }

    public override IEnumerator SetupAsync()
    {
        LoadObjectPool();

        OnFinishSetup();
        yield break;
    }

    void LoadObjectPool()
    {
        var dict = FastPoolManager.Instance.Pools;
        foreach (var p in dict)
        {
            FastPool pool = p.Value;
            var poolName = pool.Name;
            // One instance is taken from each pool only to read its entity and bubble type. The
            // finally block returns it even when a duplicate or invalid prefab makes the loop
            // continue.
            var go = pool.FastInstantiate(null);
            var eb = go.GetComponent<EntityBase>();
            var eType = eb.entityType;
            try
            {

                if (eType == EntityType.Type.BubbleRender)
                {
                    var bubbleType = (eb as BubbleRender).bubbleType;
                    var poolIndex = (int)bubbleType;
                    // The first pool registered for a slot keeps it; later pools of the same type
                    // are logged and left unused.
                    if (m_bubbleRenderPools[poolIndex] != null)
                    {
                        Debug.LogError("prefabfactory, duplicate render");
                        continue;
                    }
                    m_bubbleRenderPools[poolIndex] = pool;

                }
                else if (eType == EntityType.Type.BubbleLogic)
                {
                    var bubbleType = (eb as BubbleLogicEntity).m_bubbleType;
                    var poolIndex = (int)bubbleType;
                    if (m_bubbleLogicPools[poolIndex] != null)
                    {
                        Debug.LogError("prefabfactory, duplicate logic");
                        continue;
                    }
                    m_bubbleLogicPools[poolIndex] = pool;

                }
                else
                {
                    switch (eType)
                    {
                        case EntityType.Type.None:
                        case EntityType.Type.BubbleRender:
                            UnityEngine.Debug.LogErrorFormat("Invalid prefab in pool, define {0} in EntityType first", poolName);
                            continue;
                    }
                    var poolIndex = (int)eType;
                    if (m_entityPools[poolIndex] != null)
                    {
                        Debug.LogError("prefabfactory, duplicate entity");
                        continue;
                    }
                    m_entityPools[poolIndex] = pool;
                }
            }
            finally
            {
                pool.FastDestroy(go);
            }
        }
    }


    internal BubbleRender SpawnBubbleRender(BubbleType.Type type)
    {
        var pool = m_bubbleRenderPools[(int)type];
        if (pool == null)
        {
            Debug.LogErrorFormat("no pool for bubble render type {0}", type);
            return null;
        }
        var go = pool.FastInstantiate(null);
        var r = go.GetComponent<BubbleRender>();
        r.OnSpawn();
        return r;
    }

    internal BubbleLogicEntity SpawnBubbleLogic(BubbleType.Type type)
    {
        var pool = m_bubbleLogicPools[(int)type];
        if (pool == null)
        {
            Debug.LogErrorFormat("no pool for bubble logic type {0}", type);
            return null;
        }
        var go = pool.FastInstantiate(null);
        var r = go.GetComponent<BubbleLogicEntity>();
        r.OnSpawn();
        return r;
    }

    internal T SpawnEntity<T>(EntityType.Type entityType) where T : EntityBase
    {
        var poolIndex = (int)entityType;
        var pool = m_entityPools[poolIndex];
        // A pooled object may come back inactive, so it is activated before OnSpawn runs.
        var go = pool.FastInstantiate(null);
        if (!go.gameObject.activeSelf)
        {
            go.gameObject.SetActive(true);
        }
        var b = go.GetComponent<T>();
        b.OnSpawn();
        return b;
    }


    /// <summary>
    /// Chooses the array by entity type, then indexes render and logic entities by bubble type,
    /// mirroring how LoadObjectPool filled the arrays.
    /// </summary>
    FastPool GetPoolForEntity(EntityBase entity)
    {
        switch (entity.entityType)
        {
            case EntityType.Type.BubbleRender:
                var r = ((entity) as BubbleRender);
                return m_bubbleRenderPools[(int)r.bubbleType];
            case EntityType.Type.BubbleLogic:
                var l = ((entity) as BubbleLogicEntity);
                return m_bubbleLogicPools[(int)l.m_bubbleType];
            default:
                return m_entityPools[(int)entity.entityType];
        }
    }
    bool _DespawnEntity(EntityBase entity)
    {
        var pool = GetPoolForEntity(entity);
        if (pool == null)
        {
            Debug.LogError("Cannot get pool for entity");
            return false;
        }
        entity.OnDespawn();
        pool.FastDestroy(entity.gameObject);
        return true;
    }
    internal bool CancelDespawn(EntityBase entity)
    {

        EntityBase.DespawnInfo info = entity.despawnInfo;
        // A LinkedListNode's List is null when the node is in no list, so only nodes that are
        // currently queued are removed.
        if (info.m_disableNode.List != null)
        {
            m_disableList.Remove(info.m_disableNode);
        }
        if (info.m_despawnNode.List != null)
        {

            m_despawnList.Remove(info.m_despawnNode);
        }

        info.m_willBeDespawn = false;
        return true;
    }
    internal bool DespawnEntity(EntityBase entity, float disableTime = 0.0f, float despawnTime = 0.0f)
    {
        var info = entity.despawnInfo;
        // A second request replaces the first: the entity is taken off both lists before the new
        // times apply.
        if (info.m_willBeDespawn)
        {
            CancelDespawn(entity);
        }

        // With both times zero, the entity is returned immediately, and the result tells whether a
        // pool was found.
        if (disableTime == 0.0f && despawnTime == 0.0f)
        {
            return _DespawnEntity(entity);
        }
        info.m_despawnTime = despawnTime;
        info.m_disableTime = disableTime;
        info.m_willBeDespawn = true;
        entity.despawnInfo = info;



        // A non-zero disableTime keeps the entity visible for that long first. Only when
        // disableTime is zero does it go straight into the hidden despawn phase.
        if (disableTime != 0.0f)
        {
            // The request frame lets Update skip the entity in the frame it was queued, so the
            // countdown starts on the next frame.
            info.m_requestFrame = Time.frameCount;
            m_disableList.AddLast(info.m_disableNode);
        }
        else if (despawnTime != 0.0f)
        {
            entity.gameObject.SetActive(false);
            info.m_requestFrame = 0;
            m_despawnList.AddLast(info.m_despawnNode);
        }

        return true;
    }
    internal int GetDespawnCount()
    {
        return m_disableList.Count + m_despawnList.Count;
    }
    private void Update()
    {

        var currNode = m_disableList.First;
        while (currNode != null)
        {
            // The next node is read before the current one can be removed, so a removal does not
            // break the walk.
            var prevNode = currNode;
            currNode = currNode.Next;
            var entity = prevNode.Value;
            var info = entity.despawnInfo;
            //just request
            if (info.m_requestFrame == Time.frameCount)
            {
                continue;
            }
            // A disableTime of 0.5 at about 60 frames per second drains in roughly 30 frames after
            // the request frame.
            info.m_disableTime -= Time.deltaTime;
            if (info.m_disableTime > 0.0f) continue;

            m_disableList.Remove(info.m_disableNode);
            if (info.m_despawnTime == 0.0f)
            {
                _DespawnEntity(entity);
            }
            else
            {
                // Moving to the despawn list stamps the frame again, so the hidden countdown also
                // begins one frame later.
                m_despawnList.AddLast(info.m_despawnNode);
                info.m_requestFrame = Time.frameCount;
                entity.gameObject.SetActive(false);
            }


        }
        currNode = m_despawnList.First;
        while (currNode != null)
        {
            var prevNode = currNode;
            currNode = currNode.Next;
            var entity = prevNode.Value;
            var info = entity.despawnInfo;
            //just request
            if (info.m_requestFrame == Time.frameCount)
            {
                continue;
            }
            info.m_despawnTime -= Time.deltaTime;
            if (info.m_despawnTime > 0.0f) continue;
            m_despawnList.Remove(info.m_despawnNode);
            // The pending flag is cleared before the entity is returned, so a later DespawnEntity
            // call does not try to cancel it.
            info.m_willBeDespawn = false;

            _DespawnEntity(entity);


        }
    }
}
}
