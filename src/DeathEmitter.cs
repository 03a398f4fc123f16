/*
 * Spawns a burst of physics particles around a point when the owning car is destroyed. Emit starts
 * a coroutine that first creates one empty parent object carrying a WreckRemover. It then
 * instantiates one copy of deathParticle per frame for particleCount frames, each at a jittered
 * position and pushed by a random force.
 */
using System.Collections;
using System.Collections.Generic;
using CnControls;
using UnityEngine;
 
public class DeathEmitter : MonoBehaviour
{
    public GameObject deathParticle;
    public int particleCount;
    public float forceMax;

    private void Start()
    {
    }

    public void ChangeColor(Color color)
    {
        // Writes to the shared material, so the colour changes for every object using that
        // material, including particles already spawned.
        deathParticle.GetComponent<Renderer>().sharedMaterial.color = color;
    }
 
    public void Emit()
    {
        Emit(transform.position);
    }

    public void Emit(Vector3 position)
    {
        StartCoroutine(EmitCoroutine(position));
    }

    IEnumerator EmitCoroutine(Vector3 position)
    {
        Vector3 rndPos = position;

        GameObject parentObj = new GameObject();
        parentObj.name = "Kakahas";
        Transform parentTransform = parentObj.transform;

        parentObj.AddComponent<WreckRemover>();

        for (int i = 0; i < particleCount; i++)
        {
            rndPos = RandomizePosition(position);
            EmitParticle(forceMax, rndPos, parentTransform);

            // One particle per frame, so a particleCount of 30 takes 30 frames to finish.
            yield return null;
        }
    }
     
    Vector3 RandomizePosition(Vector3 center)
    {
        // The integer overload of Random.Range returns -5..4, so each axis offset is one of -1.0,
        // -0.8 ... 0.8 in steps of 0.2.
        float rndX = center.x + Random.Range(-5, 5) / 5f;
        float rndY = center.y + Random.Range(-5, 5) / 5f;
        float rndZ = center.z + Random.Range(-5, 5) / 5f;
        return new Vector3(rndX, rndY, rndZ);
    }
 
    GameObject EmitParticle(float force, Vector3 pos, Transform parentObj)
    {
        // Each force component is drawn independently from [-force, force], and the prefab needs a
        // Rigidbody for AddForce.
        Vector3 rndForce = new Vector3(Random.Range(-force, force), Random.Range(-force, force), Random.Range(-force, force));
        var hitParticle = Instantiate(deathParticle, pos, Quaternion.identity);
        hitParticle.transform.SetParent(parentObj);
        hitParticle.GetComponent<Rigidbody>().AddForce(rndForce);

        return hitParticle;
    }
}
