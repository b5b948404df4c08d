/*
 * An obstacle that loses hit points from team 1 attacks and breaks at zero by swapping its mesh
 * and material and being knocked away, then blinks and destroys itself.
 */
using UnityEngine;

public class HittableObstacle : MonoBehaviour {

    public float hpMax = 1;
    float hp;
    public Mesh brokenMesh;
    public Material brokenMaterial;
    bool isBroken;
    float timer = 1f;
    public float blinkTime = 0.32f;
    public float blinkDuration = 2f;
    float stopTime;
    Vector3 lastPos;
    Vector3 lastPos2;
    public AudioClip sound;
    public GameObject effect;

	// Use this for initialization
	void Start () {
        hp = hpMax;
        isBroken = false;
	}
	
	// Update is called once per frame
	void Update () {
        // After breaking, timer waits 1 second, then the renderer blinks: with blinkTime 0.32 it
        // shows while stopTime mod 0.32 is below 0.16, until blinkDuration has passed.
        if(isBroken)
        {
            if(timer < 0)
            {
                stopTime += Time.deltaTime;
                renderer.enabled = stopTime % blinkTime < blinkTime / 2;

                if(stopTime > blinkDuration)
                {
                    Destroy(this.gameObject);
                }
            }else
            {
                timer -= Time.deltaTime;
            }
        }
	}

    void OnAttacked(AttackData data)
    {
        // Attacks from any other team return early, so only team 1 hits reach OnAttackSuccess.
        if (data.teamID == 1)
        {
            hp -= data.damage;
            if (hp <= 0)
            {
                isBroken = true;

                lastPos = transform.position;
                lastPos.y -= 1;

                if (brokenMesh)
                {
                    MeshFilter mesh = GetComponent<MeshFilter>();
                    mesh.mesh = brokenMesh;
                }
                if (brokenMaterial)
                {
                    renderer.sharedMaterial = brokenMaterial;
                }

                rigidbody.isKinematic = false;
                // The horizontal knock-back is twice the offset from the attacker, so an attacker
                // 1.5 units away gives a speed of 3, while the vertical speed is always set to 3.
                Vector3 force = (transform.position - data.sender.transform.position) * 2;

                force.y = 3;

                rigidbody.velocity = force;

            }
        }
        else
        {
            return;
        }
        data.OnAttackSuccess(this.gameObject,effect,sound,false);
    }
}
