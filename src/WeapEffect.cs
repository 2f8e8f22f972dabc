using UnityEngine;

public class WeapEffect : MonoBehaviour
{
    public GameObject dirtImpact;
    public GameObject fleshImpact;
    public GameObject Tracer;
    public void ImpactEffects(RaycastHit hit)
    {
        GameObject bulletEffect = (hit.transform.tag == "enemy") ? fleshImpact : dirtImpact;
        foreach (Transform emit in bulletEffect.transform)
        {
            ParticleEmitter emitter = emit.GetComponent<ParticleEmitter>();
            Transform et = emit.transform;
            GameObject hitObject = hit.transform.gameObject;
            if (emit.name == "HitSpark" || emit.name == "HitSpark2")
            {
                et.position = hit.point + hit.normal * 0.075f;
            }// Move some particles closer to the surface.
            else if (emit.name == "FastSplash")
            {
                et.position = hit.point - hit.normal * 0.15f;//move some bullet hit splash back a little to aviod bullet hole not with blood mark
            }
            else if (emit.name == "BloodSplatter")
            {
                et.position = hit.point - Camera.main.transform.forward * 0.2f; //attack head off, blood splash at left or right is more deadly!
            }
            else
            {
                et.position = hit.point;
            }
            if (((hitObject.layer == 9 || hitObject.layer == 13) && (emit.name == "SlowSmoke" || emit.name == "FastSmoke" || emit.name == "Debris")))
            {// Debris hits a object "Surface", remove Debris, SlowSmoke, FastSmoke 
            }
            else
            {
                et.rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
                emitter.Emit();
            }
        }

    }
}
