/*
 * A projectile that aims at the target robot's fire point and flies straight forward every frame.
 * When it hits a RobotFight other than its sender, it damages it, stops its particles, spawns a
 * side-specific hit effect and sound, then removes itself. SetInfo must be called after creation,
 * because triggers are ignored until a sender is set.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
	public ParticleEmitter[] particles;
	private float speed = 8;

	private Object hitPrefab;
	private Transform trans;
	private GameObject sender;
	private string soundHitName;

	void Awake()
	{
		trans = transform;
		// A bullet that hits nothing is destroyed after 3 seconds.
		Destroy(gameObject, 3);
	}

	internal void SetInfo(GameObject sender, Robot target)
	{
		this.sender = sender;
		transform.LookAt(target.robotFight.firePoint);

		string hitPrefabName = "HitLeft";
		string shootSoundName = "shoot1";
		soundHitName = "hit1";
		// The assets depend on the target's side: a target that is not on the left gets the
		// "Right" and "2" variants.
		if (!target.isLeft)
		{
			hitPrefabName = "HitRight";
			shootSoundName = "shoot2";
			soundHitName = "hit2";
		}

		hitPrefab = Globe.cheshenAssetBundleManager.GetFromAssetBundle(hitPrefabName, typeof(GameObject));
		Object shootSound = Globe.cheshenAssetBundleManager.GetFromAssetBundle(shootSoundName, typeof(AudioClip));
		SoundPlayer.Play(shootSound as AudioClip);
	}

	void Update()
	{
		trans.Translate(Vector3.forward * speed * Time.deltaTime);
	}

	void OnTriggerEnter(Collider other)
	{
		if (!sender)
			return;
		RobotFight rf = other.GetComponent<RobotFight>();
		// Skips the shooter's own collider and anything without a RobotFight.
		if (other.gameObject != sender && rf)
		{
			// Disabling the collider and this component stops further hits and movement. The
			// object stays for 2 more seconds so the particles already emitted can finish.
			collider.enabled = false;
			rf.BeHurt();

			enabled = false;
			for (int i = 0; i < particles.Length; i++)
				particles[i].emit = false;
			Instantiate(hitPrefab, trans.position, Quaternion.identity);
			Destroy(gameObject, 2);

			Object hitSound = Globe.cheshenAssetBundleManager.GetFromAssetBundle(soundHitName, typeof(AudioClip));
			SoundPlayer.Play(hitSound as AudioClip);
		}
	}
}
