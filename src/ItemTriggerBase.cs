/*
 * Reports a Player entering the trigger to LevelManager.TriggerOn, unless the level is paused, won
 * or not yet started. It also needs CandyUtils.CanClick to accept this object's key with 2.
 */
using UnityEngine;

/// <summary>
/// 触发器
/// </summary>
public class ItemTriggerBase : ItemBase
{
    void OnTriggerEnter(Collider other)
    {
        if (Singleton<LevelManager>.Instance.isPause || Singleton<LevelManager>.Instance.isSuccess || !IsRealStart)
            return;

        if (other.tag == "Player" && CandyUtils.CanClick("trigger" + this.gameObject.GetHashCode(), 2f))
        {
            Singleton<LevelManager>.Instance.TriggerOn(this);
        }
    }
}
