/*
 * Waits until its object stops moving, then casts rays downward around it and places randomly
 * scaled and rotated blood planes where they hit. The planes grow over a few seconds, after which
 * the component removes itself. Update runs both phases: while m_BloodPlanes is null it tracks
 * movement, and once DrawBlood fills the arrays it scales each plane until its growth factor
 * decays to about 1.
 */
using UnityEngine;

public class BloodFlowScript : MonoBehaviour
{
    /// <summary>
    /// Entry i stays null when ray i hit nothing; its growth then stays 0, so Update skips it.
    /// </summary>
    private GameObject[]	m_BloodPlanes;
	private float[]			m_PlaneGrowth;
	
	private Color m_BloodColor = new Color( 0.75f, 0.00f, 0.00f );
	private Vector2 m_BloodSpread = new Vector2( 0.5f, 0.5f );
	
	private int m_BloodPlaneNum = 10;
	
	public Vector2 BloodSpread { get { return m_BloodSpread; } set { m_BloodSpread = value; } }
	public int BloodPlaneNum { get { return m_BloodPlaneNum; } set { m_BloodPlaneNum = value; } }
	
	public void SetBloodColor( Color color )
	{
		// Colors are darkened to 75% per channel with alpha kept, and planes already placed are
		// recolored too.
		color.r *= 0.75f;
		color.g *= 0.75f;
		color.b *= 0.75f;
		
		m_BloodColor = color;
		
		if (m_BloodPlanes != null)
			foreach (GameObject bloodPlane in m_BloodPlanes)
				if (bloodPlane != null)
					bloodPlane.GetComponent<Renderer>().material.color = color;
	}

    private void DrawBlood()
	{
		// The plane count is read here, so BloodPlaneNum must be set before the object comes to
		// rest.
		m_BloodPlanes = new GameObject[ m_BloodPlaneNum ];
		m_PlaneGrowth = new float[ m_BloodPlaneNum ];

		for(int i = 0; i < m_BloodPlanes.Length; i++)
		{                
			RaycastHit hit;
			
			// A horizontal offset of up to ±1.25 times the spread per axis tilts the downward ray;
			// layer mask 1 hits only layer 0 within 100 units.
			Vector3 pos = new Vector3(Random.Range(-1.25f, 1.25f) * m_BloodSpread.x, 0, Random.Range(-1.25f, 1.25f) * m_BloodSpread.y);
			
            if (Physics.Raycast(transform.position, Vector3.down + pos, out hit, 100.0f, 1))
            {
				Quaternion q = Quaternion.FromToRotation(Vector3.up, hit.normal);

				// Lifted 0.05 along the surface normal so the plane sits just above the surface.
				GameObject blood = (GameObject) Object.Instantiate(Resources.Load("Effects/BloodSysPrefabs/BloodPlane"), hit.point + (hit.normal * 0.05f), q);

				Vector3 scale = blood.transform.localScale;
				scale.Scale(new Vector3(Random.Range(0.5f, 2.0f), Random.Range(0.5f, 2.0f), Random.Range(0.5f, 2.0f)));
				blood.transform.localScale = scale;
				blood.transform.Rotate(hit.normal, Random.Range(0f, 360f));
				
				blood.GetComponent<Renderer>().material.color = m_BloodColor;
				
				m_BloodPlanes[i] = blood; 
				m_PlaneGrowth[i] = 1.25f + Random.Range(-0.05f, 0.025f);                       
			}
        }
    }
	
	private Vector3 m_oldPosition = Vector3.zero;
	private float m_dist = 10.0f;

	void Update()
	{
		if(m_BloodPlanes == null)
		{
			// Exponential average of per-frame movement, starting at 10; while still, 10·0.85^n
			// falls below 0.001 after 57 frames, and then blood is drawn.
			m_dist = m_dist * 0.85f + (m_oldPosition - transform.position).magnitude * 0.15f;
			
			if(m_dist > 0.001f)
			{
				m_oldPosition = transform.position;
			}
			else
			{
				DrawBlood();
			}
		}
		else
		{
			bool finished = true;
			
			for(int i = 0; i < m_BloodPlanes.Length; i++)
			{
				if (m_PlaneGrowth[i] > 1.001f)
				{
					finished = false;
					var plane = m_BloodPlanes[i];
					// Exponents scale with deltaTime. The factor shrinks by 0.99^5 ≈ 0.951 per
					// second, so 1.25 drops to 1.001 after about 4.4 seconds.
					plane.transform.localScale *= Mathf.Pow(m_PlaneGrowth[i], 5.0f * Time.deltaTime);
					m_PlaneGrowth[i] *= Mathf.Pow(0.99f, 5.0f * Time.deltaTime);
				}
			}
			
			if (finished)
			{
				// Removes only this component; the planes remain in the scene.
				Destroy(this);
			}
		}
	}
}
