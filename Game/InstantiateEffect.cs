/*
 * Spawns copies of two particle prefabs as children at this object's position and rotation when
 * InstatiateNow is called. Each copy is destroyed once its ParticleSystem has finished, or when
 * this component is disabled.
 */
using UnityEngine;

public class InstantiateEffect : MonoBehaviour
{
    public GameObject ParticlePrefab;
    public GameObject ParticlePrefab2;
    GameObject emitter;
    GameObject emitter2;

    void Start()
    {

    }

    void Update()
    {

        // Unity's overloaded null check turns false after Destroy, so each copy is destroyed only
        // once. The root of each prefab must carry a ParticleSystem for GetComponent to find it.
        if (emitter != null && !emitter.GetComponent<ParticleSystem>().IsAlive())
        {
            Destroy(emitter);
        }

        if (emitter2 != null && !emitter2.GetComponent<ParticleSystem>().IsAlive())
        {
            Destroy(emitter2);
        }
    }


    public void InstatiateNow()
    {
        emitter = Instantiate(ParticlePrefab, transform.position, transform.rotation);
        emitter.transform.parent = transform;


        emitter2 = Instantiate(ParticlePrefab2, transform.position, transform.rotation);
        emitter2.transform.parent = transform;
    }

    public void OnDisable()
    {
        if (emitter) Destroy(emitter);
        if (emitter2) Destroy(emitter2);
    }

}
