using UnityEngine;

[System.Serializable]
public class SetUp
{
    /// <summary>
    /// 灵敏度
    /// </summary>
    [Tooltip("敏感度")]
    public float sensitivity = 15.0f;
    /// <summary>
    /// 最大水平移动速度
    /// </summary>
    [Tooltip("最大水平移动速度")]
    public float maxturnSpeed = 35.0f;
    /// <summary>
    /// 最大倾斜角
    /// </summary>
    [Tooltip("最大垂直傾斜角移动速度")]
    public float maxTilt = 35.0f;
    /// <summary>
    /// 位移加成
    /// </summary>
    [Tooltip("位移加成速率")]
    public float posRate = 1.5f;
}
