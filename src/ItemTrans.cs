/*
 * A colored item whose id, 1 to 4, selects one of four colors. Start applies that color to the
 * light sprite and to the start color of the star, action_star and action_light particle systems.
 * PlayTransPrticle replays action_light.
 */
using UnityEngine;

/// <summary>
/// 方块
/// </summary>
public class ItemTrans : ItemBase
{
    public float TransSpeed = 15f;
    ParticleSystem action_light;

    void Start ()
    {
        // action_light is cached here, so PlayTransPrticle before Start finds the field still
        // null.
        action_light = CandyUtils.FindGameObject(this.gameObject, "action_light").GetComponent<ParticleSystem>();

        SetColorByIndex();
    }

    /// <summary>
    /// An id outside 1 to 4 returns default(Color), with all components zero: transparent black.
    /// </summary>
    public Color GetTransColor()
    {
        int index = this.id;
        Color color = default(Color);
        if (index == 1)
        {
            color = new Color(33f / 255, 252f / 255, 255f / 255); //蓝色
        }
        else if (index == 2)
        {
            color = new Color(33f / 255, 255f / 255, 169f / 255); //绿色
        }
        else if (index == 3)
        {
            color = new Color(200f / 255, 255f / 255, 33f / 255); //黄色
        }
        else if (index == 4)
        {
            color = new Color(255f / 255, 174f / 255, 33f / 255); //红色
        }

        return color;
    }

    void SetColorByIndex()
    {
        Color color = GetTransColor();

        SpriteRenderer lightRenderer = CandyUtils.FindGameObject(this.gameObject, "light").GetComponent<SpriteRenderer>();
        ParticleSystem star = CandyUtils.FindGameObject(this.gameObject, "star").GetComponent<ParticleSystem>();
        ParticleSystem.MainModule main;
        ParticleSystem actionStar = CandyUtils.FindGameObject(this.gameObject, "action_star").GetComponent<ParticleSystem>();

        // MainModule writes through to its particle system, so one local can be pointed at each
        // system in turn.
        main = star.main;
        main.startColor = color;

        main = action_light.main;
        main.startColor = color;

        main = actionStar.main;
        main.startColor = color;

        lightRenderer.color = color;
    }

    public void PlayTransPrticle()
    {
        action_light.Play();
    }
}
