/*
 * A bomb armed by the first Player that enters its trigger. After BoomDelay seconds it enables its
 * BoomCollider child, plays its particle, hides its mesh, and destroys itself 0.4 seconds later.
 */
using UnityEngine;

/// <summary>
/// 炸弹
/// </summary>
public class ItemBoom : ItemBase
{
    bool isTrigger;
    bool isBoom;
    public float BoomDelay = 2f;

	void Start ()
    {
        	
	}

    void OnTriggerEnter(Collider other)
    {
        // isTrigger arms each bomb only once; the fuse lasts BoomDelay seconds.
        if (other.gameObject.tag == "Player" && !isTrigger)
        {
            isTrigger = true;
            // Invoke finds Boom by its name string, so renaming that method stops the fuse without
            // an error at compile time.
            Invoke("Boom", BoomDelay);
        }
    }

    void Boom()
    {
        CandyUtils.FindGameObject(this.gameObject, "BoomCollider").SetActive(true);
        CandyUtils.FindGameObject(this.gameObject, "BoomParticle").GetComponent<ParticleSystem>().Play();
        GetComponent<MeshRenderer>().enabled = false;
        Invoke("DestoryBoom", 0.4f);

        isBoom = true;
    }

    void DestoryBoom()
    {
        Destroy(this.gameObject);
    }

    protected override void Update()
    {
        base.Update();
    }
}
