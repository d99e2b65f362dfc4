/*
 * Keeps every spawned actor in a dictionary keyed by uid and advances each one's current state
 * once per frame from Update. CreateActor instantiates the player prefab from Resources only for a
 * new uid and otherwise returns the existing object. RemoveActor destroys the object and forgets
 * it, and GetRangeActor picks a random actor other than the given uid.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色管理器
/// </summary>
public class ActorManager : Singleton<ActorManager>
{
    public Dictionary<int, Actor> _actorDic = new Dictionary<int, Actor>();

    private void Update()
    {
        UpdateActor();
    }

    private void UpdateActor()
    {
        // Actors must not be created or removed from inside a state's Update, because changing the
        // dictionary during this enumeration throws.
        var enumerator = _actorDic.GetEnumerator();
        while (enumerator.MoveNext())
        {
            enumerator.Current.Value.UpdateState();
        }
        enumerator.Dispose();
    }

    /// <summary>
    /// 创建角色
    /// </summary>
    /// <param name="uid"></param>
    /// <returns></returns>
    public GameObject CreateActor(int uid)
    {
        Actor tempActor = null;
        if (!_actorDic.TryGetValue(uid, out tempActor))
        {

            var go = Instantiate(Resources.Load("Entities/Prefabs/PlayerControl") as GameObject);

            // The prefab must carry a PlayerActor, and the uid doubles as its name, so uid 7 is
            // named "7".
            tempActor = go.GetComponent<PlayerActor>();

            tempActor._uid = uid;
            tempActor._name = uid.ToString();
            _actorDic[uid] = tempActor;

            return go;
        }
        else
        {
            Debug.Log("玩家" + uid + "已经存在");

            return tempActor.gameObject;
        }
    }

    /// <summary>
    /// 移除角色
    /// </summary>
    /// <param name="uid"></param>
    public void RemoveActor(int uid)
    {
        Actor tempActor = null;
        if (_actorDic.TryGetValue(uid, out tempActor))
        {
            Destroy(tempActor.gameObject);
            _actorDic.Remove(uid);
        }
        else
        {
            Debug.Log("玩家" + uid + "不存在");
        }
    }

    /// <summary>
    /// 获取玩家角色
    /// </summary>
    /// <returns></returns>
    public Actor GetActor(int uid)
    {
        Actor result = null;
        _actorDic.TryGetValue(uid, out result);
        return result;
    }

    /// <summary>
    /// 获取敌对角色
    /// </summary>
    /// <param name="uid"></param>
    /// <returns></returns>
    public Actor GetRangeActor(int uid)
    {
        // Collects the other keys first so one can be chosen by index. Integer Random.Range
        // excludes its upper bound, so with three other actors the index is 0, 1 or 2. A roster
        // with no other actor yields null.
        List<int> otherUids = new List<int>();
        foreach (var key in _actorDic.Keys)
        {
            if (key != uid)
                otherUids.Add(key);
        }
        if (otherUids.Count <= 0)
            return null;
        Actor result = null;
        _actorDic.TryGetValue(otherUids[Random.Range(0, otherUids.Count)], out result);
        return result;
    }
}
