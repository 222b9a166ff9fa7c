using UnityEngine;

/// <summary>
/// A menu boat carrying a banner. It is placed at one side's waypoint and sails straight across
/// along x at its own speed, and destroys itself once past the mirror of where it started, off the
/// other side of the screen. RushOff sends it off at m_rushOffSpeed at least.
/// </summary>
public class BannerBoatScript : MonoBehaviour
{
	public float m_speed;
	public float m_rushOffSpeed = 10.0f;
	
	public TextMesh m_nameText;
	public TextMesh m_extraText;
	public Renderer m_bannerImage;
	
	private float m_startX;
	private float m_direction;
	
	void Start()
	{
		m_startX = transform.position.x;
		m_direction = (m_startX > 0.0f) ? -1.0f : 1.0f;
	}
	
	void Update()
	{
		transform.position += new Vector3(m_direction * m_speed * Time.deltaTime, 0.0f, 0.0f);
		
		if (transform.position.x * m_direction > Mathf.Abs(m_startX))
		{
			Destroy(gameObject);
		}
	}
	
	public void SetSpeed(float speed)
	{
		m_speed = speed;
	}
	
	public void SetBannerDetails(string nameText, string extraText, Texture image)
	{
		if (m_nameText != null)
		{
			m_nameText.text = nameText;
		}
		
		if (m_extraText != null)
		{
			m_extraText.text = extraText;
		}
		
		if (m_bannerImage != null)
		{
			m_bannerImage.material.mainTexture = image;
		}
	}
	
	public void RushOff()
	{
		m_speed = Mathf.Max(m_speed, m_rushOffSpeed);
	}
}
