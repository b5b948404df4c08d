/*
 * Draws a burst of randomly rotated quads that shrink and vanish, spawning new ones at a fixed
 * interval until the duration runs out, and then removes itself. Start builds one shared quad mesh
 * and the first pooled child transform. Each Update follows the host, spawns by reusing an
 * inactive pooled transform or creating one, and shrinks and draws every active transform. Once
 * the duration has expired and every pooled transform is inactive, the object destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class FocusEffect : MonoBehaviour {

    /// <summary>
    /// These child transforms only carry position, rotation and scale for drawing, and the inactive
    /// ones are free for reuse.
    /// </summary>
    private List<Transform> pool;
    public float speed = 0.84f;
    public float size = 10f;
    public float duration = 2f;
    public float appear = 0.2f;
    public float acceleration;

    private float timer;
    public Material material;
    private Mesh mesh;
    private Transform host;

	// Use this for initialization
	void Start () {
        pool = new List<Transform>();
        resetOne(createOne());
        timer = appear;

        // The mesh is a size-by-size quad centred on the local origin in the XY plane, built from
        // two triangles that share the 0-2 diagonal.
        Vector3[] vertices = {
            new Vector3(-0.5f * size,-0.5f * size,0),
            new Vector3(0.5f * size,-0.5f * size,0),
            new Vector3(0.5f * size,0.5f * size,0),
            new Vector3(-0.5f * size,0.5f * size,0)
        };

        Vector2[] uv = {
            new Vector2(0,0),
            new Vector2(1,0),
            new Vector2(1,1),
            new Vector2(0,1),
        };

        int[] triangles =
        {
            0,1,2,
            0,2,3
        };
        mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = triangles;
    }

    private Transform createOne()
    {
        GameObject plane = new GameObject();
        plane.transform.parent = this.transform;
        plane.transform.localPosition = Vector3.zero;
        pool.Add(plane.transform);
        return plane.transform;
    }

    private void resetOne(Transform tr)
    {
        float scale = Random.Range(0.9f,1.1f);
        tr.localScale = new Vector3(scale,scale,scale);
        tr.localEulerAngles = new Vector3(Random.Range(0,360),Random.Range(0,360),Random.Range(0,360));
        tr.gameObject.active = true;

    }
	
	// Update is called once per frame
	void Update () {
        // On the first frame with a parent, that parent is remembered as host and the object is
        // detached, so the effect keeps following the host's position without inheriting its
        // rotation or scale.
        if(transform.parent)
        {
            host = this.transform.parent;
            this.transform.parent = null;
        }
        if(host)
        {
            this.transform.position = host.position;
        }

        // Real time, so the effect runs at its pace in slow motion; none passes while paused.
        float delta = Time.timeScale > 0 ? Time.deltaTime / Time.timeScale : 0;
        speed += acceleration * delta;
        if (duration > 0)
        {
            timer -= delta;
            if (timer <= 0)
            {
                Transform behind = null;

                foreach (Transform tr in pool)
                {
                    if (!tr.gameObject.active)
                    {
                        behind = tr;

                        resetOne(behind);
                        break;
                    }
                }

                if (behind == null)
                {
                    resetOne(createOne());
                }



                timer = appear;
            }
        }else
        {
            bool destroyit = true;
            foreach(Transform tr in pool)
            {
                if(tr.gameObject.active)
                {
                    destroyit = false;
                    break;
                }
            }

            if (destroyit)
            {
                Destroy(this.gameObject);
            }
        }

        foreach(Transform tr in pool)
        {
            if (!tr.gameObject.active)
            {
                continue;
            }
 
            // For example, a quad starting at scale 1.0 with speed 0.84 reaches 0.25 after about
            // 0.89 seconds; on that frame it is still drawn, and after that it is skipped.
            float scale = tr.localScale.x - delta * speed;
            if (scale < 0.25)
            {
                tr.gameObject.active = false;
            }
            tr.localScale = new Vector3(scale,scale,scale);


            Matrix4x4 m = tr.localToWorldMatrix;
            // The pooled objects have no renderer, so the shared mesh is submitted here each frame
            // on layer 0 using each transform's world matrix.
            Graphics.DrawMesh(mesh, m,material, 0);

        }



        duration -= delta;
	}

    void OnDestroy()
    {
        // The mesh was created with new Mesh() in Start, so it is released here together with its
        // owner.
        Destroy(mesh);
    }

    class OnePLane
    {
        private Vector3 position;
        private Vector3 angle;
        private float scale;
        private bool isRender;
        private float timer;
    }
}
