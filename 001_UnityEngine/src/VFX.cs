using UnityEngine;

public struct VFX
{
    public GameObject gameObject;
    public float lifeTime;
    public Vector3 scale; // Need this because of small bug with scaling using localscale for now.

    
    public VFX(GameObject gameObject, float lifeTime, Vector3 scale)
    {
        this.gameObject = gameObject;
        this.lifeTime = lifeTime;
        this.scale = scale;
    }

    public static VFX empty
    {
        get
        {
            return new VFX(null, 0, Vector3.zero);
        }
    }
}
