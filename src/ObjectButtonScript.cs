/*
 * Turns a UI texture into a tappable button. Each Update reads the mouse: a press that starts
 * inside the UIElementScript's texture arms the button, and on release it counts as a tap only if
 * it was held at most 0.5 seconds and moved at most 50 pixels. An accepted tap runs
 * onPressedDelegate, fires pressedEffect and locks the button for m_minTimeBetweenPresses by
 * lowering m_active until the countdown raises it again. While the button can be pressed, its
 * displayed scale eases toward the pressed scale or toward the value driven by the looping iTween
 * pulse.
 */
using System;
using UnityEngine;

public class ObjectButtonScript : MonoBehaviour
{
	/// <summary>
	/// The return value says whether the press is accepted; false skips the effect and the
	/// cooldown.
	/// </summary>
	public delegate bool OnPressedDelegate(ObjectButtonScript objectButtonScript);

	public ObjectButtonScript.OnPressedDelegate onPressedDelegate;

	public string m_buttonName = string.Empty;

	public EffectsScript pressedEffect = new EffectsScript();

	public Texture activeTexture;

	public Texture inActiveTexture;

	public float m_pressedScale = 0.65f;

	public float m_pressedScaleSpeed = 0.2f;

	public float m_minTimeBetweenPresses = 1f;

	public float m_pulseAmount = 1f;

	public float m_pulseTime = 0.5f;

	public string m_pulseAnim = "easeInOutSine";

	private float m_timeSinceDown;

	private Vector3 m_startPosition;

	private Vector3 m_mouseDownPosition = default(Vector3);

	private bool m_buttonDown;

	private bool m_firstTick = true;

	private float m_wantedScale;

	private float m_currentScaleModifier;

	private UIElementScript m_uiTex;

	private NotificationManager m_notificationMan;

	private CountdownTimer m_disabledTimer;

	/// <summary>
	/// A counter rather than a flag: the button can be pressed only while it is above zero, so each
	/// setActive(false) has to be balanced by a setActive(true). It starts at 1, so one lock takes
	/// it to 0.
	/// </summary>
	public int m_active = 1;

	public void setActive(bool active)
	{
		if (active)
		{
			this.m_active++;
		}
		else
		{
			this.m_active--;
		}
	}

	private void Awake()
	{
		this.m_currentScaleModifier = 1f;
		this.m_wantedScale = 1f;
		this.m_disabledTimer = new CountdownTimer();
	}

	private void Start()
	{
		this.m_notificationMan = (UnityEngine.Object.FindObjectOfType(typeof(NotificationManager)) as NotificationManager);
		this.m_uiTex = base.GetComponent<UIElementScript>();
		// Loops a ping-pong tween from 1 to m_pulseAmount that calls UpdatePulseScale on each
		// step; with the default pulse amount of 1 the scale does not visibly change.
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
		{
			"from",
			1f,
			"to",
			this.m_pulseAmount,
			"onupdate",
			"UpdatePulseScale",
			"time",
			this.m_pulseTime,
			"looptype",
			"pingpong",
			"easetype",
			this.m_pulseAnim
		}));
		this.pressedEffect.SetOwner(base.gameObject);
	}

	public void SetTexture(bool active)
	{
		if (this.m_uiTex != null)
		{
			if (active)
			{
				this.m_uiTex.SetTexture(this.activeTexture);
			}
			else
			{
				this.m_uiTex.SetTexture(this.inActiveTexture);
			}
		}
	}

	public void OnDestroy()
	{
		this.pressedEffect.Stop(true);
	}

	private void UpdatePulseScale(float newScale)
	{
		this.m_wantedScale = newScale;
	}

	public void UpdateStartPosition()
	{
		this.m_startPosition = base.transform.position;
	}

	private bool CanPress()
	{
		// Presses are refused while the notification manager shows waiting progress; if there is
		// no manager, presses are not blocked.
		return this.m_active > 0 && (this.m_notificationMan == null || !this.m_notificationMan.IsShowingWaitingProgress());
	}

	private void Update()
	{
		bool pressedOnButton = this.CheckInput();
		bool mouseButton = Input.GetMouseButton(0);
		// When the cooldown countdown reports true, this undoes the setActive(false) made in
		// OnProcessPress.
		if (this.m_disabledTimer.Run())
		{
			this.setActive(true);
		}
		if (mouseButton)
		{
			this.m_timeSinceDown += Time.deltaTime;
		}
		if (pressedOnButton && !this.m_buttonDown)
		{
			this.m_buttonDown = true;
			this.m_timeSinceDown = 0f;
			this.m_mouseDownPosition = Input.mousePosition;
		}
		else if (!mouseButton && this.m_buttonDown && !this.m_firstTick)
		{
			bool isTap = true;
			// For example, a 0.6 second hold or a 60 pixel drag is not treated as a tap.
			if (this.m_timeSinceDown > 0.5f)
			{
				isTap = false;
			}
			if (Vector3.Distance(this.m_mouseDownPosition, Input.mousePosition) > 50f)
			{
				isTap = false;
			}
			if (isTap && this.CanPress())
			{
				this.OnProcessPress();
			}
			this.m_buttonDown = false;
		}
		if (this.CanPress())
		{
			if (this.m_buttonDown)
			{
				// While the button is held, the pressed scale overrides the pulse value until
				// UpdatePulseScale next overwrites it.
				this.m_wantedScale = this.m_pressedScale;
			}
			// The lerp uses a fixed fraction per frame, so the easing speed depends on frame rate;
			// for example, going from 1 toward 0.65 with a speed of 0.2 gives 0.93 after one
			// frame.
			this.m_currentScaleModifier = Mathf.Lerp(this.m_currentScaleModifier, this.m_wantedScale, this.m_pressedScaleSpeed);
			if (this.m_uiTex != null)
			{
				this.m_uiTex.SetScale(this.m_currentScaleModifier);
			}
		}
		this.m_firstTick = false;
	}

	public bool CheckInput()
	{
		bool result = false;
		// The release frame always returns false. Only the frame in which the button goes down can
		// return true, and only when the cursor is inside the texture.
		if (Input.GetMouseButtonUp(0))
		{
			result = false;
		}
		else if (Input.GetMouseButtonDown(0) && this.m_uiTex != null)
		{
			Vector3 mousePosition = Input.mousePosition;
			if (this.m_uiTex.IsPositionWithinTexture(mousePosition))
			{
				result = true;
			}
		}
		return result;
	}

	public void OnProcessPress()
	{
		bool pressAccepted = true;
		if (base.renderer != null)
		{
			// The material is tinted grey before the delegate runs, so a press the delegate
			// rejects is still tinted.
			base.renderer.material.color = Color.grey;
		}
		if (this.onPressedDelegate != null)
		{
			pressAccepted = this.onPressedDelegate(this);
		}
		if (pressAccepted)
		{
			this.pressedEffect.FireEffects(base.transform.position);
			// Starts the cooldown and then lowers m_active, which Update raises again when the
			// timer reports true.
			this.m_disabledTimer.Init(this.m_minTimeBetweenPresses);
			this.setActive(false);
		}
	}

	public Vector3 GetStartPosition()
	{
		return this.m_startPosition;
	}
}
