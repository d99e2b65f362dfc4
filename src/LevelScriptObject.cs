/*
 * Holds one level as a flat list of encoded cell values over a width by height grid, plus optional
 * block properties keyed by cell index. Helpers decode a cell value into type, id and order, and
 * map an index to grid coordinates. Unity does not serialize dictionaries, so the serialization
 * callbacks copy BlockDict into two parallel lists before saving and rebuild it from them after
 * loading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelScriptObject : ScriptableObject, ISerializationCallbackReceiver
{
    [Serializable]
    public struct BlockProperty
    {
        public LoopType loopType;
        public float waitTime;

        public RotationType rotationType;
        public bool isTriggerOn;

        public float rotationY;
    }

    public enum LoopType
    {
        Loop,
        Pingpong,
        None
    }

    public enum RotationType
    {
        ClockWise,
        AntiClockWise
    }

    public int width = 21;
    public int height = 21;
    public List<int> map = new List<int>();
    public Dictionary<int, BlockProperty> BlockDict = new Dictionary<int, BlockProperty>();
    public List<int> propertyIndexList = new List<int>();
    public List<BlockProperty> propertyList = new List<BlockProperty>();
    public float difficulty;

    /// <summary>
    /// A cell value packs type times 10000 plus id times 100 plus order, so 30512 gives type 3, id
    /// 5 and order 12.
    /// </summary>
    public ObjectBase.ObjectType GetTypeByData(int data)
    {
        return (ObjectBase.ObjectType)(data / 10000);
    }

    public int GetId(int data)
    {
        return data % 10000 / 100;
    }

    public int GetOrder(int data)
    {
        return data % 100;
    }

    //负责同步游戏和编辑器的格子坐标，XZ轴颠倒
    public Vector3 GetVector3(int index)
    {
        // Indices run down columns of height cells: x is index / height and z counts down from
        // height. With height 21, index 22 maps to x 1, z 20.
        return new Vector3(index / height, 0, height - (index % height));
    }

    //是否为最外层格子
    public bool IsEdge(int index)
    {
        int posx = index / height;
        int posz = height - (index % height);
        if (posx == 0 || posx == width - 1) return true;
        // z lies between 1 and height, so the top and bottom rows are tested as height and 1.
        if (posz == height || posz == 1) return true;

        return false;
    }

    //格子奇偶性判断
    public bool GroundType(int index)
    {
        int posx = index / height;
        int posz = height - (index % height);
        // True when x and z share parity, which gives a checkerboard. Index 22 with height 21
        // gives x 1 and z 20, so the result is false.
        if (posx % 2 == 0 && posz % 2 == 0 || posx % 2 != 0 && posz % 2 != 0)
            return true;

        return false;
    }

    //下方是否有墙

    public bool IsDownHasWall(int index)
    {
        int posx = index % height;
        int posz = index / height;
        int downIndex = index + 1;
        int downPosx = downIndex % height;
        int downPosz = downIndex / height;
        // The lower neighbour is index + 1, accepted only while index / height stays the same. The
        // last cell of a column, such as index 20 with height 21, never reports a wall.
        if (downIndex < map.Count && downPosz == posz)
        {
            int value = map[downIndex];
            if (GetTypeByData(value) == ObjectBase.ObjectType.Wall) return true;
        }
        return false;
    }
    //开门时间
    public float GetWaitTime(int index)
    {
        BlockProperty prop;
        // Cells without properties fall back to a wait of 0, Loop and ClockWise in these getters.
        if (BlockDict.TryGetValue(index, out prop))
        {
            return prop.waitTime;
        }
        return 0;
    }
    //移动类型
    public LoopType GetLoopType(int index)
    {
        BlockProperty prop;
        if (BlockDict.TryGetValue(index, out prop))
        {
            return prop.loopType;
        }
        return LoopType.Loop;
    }

    public RotationType GetRotationType(int index)
    {
        BlockProperty prop;
        if (BlockDict.TryGetValue(index, out prop))
        {
            return prop.rotationType;
        }
        return RotationType.ClockWise;
    }

    public float CaculateDifficulty()
    {
        return 0;
    }
    public void OnBeforeSerialize()
    {
        propertyIndexList = new List<int>(BlockDict.Keys);
        propertyList = new List<BlockProperty>(BlockDict.Values);
    }

    public void OnAfterDeserialize()
    {
        // Pairs keys and values by position up to the shorter list, and a repeated key in the
        // lists makes Add throw.
        int count = Math.Min(propertyIndexList.Count, propertyList.Count);
        BlockDict = new Dictionary<int, BlockProperty>(count);
        for (int i = 0; i < count; ++i)
        {
            BlockDict.Add(propertyIndexList[i], propertyList[i]);
        }
    }
}
