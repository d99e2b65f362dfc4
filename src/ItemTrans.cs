using UnityEngine;

/// <summary>
/// 方块
/// </summary>
public class ItemTrans : ItemBase
{
    public float TransSpeed = 15f;
    ParticleSystem action_light;

    /// <summary>
    /// action_light must be found before SetColorByIndex, which colours it.
    /// </summary>
    void Start ()
    {
        action_light = CandyUtils.FindGameObject(this.gameObject, "action_light").GetComponent<ParticleSystem>();

        SetColorByIndex();
    }

    /// <summary>
    /// Ids 1 to 4 each have a colour. Any other id returns default(Color), which is transparent
    /// black.
    /// </summary>
    public Color GetTransColor()
    {
        int index = this.id;
        Color cc1 = default(Color);
        if (index == 1)
        {
            cc1 = new Color(33f / 255, 252f / 255, 255f / 255); //蓝色
        }
        else if (index == 2)
        {
            cc1 = new Color(33f / 255, 255f / 255, 169f / 255); //绿色
        }
        else if (index == 3)
        {
            cc1 = new Color(200f / 255, 255f / 255, 33f / 255); //黄色
        }
        else if (index == 4)
        {
            cc1 = new Color(255f / 255, 174f / 255, 33f / 255); //红色
        }

        return cc1;
    }

    /// <summary>
    /// Glow sprite and all three particle systems share one colour, so pads with the same id match.
    /// </summary>
    void SetColorByIndex()
    {
        Color cc1 = default(Color);

        cc1 = GetTransColor();

        SpriteRenderer eh = CandyUtils.FindGameObject(this.gameObject, "light").GetComponent<SpriteRenderer>();
        ParticleSystem ep = CandyUtils.FindGameObject(this.gameObject, "star").GetComponent<ParticleSystem>();
        ParticleSystem.MainModule em;
        ParticleSystem epa = CandyUtils.FindGameObject(this.gameObject, "action_star").GetComponent<ParticleSystem>();

        em = ep.main;
        em.startColor = (ParticleSystem.MinMaxGradient)cc1;

        em = action_light.main;
        em.startColor = (ParticleSystem.MinMaxGradient)cc1;

        em = epa.main;
        em.startColor = (ParticleSystem.MinMaxGradient)cc1;

        eh.color = cc1;
    }

    public void PlayTransPrticle()
    {
        action_light.Play();
    }
}
