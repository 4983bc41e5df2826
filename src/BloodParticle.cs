using UnityEngine;

/// <summary>
/// Removes itself once more than two seconds have accumulated since Start.
/// </summary>
public class BloodParticle : MonoBehaviour {

    private float bloodTimer;

    // Use this for initialization
    void Start()
    {
        bloodTimer = 0;
    }

    // Update is called once per frame
    void Update()
    {
        bloodTimer += Time.deltaTime;
        if (bloodTimer > 2)
        {
            Destroy(gameObject);
        }
    }
}
