/*
 * Keeps the client's registry of networked entities keyed by entity id: it builds them from config
 * when an add message arrives, updates ones it already holds, and destroys them on removal.
 * Avatars are also indexed as peers by name, document id and entity id, and each change is
 * broadcast. AddEntity creates through CreateEntity, may schedule burst copies, and resolves
 * chained "<"/">" endpoints, re-adding after a delay when the source is a turret. Entities flagged
 * local are built but never stored, so Update and LateUpdate never step them. Status requests are
 * batched and flushed every two seconds, and a "configCompleted" message clears everything.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class Ecosystem : ReplaceableSingleton<Ecosystem>
{
    /// <summary>
    /// Layer indices resolved by name in Start; they are static so other code can read them, and
    /// they hold 0 until Start has run.
    /// </summary>
    public static int playerLayer;
    public static int playerProjectileLayer;
    public static int peerLayer;
    public static int peerProjectileLayer;
    public static int entityLayer;
    public static int entityProjectileLayer;

    /*
            Entities
    */
    private Dictionary<int, Entity> entities = new Dictionary<int, Entity>();

    /// <summary>
    /// Three views of the same peer avatars, kept in step by RegisterPeer and UnregisterPeer; the
    /// count of peersByName drives PlayerCount and PeersCount.
    /// </summary>
    private Dictionary<string, EntityAvatar> peersByName = new Dictionary<string, EntityAvatar>();
    private Dictionary<string, EntityAvatar> peersById = new Dictionary<string, EntityAvatar>();
    private Dictionary<int, EntityAvatar> peersByEntityId = new Dictionary<int, EntityAvatar>();

    /// <summary>
    /// Ids queued by RequestEntityStatus, duplicates included, until ProcessEntityStatusRequests
    /// sends and empties the list.
    /// </summary>
    private List<int> requestedEntities = new List<int>();

    /// <summary>
    /// Reads the bullet pool's active count instead of counting entries in entities.
    /// </summary>
    public int entityBulletCount {
        get { return EntityBulletPool.main.ActiveCount(); }
    }

    protected Transform _transform;

    private void Start()
    {
        _transform = transform;

        playerLayer = LayerMask.NameToLayer("Player");
        playerProjectileLayer = LayerMask.NameToLayer("Player Projectiles");
        peerLayer = LayerMask.NameToLayer("Peers");
        peerProjectileLayer = LayerMask.NameToLayer("Peer Projectiles");
        entityLayer = LayerMask.NameToLayer("Entities");
        entityProjectileLayer = LayerMask.NameToLayer("Entity Projectiles");

        // The coroutine runs for as long as this object does and flushes requestedEntities every
        // two seconds.
        StartCoroutine(ProcessEntityStatusRequests());
		// A completed config load, initial or not, wipes all entities and peers through Clear.
		Messenger.AddListener<bool>("configCompleted", OnConfigCompleted);
	}

	/*
			Engine Callbacks
	*/
	private void OnConfigCompleted(bool initial)
	{
		Clear();
	}

    /// <summary>
    /// For an id already known, only the name and details are applied, with no burst or chain
    /// handling. An unknown ilk, or a create that returns null, adds nothing.
    /// </summary>
    public void AddEntity(int entityId, string name, int ilk, Dictionary<string, object> details, bool allowBurst = true)
    {
        Entity entity = GetEntity(entityId);

        if (entity != null)
        {
			entity.name = name;
			entity.Change(details);
			return;
        }

        EntityConfig config = Config.main.EntityByCode(ilk);
        // Ilk codes with no matching config are dropped without notice.
        if (config == null) return;

        entity = CreateEntity(entityId, name, config, details);
        // CreateEntity returns null when the bullet pool has nothing to spawn.
        if (entity == null) return;

        // Don't track entity if it's local
        if (!entity.local) {
            entities[entityId] = entity;
            if (entity is EntityAvatar) RegisterPeer((EntityAvatar) entity);
        }

        // Burst
        if (allowBurst)
        {
            // "#" holds either a count or [count, interval]; for example [3, 0.1] spawns three
            // copies 0.1 s apart, while a plain 3 uses 0.05 s.
            object burst = details.Get("#");

            if (burst != null)
            {
                int quantity    = Convert.ToInt32(burst is object[] ? ((object[]) burst)[0] : burst);
                float interval  = burst is object[] ? Convert.ToSingle(((object[]) burst)[1]) : 0.05f;

                // Copies are added with allowBurst false, so a copy never starts a burst of its
                // own.
                StartCoroutine(BurstEntity(entity, ilk, details, quantity, interval));
            }
        }

        // Chain
        entity.cTransform.position = new Vector3(entity.cTransform.position.x, entity.cTransform.position.y, 2f);

        // Each endpoint may be an Entity, an object[] or a numeric id; numeric ids go through
        // GetEntity, falling back to the player's avatar when the id is the player's.
        if (details.ContainsKey("<") && details.ContainsKey(">"))
        {
            object fromId = details.Get("<");
            object toId = details.Get(">");

            // Convert numerical IDs to an Entity. These are set by the client who sent the entity.ADD message.
            int fromEntityId = -1;
            Entity fromEntity = null;
            object[] fromArray = null;

            // If it's numeric, the issuer was a peer. Otherwise, it's a player avatar SPAWNED on the server.
            // Use the player's avatar entity ID on the client to add to the ecosystem.
            if (fromId is Entity)
            {
                fromEntity = (Entity) fromId;
            }
            else if (fromId is object[])
            {
                fromArray = (object[]) fromId;
            }
            else
            {
                // Convert.ToInt32 throws if the value is not numeric.
                fromEntityId = Convert.ToInt32(fromId);
                fromEntity = GetEntity(fromEntityId);
                if (fromEntity == null && fromEntityId == Player.main.entityId) fromEntity = Player.main.avatar;
            }

            int toEntityId = -1;

            Entity toEntity = null;
            object[] toArray = null;

            if (toId is Entity)
            {
                toEntity = (Entity) toId;
            }
            else if (toId is object[])
            {
                toArray = (object[]) toId;
            }
            else
            {
                toEntityId = Convert.ToInt32(toId);
                toEntity = GetEntity(toEntityId);
                if (toEntity == null && toEntityId == Player.main.entityId) toEntity = Player.main.avatar;
            }

            // Processing stops here when the source is neither an entity nor an array, or when the
            // target is not an entity, which includes an array target; the entity already created
            // stays.
            if (fromEntity == null && fromArray == null || toEntity == null)
            {
                return;
            }

            // If the fromEntity is a Turret, lock its turret until it confirms the new bullet's launch.
            if (fromEntity is EntityTurret && toEntity is Entity && details.Get("ready") == null)
            {
                // Setting "ready" in the same details dictionary keeps the delayed AddEntity call
                // from entering this branch again.
                details["ready"] = true;
                ((EntityTurret) fromEntity).SetTargetPoint(toEntity.cTransform.position);
                // Re-issues AddEntity about a third of a second later with the same id, ilk and
                // details.
                StartCoroutine(AddAfterDelay(entityId, name, ilk, details, allowBurst, 0.333f));

                Vector2 barrel = ((EntityTurret) fromEntity).GetBarrelEnd();
                // Only x and y move to the barrel end; z keeps the chain depth of 2 set above.
                entity.cTransform.position = new Vector3(barrel.x, barrel.y, entity.cTransform.position.z);
            }

        }
    }

    /// <summary>
    /// Counts scaled Time.time once per frame until the delay has passed, then calls AddEntity
    /// once.
    /// </summary>
    private IEnumerator AddAfterDelay(int entityId, string name, int ilk, Dictionary<string, object> details, bool allowBurst, float delay)
    {
        float startTime = Time.time;

        while (Time.time - startTime < delay) 
        {
            yield return null;
        }

        AddEntity(entityId, name, ilk, details, allowBurst);
    }

    /// <summary>
    /// Bullets come from the pool and everything else gets a new GameObject under this transform;
    /// the id, config, name and local flag are set before Begin and Change receive the same
    /// details.
    /// </summary>
    private Entity CreateEntity(int entityId, string name, EntityConfig config, Dictionary<string, object> details)
    {
        Entity entity = null;

        if (config.entityClass == typeof(EntityBullet))
        {
            entity = EntityBulletPool.main.Spawn();

            if (entity == null)
                return null;
        }
        else
        {
            var gameObject = new GameObject(name);
            entity = (Entity) gameObject.AddComponent(config.entityClass);
            entity.cTransform.parent = _transform;
        }

        entity.entityId = entityId;
        entity.config = config;

        // A null name, as burst copies pass, falls back to the config's name.
        entity.gameObject.name = name != null ? name : config.name;

        // The "*" flag marks an entity as local, which AddEntity then leaves out of entities.
        entity.local = details.GetBool("*");

        entity.Begin(details);
        entity.Change(details);

        return entity;
    }

    private IEnumerator BurstEntity(Entity entity, int ilk, Dictionary<string, object> details, int quantity, float interval)
    {
        // Caps the copies at 15, so a count of 40 yields 15 and a negative count yields none.
        quantity = Mathf.Clamp(quantity, 0, 15);

        while (quantity > 0)
        {
            yield return new WaitForSeconds(interval);

            AddEntity(-1, null, ilk, details, false);

            quantity--;
        }
    }

    /// <summary>
    /// Avatars are unregistered as peers without a Die call; other entities get Die with the
    /// details. Both are then dropped from entities and their GameObject destroyed.
    /// </summary>
    public void RemoveEntity(int entityId, Dictionary<string, object> details)
    {
        Entity entity = GetEntity(entityId);

        if (entity != null)
        {
            if (entity is EntityAvatar) {
                UnregisterPeer((EntityAvatar) entity);
            }
            else
            {
                entity.Die(details);
            }

            entities.Remove(entityId);
            Destroy(entity.cGameObject);
        }
    }

    /// <summary>
    /// The player's own id is checked first and always maps to Player.main.avatar.
    /// </summary>
    public Entity GetEntity(int entityId)
    {
        // Use the player's actual avatar if it's them.
        if (entityId == Player.main.entityId) {
            return Player.main.avatar;
        }

        if (entities.ContainsKey(entityId))
        {
            return entities[entityId];
        }

        return null;
    }

    /// <summary>
    /// Unlike GetEntity, this has no player special case and only checks stored entries.
    /// </summary>
    public bool HasEntity(int entityId)
    {
        return this.entities.ContainsKey(entityId);
    }

    /*
            Player Management
    */
    public void RequestEntityStatus(int entityId)
    {
        requestedEntities.Add(entityId);
    }

    private IEnumerator ProcessEntityStatusRequests()
    {
        while (true)
        {
            if (requestedEntities.Count > 0)
            {
                // All queued ids go out together as a single array in one command.
                Command.Send(Command.Identity.EntitiesRequest, new object[] { requestedEntities.ToArray() });
                requestedEntities.Clear();
            }

            yield return new WaitForSeconds(2.00f);
        }
    }

    /// <summary>
    /// Returns the first collider on the entity layer within radius whose config is usable, in the
    /// order the physics query returns them.
    /// </summary>
    public Entity NearbyUsableEntity(Vector2 position, float radius = 0.25f)
    {
        Collider2D[] colliders = Physics2D.OverlapCircleAll(position, radius, (1 << entityLayer));
        foreach (Collider2D collider in colliders)
        {
            Entity entity = collider.GetComponent<Entity>();
            if (entity.config.usable) return entity;
        }

        return null;
    }

    public EntityAvatar NearbyPeer(Vector2 position, float radius = 0.25f)
    {
        Collider2D[] colliders = Physics2D.OverlapCircleAll(position, radius, (1 << peerLayer));
        foreach (Collider2D collider in colliders)
        {
            EntityAvatar avatar = collider.GetComponent<EntityAvatar>();
            // Colliders on the peer layer without an EntityAvatar are skipped.
            if (avatar != null) return avatar;
        }

        return null;
    }

        /*
        Player Management
    */
    public int PlayerCount()
    {
        // The extra one is the local player, who is never in peersByName.
        return peersByName.Count + 1;
    }

    public int PeersCount()
    {
        return peersByName.Count;
    }

    /// <summary>
    /// Registering again under the same name, document id or entity id overwrites the earlier
    /// entry.
    /// </summary>
    private void RegisterPeer(EntityAvatar peer)
    {
		peersByName[peer.name] = peer;
		peersById[peer.documentId] = peer;
		peersByEntityId[peer.entityId] = peer;

		Messenger.Broadcast("peerEntered", peer);

		Messenger.Broadcast("peerCountChanged", PlayerCount());
	}

	private void UnregisterPeer(EntityAvatar peer)
	{
		peersByName.Remove(peer.name);
		peersById.Remove(peer.documentId);
		peersByEntityId.Remove(peer.entityId);

		Messenger.Broadcast("peerExited", peer);

		Messenger.Broadcast("peerCountChanged", PlayerCount());
	}

	public bool HasPeer(string peerName)
	{
		return peersByName.ContainsKey(peerName);
	}

	public EntityAvatar Peer(string peerName)
	{
		return peersByName.Get(peerName);
	}

	public bool IsOnline(string playerName)
	{
		// A name counts as online when it is a present peer, is listed in onlinePlayers, or is the
		// local player's own name.
		return HasPeer(playerName) || Player.main.onlinePlayers.ContainsKey(playerName) || Player.main.name == playerName;
	}

	/*
			MonoBehavior
	*/
	private void Update()
	{
		foreach (KeyValuePair<int, Entity> pair in this.entities)
		{
			pair.Value.Step();
		}
	}

	private void LateUpdate()
	{
		// The rect insets the screen; with scale 1 on 1920x1080 it starts at (60, 60) and is 1730
		// wide and 950 high.
		Rect screenCanvasRect = new Rect(60*GameGui.scale, 60 * GameGui.scale, Screen.width - 190 * GameGui.scale, Screen.height - 130 * GameGui.scale);

		foreach (KeyValuePair<int, Entity> pair in this.entities)
		{
			pair.Value.StepLate(screenCanvasRect);
		}
	}

	/// <summary>
	/// No peerExited messages are sent; listeners only receive a peer count of 1, the local player.
	/// </summary>
	public void Clear()
	{
		foreach (Entity entity in entities.Values)
		{
			Destroy(entity.cGameObject);
		}

		entities.Clear();
		requestedEntities.Clear();
		peersByName.Clear();
		peersById.Clear();
		peersByEntityId.Clear();
		Messenger.Broadcast("peerCountChanged", 1);
	}
}
