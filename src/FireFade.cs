using UnityEngine;

public class FireFade : MonoBehaviour {
    ParticleAnimator particleAnimator;

    /// <summary>
    /// 下降值
    /// </summary>
    public float delta = 0.2f;
    private void Awake()
    {
        particleAnimator = GetComponent<ParticleAnimator>();
    }

    // Update is called once per frame
    void Update()
    {
        if (particleAnimator != null)
        {
            // sizeGrow falls by delta per second with no lower bound, so with delta 0.2 it drops
            // 0.2 each second.
            particleAnimator.sizeGrow -= Time.deltaTime * delta;
        }
    }

}
