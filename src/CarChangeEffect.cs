/*
 * A transformation effect that runs on its own: Awake resets it and Start plays it. Play starts
 * the emitters, moves the optional ball, and pulses the border's tint alpha up past 1 and back to
 * 0. After playTime, emission stops, and delDelay seconds later the object is destroyed.
 */
using UnityEngine;

public class CarChangeEffect : MonoBehaviour
{
	public MeshRenderer borderEffectRenderer;
	public ParticleEmitter particleEmitter1;
	public ParticleEmitter particleEmitter2;
	public ParticleEmitter particleEmitter3;
	public Transform ball;
	public float playTime = 2;
	public float delDelay = 2;
	bool canCardBorderRun;
	bool canCardBorderAdd;
	float cardBorderAlpha;

	void Awake()
	{
		Init();
	}

	void Start()
	{
		Play();
	}

	void Init()
	{
		cardBorderAlpha = 0;
		SetCardBorderAlpha(cardBorderAlpha);
		particleEmitter1.emit = false;
		particleEmitter2.emit = false;
		// The third emitter and the ball are optional, but the first two emitters are required.
		if (particleEmitter3)
			particleEmitter3.emit = false;
		canCardBorderRun = false;
		canCardBorderAdd = true;

		if (ball)
			ball.localPosition = new Vector3(0, 0, -0.25f);
	}

	void Play()
	{
		gameObject.SetActive(true);
		canCardBorderRun = true;
		particleEmitter1.emit = true;
		particleEmitter2.emit = true;
		if (particleEmitter3)
			particleEmitter3.emit = true;
		if (ball)
			BTool.Move(ball, new Vector3(0, 0, -0.8f), 2, false, BTween.EaseType.Linear);
		Invoke("Stop", playTime);
	}

	void Update()
	{
		if (canCardBorderRun)
		{
			if (canCardBorderAdd)
			{
				// At 0.5 per second, the alpha takes about 2 seconds to rise past 1 and another 2
				// to fall back to 0, after which the pulse stops.
				cardBorderAlpha += 0.5f * Time.deltaTime;
				if (cardBorderAlpha > 1f)
				{
					canCardBorderAdd = false;
				}
			}
			else
			{
				cardBorderAlpha -= 0.5f * Time.deltaTime;
				if (cardBorderAlpha <= 0)
				{
					cardBorderAlpha = 0;
					canCardBorderRun = false;
				}
			}
			SetCardBorderAlpha(cardBorderAlpha);
		}
	}

	void SetCardBorderAlpha(float a)
	{
		if (borderEffectRenderer)
		{
			TestAddShader(ref borderEffectRenderer);
			Color c = borderEffectRenderer.material.GetColor("_TintColor");
			c.a = a;
			borderEffectRenderer.material.SetColor("_TintColor", c);
		}
	}

	/// <summary>
	/// If the border's material has no _TintColor property, it switches to the Particles/Additive
	/// shader so the alpha can be set.
	/// </summary>
	void TestAddShader(ref MeshRenderer renderer)
	{
		if (!renderer.material.HasProperty("_TintColor"))
			renderer.material.shader = Shader.Find("Particles/Additive");
	}

	void Stop()
	{
		particleEmitter1.emit = false;
		particleEmitter2.emit = false;
		if (particleEmitter3)
			particleEmitter3.emit = false;
		Invoke("Del", delDelay);
	}

	void Del()
	{
		Destroy(gameObject);
	}
}
