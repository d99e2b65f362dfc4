/*
 * Turns one map cell of the level data into a placed GameObject, and gives every placed object its
 * shared fields. CreateObjectBase decodes the cell's value into type, id and order, then filters
 * and centres the position. It picks a prefab, a parent layer and a colour-indexed material, fills
 * in the ObjectBase component and registers it with LevelManager. Subclasses extend Awake through
 * ObjectInit and start acting once RealStart sets IsRealStart.
 */
using UnityEngine;

public abstract class ObjectBase : MonoBehaviour {
	public enum ObjectType {
		Empty = 100,
		Wall = 101,
		Player = 102,
		Target = 103,
		Guard = 104,
		Exit = 105,
		Item_Trans = 106,
		Item_Boom = 107,
		Item_Trigger = 108,
		NoUseA = 109,
		Item_Trigger_Wall = 110,
		NoUseB = 111,
		Ground = 112,
		Item_Spike = 113,
		Item_Cannon = 114,
		Last_NotUse = 115// 还有需要最后一项
	}

	[HideInInspector] public ObjectType objectType = ObjectType.Empty;
	[HideInInspector] public int id;
	/// <summary>
	/// Decoded from the cell value; a Guard with order above zero is created inactive.
	/// </summary>
	[HideInInspector] public int order;
	/// <summary>
	/// Set by RealStart; until then Player ignores triggers and skips its Update work.
	/// </summary>
	[HideInInspector] public bool IsRealStart = false;
	[HideInInspector] public bool IsPause = false;
	/// <summary>
	/// Assigned only when levelInfo.BlockDict has an entry for this cell's index.
	/// </summary>
	[HideInInspector] public LevelScriptObject.BlockProperty blockProperty;

