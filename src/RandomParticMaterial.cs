/*
 * On Start, gives this object's particle renderer one material picked at random from materials.
 */
using UnityEngine;

public class RandomParticMaterial : MonoBehaviour {

    public Material[] materials;

    private ParticleSystemRenderer m_ParticleSystemRenderer;

	void Start () {
        m_ParticleSystemRenderer = GetComponent<ParticleSystemRenderer>();

        // A null or empty array leaves the renderer's material unchanged.
        if (materials != null && materials.Length > 0) {
            int rand = Utils_Mathf.Range(0, materials.Length);
            Debug.Log(rand);
            m_ParticleSystemRenderer.material = materials[rand];
        }
    }
}
