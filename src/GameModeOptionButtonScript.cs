/*
 * Option button that cycles game modes: it shows the current mode's name and, on each press,
 * advances to the next mode and shows its name.
 */
using UnityEngine;

public class GameModeOptionButtonScript : OptionButtonScript
{
	private GameModeManagerScript m_gameModeManagerScript;

	// Use this for initialization
	protected override void Start () 
	{		
		// If no GameModeManagerScript exists in the scene, Init and OnPressed leave the text
		// unchanged.
		m_gameModeManagerScript = FindObjectOfType( typeof(GameModeManagerScript) ) as GameModeManagerScript;
		base.Start();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public override void Init(ObjectButtonScript button)
	{
		if( m_gameModeManagerScript != null )
		{
			SetText( m_gameModeManagerScript.GetGameMode().name );
		}
	}

	public override bool OnPressed(ObjectButtonScript button)
	{
		if( m_gameModeManagerScript != null )
		{
			m_gameModeManagerScript.UseNextGameMode();
			SetText( m_gameModeManagerScript.GetGameMode().name );
		}

		// Always returns false after a press.
		return false;
	}
}