	/// <summary>
	/// 根据lvedit对象 创造gameobject
	/// </summary>
	public static GameObject CreateObjectBase(LevelScriptObject levelInfo, int index,bool isGround = false)
	{
		int data = levelInfo.map[index];
		Vector3 pos = levelInfo.GetVector3(index);
		ObjectType eType = levelInfo.GetTypeByData(data);
		int id = levelInfo.GetId(data);
		int order = levelInfo.GetOrder(data);
		bool isEdge = levelInfo.IsEdge(index);

		// A floor pass (isGround true) puts no tile under teleport cells, whose own prefab carries
		// a floor material at y -1. It also skips the first and last columns except at row z 1,
		// and the row where z equals height; these tests use uncentred coordinates.
		if (isGround && eType == ObjectType.Item_Trans)
		{
			return null;
		}

		if (isGround)
		{
			if (pos.x == 0 && pos.z != 1)
			{
				return null;
			}
			if (pos.x == levelInfo.width - 1 && pos.z != 1)
			{
				return null;
			}
			if (pos.z == levelInfo.height)
			{
				return null;
			}
		}

		// The floor pass builds a Ground tile whatever object the cell holds.
		if (isGround)
		{
			eType = ObjectType.Ground;
		}

		// Centres the grid on the layer origin: with width 8 and height 10, cell (3, 0, 4) moves
		// to (-1, 0, -1).
		pos -= new Vector3((float)levelInfo.width / 2, 0, (float)levelInfo.height / 2);

		GameObject go;
		GameObject parent;

		// Layers are looked up by scene path on every call; Ground sits one unit down at y -1, and
		// Player starts at y 50, which Player.RealStart tweens down to 0.
		if (eType == ObjectType.Ground)
		{
			pos.y = -1;
			parent = GameObject.Find("GameScene/Game/Rotate/Next/GroundLayer");
		}
		else if (eType == ObjectType.Player)
		{
			parent = GameObject.Find("GameScene/Game/Rotate/PlayerLayer");
			pos.y = 50;
		}
		else if (eType == ObjectType.Wall)
		{
			parent = GameObject.Find("GameScene/Game/Rotate/Next/GameLayer/Static");
		}
		else
		{
			parent = GameObject.Find("GameScene/Game/Rotate/Next/GameLayer/Move");
		}

		switch (eType)
		{
			case ObjectType.Empty:
				return null;
			case ObjectType.Ground:
				if (isEdge)
				{
					go = CandyUtils.InstantiatePrefab("Entities/Prefabs/GroundLongEdge", parent);
					// The folder is finish plus LevelManager.currentColorIndex, e.g. finish2;
					// material gives this renderer its own copy, whereas the Wall case swaps the
					// shared asset through sharedMaterial.
					go.GetComponent<MeshRenderer>().material = Resources.Load<Material>(string.Format("Entities/Materials/LevelMaterials/finish{0}/GroundLongEdge", Singleton<LevelManager>.Instance.currentColorIndex));
				}
				else
				{
					go = CandyUtils.InstantiatePrefab("Entities/Prefabs/Ground", parent);
					if (levelInfo.GroundType(index))
					{
						go.GetComponent<MeshRenderer>().material = Resources.Load<Material>(string.Format("Entities/Materials/LevelMaterials/finish{0}/GroundLong1", Singleton<LevelManager>.Instance.currentColorIndex));
					}
					else
					{
						go.GetComponent<MeshRenderer>().material = Resources.Load<Material>(string.Format("Entities/Materials/LevelMaterials/finish{0}/GroundLong2", Singleton<LevelManager>.Instance.currentColorIndex));
					}
				}
				break;
			case ObjectType.Wall:
				go = CandyUtils.InstantiatePrefab("Entities/Prefabs/Wall", parent);
				if (levelInfo.IsDownHasWall(index))
				{
					go.GetComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>(string.Format("Entities/Materials/LevelMaterials/finish{0}/Wall2", Singleton<LevelManager>.Instance.currentColorIndex));
				}
				else
				{
					go.GetComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>(string.Format("Entities/Materials/LevelMaterials/finish{0}/Wall", Singleton<LevelManager>.Instance.currentColorIndex));
				}
				break;
			case ObjectType.Player:
				go = CandyUtils.InstantiatePrefab("Entities/Prefabs/Player", parent);
				break;
			case ObjectType.Exit:
				go = CandyUtils.InstantiatePrefab("Entities/Prefabs/Exit", parent);
				break;
			case ObjectType.Target:
				go = CandyUtils.InstantiatePrefab("Entities/Prefabs/Target", parent);
				break;
			case ObjectType.Guard:
				go = CandyUtils.InstantiatePrefab("Entities/Prefabs/Guard", parent);
				break;
			case ObjectType.Item_Boom:
				go = CandyUtils.InstantiatePrefab("Entities/Prefabs/Item_Boom", parent);
				break;
			case ObjectType.Item_Trans:
				go = CandyUtils.InstantiatePrefab("Entities/Prefabs/Item_Trans", parent);
				CandyUtils.FindGameObject(go, "trans").GetComponent<MeshRenderer>().material = Resources.Load<Material>(string.Format("Entities/Materials/LevelMaterials/finish{0}/GroundLong", Singleton<LevelManager>.Instance.currentColorIndex));
				// 暂时将trans地面高度改为-1
				pos.y = -1;
				break;
			case ObjectType.Item_Trigger:
				go = CandyUtils.InstantiatePrefab("Entities/Prefabs/Item_Trigger", parent);
				break;
			case ObjectType.Item_Trigger_Wall:
				go = CandyUtils.InstantiatePrefab("Entities/Prefabs/Item_TriggerWall", parent);
				break;
			case ObjectType.Item_Spike:
				go = CandyUtils.InstantiatePrefab("Entities/Prefabs/Item_Spike", parent);
				go.GetComponent<MeshRenderer>().material = Resources.Load<Material>(string.Format("Entities/Materials/LevelMaterials/finish{0}/GroundLong", Singleton<LevelManager>.Instance.currentColorIndex));
				pos.y = -1;
				break;
			case ObjectType.Item_Cannon:
				go = CandyUtils.InstantiatePrefab("Entities/Prefabs/Item_Cannon", parent);
				break;
			default:
				return null;
		}

		// set id and order
		ObjectBase sBase = go.GetComponent<ObjectBase>();
		sBase.objectType = eType;
		sBase.id = id;
		sBase.order = order;
		// set go name for debug
		go.name = string.Format("{0}_{1:00}_{2:00}", eType.ToString(), id, order);
		if (isGround && isEdge)
		{
			go.name = string.Format("{0}_{1:00}_{2:00}","GroundLong",id,order);

		}
		// set position
		go.transform.localPosition = pos;

		if (eType == ObjectType.Guard)
		{
			if (order > 0)
			{
				go.SetActive(false);
			}
		}
		LevelScriptObject.BlockProperty blockProperty;
		// Per-cell extras come from BlockDict; a cannon takes its facing from the stored
		// rotationY.
		if (levelInfo.BlockDict.TryGetValue(index,out blockProperty))
		{
			sBase.blockProperty = blockProperty;
			//读取炮的方向.
			if (eType == ObjectType.Item_Cannon)
			{
				go.GetComponent<ItemCannon>().SetDirection(blockProperty.rotationY);
			}
		}

		// Empty, skipped and unmatched cells returned null earlier and are never registered.
		Singleton<LevelManager>.Instance.AddObject(sBase);

		return go;
	}


	/// <summary>
	/// Overrides must call base.Awake, as Player does, or ObjectInit never runs.
	/// </summary>
	protected virtual void Awake() {
		ObjectInit();
	}

	private void Start() {
	}

	/// <summary>
	/// Only returns early; overriding Updates repeat their own IsRealStart check.
	/// </summary>
	protected virtual void Update() {
		if (!IsRealStart) {
			return;
		}
	}
	protected virtual void ObjectInit() {
	}
	public virtual void RealStart() {
		IsRealStart = true;
	}
	public virtual void SetPause() {
		// These flags are per object; Player's handlers read LevelManager.isPause instead.
		IsPause = true;
	}
	public virtual void SetResume() {
		IsPause = false;
	}
	public ObjectType GetObjectType() {
		return objectType;
	}
}
